/*
 * Provides the SQL Server data access for the sort (栏目) tree, the per-sort info types (infotype)
 * and the guestbook messages (liuyans). Every table name is built from BaseConfigs.GetTablePrefix,
 * and each method runs one statement through DbHelper, except GetSortTree and GetInfoTypeListStr,
 * which only return SQL text for the caller to run. The sorts table keeps one global displayorder
 * sequence: UpdateSortDisplayOrder opens a gap in it and DeleteSortById closes one. DeleteSortById
 * also cascades over descendant sorts inside one transaction. Comma-separated id lists are checked
 * by IsNumericIdList before they are placed in SQL text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Text.RegularExpressions;

using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using Focus.Entity;

namespace Focus.Data.SqlServer
{
    /// <summary>
    /// 数据操作实现
    /// </summary>
    public partial class DataProvider : IDataProvider
    {
        /// <summary>
        /// 升级栏目显示顺序
        /// </summary>
        /// <param name="minDisplayOrder">显示顺序</param>
        public void UpdateSortDisplayOrder(int minDisplayOrder)
        {
            // Moves every sort whose displayorder is strictly greater than minDisplayOrder up by
            // one, across the whole table and not only among siblings, so position
            // minDisplayOrder+1 becomes free. Example: with orders 1..5 and minDisplayOrder 3,
            // rows 4 and 5 become 5 and 6, and slot 4 is empty.
            string strSql = string.Format("UPDATE [{0}sorts] SET [displayorder]=[displayorder]+1  WHERE [displayorder]>{1}", BaseConfigs.GetTablePrefix, minDisplayOrder);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql);
        }

        /// <summary>
        /// 更新栏目路径深度
        /// </summary>
        /// <param name="pathlist">路径深度</param>
        /// <param name="id">栏目编号</param>
        public void UpdateSortPathList(string pathlist, int id)
        {
            // pathlist is bound as NVarChar(3000), so the stored value is limited to that length.
            DbParameter[] parms =
			{
				DbHelper.MakeInParam("@pathlist",  (DbType)SqlDbType.NVarChar, 3000, pathlist),
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)
			};

            string strSql = string.Format("UPDATE [{0}sorts] SET [pathlist]=@pathlist  WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 删除栏目
        /// </summary>
        /// <param name="id">栏目编号</param>
        public void DeleteSortById(string id)
        {
            // The incoming string is replaced by the text of the integer Utils.StrToInt yields,
            // with 0 as the fallback. That integer text is what is formatted into every statement
            // below.
            id = Utils.StrToInt(id, 0).ToString();
            // This method opens its own connection so that all the steps below share one
            // SqlTransaction and either all take effect or none do.
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            using (SqlTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    // The sort's row is read before anything is deleted, because its displayorder
                    // and parentid are needed for the next two updates. If no sort has this id,
                    // Rows[0] throws and the catch rolls back.
                    DataRow infoRow = DbHelper.ExecuteDataset(tran, CommandType.Text, string.Format("SELECT TOP 1 * FROM [{0}sorts] WHERE [id]={1}", BaseConfigs.GetTablePrefix, id)).Tables[0].Rows[0];
                    // Closes the gap left by the deleted sort in the global sequence, which undoes
                    // what UpdateSortDisplayOrder does. Example: deleting order 4 turns 5, 6 and 7
                    // into 4, 5 and 6. Only one slot is closed, even though descendant sorts are
                    // removed later.
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("UPDATE [{0}sorts] SET [displayorder]=[displayorder]-1 WHERE  [displayorder]>{1}", BaseConfigs.GetTablePrefix, infoRow["displayorder"].ToString()));
                    // Decrements the child count stored on the parent row. For a top-level sort
                    // this matches whatever row has the parent's id, if there is one.
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("UPDATE [{0}sorts] SET [subsortcount]=[subsortcount]-1 WHERE  [id]={1}", BaseConfigs.GetTablePrefix, infoRow["parentid"].ToString()));

                    // A sort is treated as a descendant when its parentid is the id or its comma
                    // list parentidlist contains the id. Both sides are wrapped in commas so that
                    // whole tokens match: ",0,3,12," matches '%,3,%' but not '%,1,%', so id 1 does
                    // not catch 12. The content deletes must run before the sort rows are deleted,
                    // because this subquery finds the descendants in the sorts table.
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}news] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//新闻
                    // The query above covers only descendants, so the sort's own rows are removed
                    // here. The same pair of statements repeats for each content table below.
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}news] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}products] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//产品
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}products] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}jobs] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//职业
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}jobs] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}links] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//链接
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}links] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}liuyans] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//留言
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}liuyans] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}advertisements] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//广告
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}advertisements] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}instr] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//在线客服
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}instr] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}downloads] WHERE [sortid] IN(SELECT [id] FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%')", BaseConfigs.GetTablePrefix, id));//下载
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}downloads] WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, id));

                    // Descendant sorts are deleted only after every content table has been cleared
                    // through the subqueries. Doing it earlier would leave their content behind.
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}sorts] WHERE [parentid]={1} OR ','+[parentidlist]+',' LIKE '%,{1},%'", BaseConfigs.GetTablePrefix, id));//栏目
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}sorts] WHERE [id]={1}", BaseConfigs.GetTablePrefix, id));
                    // Nothing is visible to other connections until this commit.
                    tran.Commit();
                }
                catch
                {
                    // Any exception in the try block, including a missing sort row, undoes every
                    // step. The method then returns without rethrowing, so the caller cannot tell
                    // a rollback from a success.
                    tran.Rollback();
                }
            }
            conn.Close();
        }

        /// <summary>
        /// 根据ID获取栏目名
        /// </summary>
        /// <param name="id">栏目编号</param>
        /// <returns>栏目名</returns>
        public string GetSortName(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [sortname] FROM [{0}sorts] WHERE  [id]=@id", BaseConfigs.GetTablePrefix);
            // Rows[0] throws when no sort has this id. A NULL sortname comes back as an empty
            // string through DBNull.ToString().
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取最大录入资料数目
        /// </summary>
        /// <returns>最大录入资料数目</returns>
        public int GetSortMaxCounts()
        {
            string strSql = string.Format("SELECT MAX(counts) FROM [{0}sorts]", BaseConfigs.GetTablePrefix);
            // MAX over the counts column returns one row even when the table is empty, with NULL
            // in that case. That value goes to Utils.StrToInt with 0 as the fallback.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0], 0);
        }

        /// <summary>
        /// 获取总录入资料数目
        /// </summary>
        /// <returns>总录入资料数目</returns>
        public int GetSumSortCounts()
        {
            string strSql = string.Format("SELECT SUM(counts) FROM [{0}sorts]", BaseConfigs.GetTablePrefix);
            // SUM yields NULL on an empty table, which becomes an empty string through ToString()
            // before it reaches Utils.StrToInt with the fallback 0.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 获取栏目table
        /// </summary>
        /// <returns>栏目table</returns>
        public DataTable GetSortTable()
        {
            // The sorts table is joined to itself as temptb to pick up the parent's sortname as
            // parentname. Both joins are LEFT, so a sort whose parent or type row does not exist
            // is still listed, with NULL in those columns. Rows come in global displayorder.
            string strSql = string.Format("SELECT [{0}sorts].*, [temptb].[sortname] AS [parentname],[{0}sorttype].[typename],[{0}sorttype].[managepage],[{0}sorttype].[listpage],[{0}sorttype].[viewpage] FROM [{0}sorts] LEFT JOIN [{0}sorts] AS [temptb] ON [temptb].[id]=[{0}sorts].[parentid] LEFT JOIN [{0}sorttype] ON [{0}sorttype].[id]=[{0}sorts].[typeid]  ORDER BY [{0}sorts].[displayorder] ASC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }

        /// <summary>
        /// 获取栏目树SQL
        /// </summary>
        /// <returns>栏目树SQL</returns>
        public string GetSortTree()
        {
            // Returns the SELECT text only, not data; the caller runs it. The columns id, sortname
            // and parentid are what a tree builder needs, in display order.
            string strSql = string.Format("SELECT [id],[sortname],[parentid] FROM [{0}sorts] ORDER BY [displayorder] ASC", BaseConfigs.GetTablePrefix);
            return strSql;
        }

        /// <summary>
        /// 获取栏目树SQL
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>栏目树SQL</returns>
        public string GetSortTree(string condition)
        {
            // Only the empty string is replaced by the always-true "[id]>0". Any other value, null
            // included, is placed verbatim after WHERE, so the caller must pass a complete SQL
            // boolean expression.
            if (condition == "")
            {
                condition = "[id]>0";
            }
            string strSql = string.Format("SELECT [id],[sortname],[parentid] FROM [{0}sorts] WHERE {1} ORDER BY [displayorder] ASC", BaseConfigs.GetTablePrefix, condition);
            return strSql;
        }

        /// <summary>
        /// 获取父栏目编号
        /// </summary>
        /// <param name="id">栏目编号</param>
        /// <returns>父栏目编号</returns>
        public int GetSortParentidById(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [parentid] FROM [{0}sorts] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // ExecuteScalar yields null when no row matches, and Convert.ToInt32(null) returns 0,
            // so an unknown id reads as parent 0. A NULL parentid in an existing row would instead
            // throw InvalidCastException.
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, strSql, parm));
        }

        /// <summary>
        /// 获取栏目信息
        /// </summary>
        /// <param name="id">栏目编号</param>
        /// <returns>栏目信息</returns>
        public DataRow GetSort(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT Top 1 * FROM [{0}sorts] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Returns the whole sort row. Rows[0] throws when the id does not exist.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0];
        }

        /// <summary>
        /// 获取最大显示顺序
        /// </summary>
        /// <returns>最大显示顺序</returns>
        public int GetSortMaxDisplayOrder()
        {
            string strSql = string.Format("SELECT MAX(displayorder) FROM [{0}sorts]", BaseConfigs.GetTablePrefix);
            // Returns the next free position, that is the largest displayorder plus one. Example:
            // a maximum of 7 gives 8. On an empty table MAX is NULL, and if StrToInt falls back to
            // 0 the result is 1.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0], 0) + 1;
        }

        /// <summary>
        /// 根据parentid获取displayorder
        /// </summary>
        /// <param name="parentid">父栏目编号</param>
        /// <returns>含有displayorder的DataTable</returns>
        public DataTable GetSortMaxDisplayOrder(int parentid)
        {
            DbParameter parm = DbHelper.MakeInParam("@parentid", (DbType)SqlDbType.Int, 4, parentid);
            string strSql = string.Format("SELECT MAX([displayorder]) FROM [{0}sorts]  WHERE [parentid]=@parentid", BaseConfigs.GetTablePrefix);
            // Unlike the parameterless overload, this returns the raw one-row, one-column table
            // without adding one. When the parent has no children, the single cell holds DBNull
            // and the caller must handle it.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0];
        }

        /// <summary>
        /// 根据parentid获取Id
        /// </summary>
        /// <param name="parentid">父栏目编号</param>
        /// <returns>含有Id的DataTable</returns>
        public DataTable GetIdInSortByParentid(int parentid)
        {
            DbParameter parm = DbHelper.MakeInParam("@parentid", (DbType)SqlDbType.Int, 4, parentid);
            // Lists only the direct children of parentid, not deeper descendants, in display
            // order.
            string strSql = string.Format("SELECT [id] FROM [{0}sorts] WHERE [parentid]=@parentid ORDER BY [displayorder] ASC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0];
        }

        /// <summary>
        /// 获取栏目路径深度
        /// </summary>
        /// <param name="id">栏目编号</param>
        /// <returns>栏目路径深度</returns>
        public string GetPathList(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [pathlist] FROM [{0}sorts] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Rows[0] throws for an unknown id; a NULL pathlist comes back as an empty string.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取栏目绑定的模板
        /// </summary>
        /// <param name="id">栏目编号</param>
        /// <returns>栏目绑定的模板</returns>
        public string GetSortAttachments(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [attachments] FROM [{0}sorts] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 判断栏目是否系统栏目
        /// </summary>
        /// <param name="id">栏目编号</param>
        /// <returns>是系统栏目则返回true,否则返回false</returns>
        public bool IsSystemSort(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 *  FROM [{0}sorts] WHERE [system]=1 AND [id]=@id", BaseConfigs.GetTablePrefix);
            // An unknown id and a sort whose system flag is not 1 both return false, since only
            // the row count is checked.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// 检测同一类型分类中是否存在名称相同的分类
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <param name="typename">分类名称</param>
        /// <returns>若存在相同的则返回true,否则返回false</returns>
        public bool IsInfoTypeExist(int sortid, string typename)
        {
            DbParameter[] parms = 
			{
				DbHelper.MakeInParam("@typename",  (DbType)SqlDbType.NVarChar, 50, typename),
				DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid)
			};
            string strSql = "SELECT COUNT(*) FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE [typename]=@typename AND sortid=@sortid";
            // Matches the exact typename within one sortid. Names under other sorts do not count
            // as duplicates.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, strSql, parms), 0) > 0;
        }

        /// <summary>
        /// 检测同一类型分类中是否存在名称相同的分类
        /// </summary>
        /// <param name="typeid">类型编号</param>
        /// <param name="sortid">栏目编号</param>
        /// <param name="typename">类型名称</param>
        /// <returns>若存在相同的则返回true,否则返回false</returns>
        public bool IsInfoTypeExist(int typeid, int sortid, string typename)
        {
            DbParameter[] parms = 
			{
				DbHelper.MakeInParam("@typename",  (DbType)SqlDbType.NVarChar, 50, typename),
				DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid),
                DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4, typeid)
			};
            // Excludes the type's own row, so renaming type 5 to its current name still returns
            // false. Use this overload when updating and the two-argument one when adding.
            string strSql = "SELECT COUNT(*) FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE [typename]=@typename AND sortid=@sortid AND id<>@typeid";
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, strSql, parms), 0) > 0;
        }

        /// <summary>
        /// 获取分类列表字符串
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <returns>分类列表字符串</returns>
        public string GetInfoTypeListStr(int sortid)
        {
            // Returns SQL text only. sortid is an int, so only digits are concatenated in. The
            // query has no ORDER BY, so row order is left to the server.
            string strSql = "SELECT [id],[typename],[displayorder],[description] FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE sortid=" + sortid;
            return strSql;
        }

        /// <summary>
        /// 添加分类
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <param name="typename">分类名称</param>
        /// <param name="displayorder">显示顺序</param>
        /// <param name="description">描述</param>
        public void AddInfoType(int sortid, string typename, int displayorder, string description)
        {
            DbParameter[] parms = 
			{
				DbHelper.MakeInParam("@sortid",  (DbType)SqlDbType.Int, 4, sortid),
				DbHelper.MakeInParam("@typename", (DbType)SqlDbType.NVarChar, 50, typename),
				DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, displayorder),
				DbHelper.MakeInParam("@description", (DbType)SqlDbType.NVarChar, 100, description)
			};
            // Inserts without checking for duplicate names. IsInfoTypeExist(sortid, typename) is
            // the separate check for that. typename is bound as NVarChar(50) and description as
            // NVarChar(100).
            string strSql = "INSERT INTO [" + BaseConfigs.GetTablePrefix + "infotype] ([sortid],[typename],[displayorder],[description]) VALUES(@sortid,@typename,@displayorder,@description)";
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 更新分类
        /// </summary>
        /// <param name="typename">分类名称</param>
        /// <param name="displayorder">显示顺序</param>
        /// <param name="description">描述</param>
        /// <param name="id">分类编号</param>
        public void UpdateInfoType(string typename, int displayorder, string description, int id)
        {
            DbParameter[] parms = 
			{
                DbHelper.MakeInParam("@typename",  (DbType)SqlDbType.NVarChar, 50, typename),
				DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, displayorder),
				DbHelper.MakeInParam("@description", (DbType)SqlDbType.NVarChar, 100, description),
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)
			};

            // Changes name, order and description but not sortid, so a type cannot be moved to
            // another sort through this method.
            string strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "infotype] SET [typename]=@typename ,[displayorder]=@displayorder, [description]=@description WHERE [id]=@id";
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="idlist">分类编号列表(逗号分割)</param>
        public void DeleteInfoType(string idlist)
        {
            // idlist is placed directly inside IN(...), so it is used only when it is digits
            // separated by commas. Anything else, including null or an empty string, makes the
            // call a silent no-op.
            if (!IsNumericIdList(idlist))
            {
                return;
            }
            //只删除信息分类
            string strSql = string.Format("DELETE FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE [id] IN({0})", idlist);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql);
        }

        /// <summary>
        /// 获取最大显示顺序
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <returns>最大显示顺序</returns>
        public int GetInfoTypeMaxDisplayOrder(int sortid)
        {
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            string strSql = "SELECT MAX([displayorder]) FROM [" + BaseConfigs.GetTablePrefix + "infotype]  WHERE [sortid]=@sortid";
            // Same next-position rule as GetSortMaxDisplayOrder, but scoped to one sort's types. A
            // sort with types ordered 1, 2 and 5 gives 6.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0], 0) + 1;
        }

        /// <summary>
        /// 根据编号获取类型名称
        /// </summary>
        /// <param name="id">分类编号</param>
        /// <returns>分类名称</returns>
        public string GetTypeName(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = "SELECT TOP 1 [typename] FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE  [id]=@id";
            // Rows[0] throws when the type id does not exist.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }



        /// <summary>
        /// 根据编号获取栏目属性的所有信息
        /// </summary>
        /// <returns>栏目属性的所有信息</returns>
        public DataTable GetInfoTypeList()
        {
            // Returns the types of every sort together, ordered only by displayorder, so equal
            // orders from different sorts interleave.
            string strSql = "SELECT [" + BaseConfigs.GetTablePrefix + "infotype].* FROM [" + BaseConfigs.GetTablePrefix + "infotype] ORDER BY [" + BaseConfigs.GetTablePrefix + "infotype].[displayorder] ASC";
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }

        /// <summary>
        /// 根据编号获取分类属性的记录总数
        /// </summary>
        /// <returns>分类属性的记录总数</returns>
        public int GetInfoTypeRecordCount(int sortid)
        {
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            string strSql = "SELECT COUNT([id]) FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE [sortid]=@sortid";
            // COUNT always returns exactly one row, so Rows[0] is safe here, and 0 comes back for
            // a sort with no types.
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 获取栏目属性信息
        /// </summary>
        /// <param name="pagesize">每页显示数量</param>
        /// <param name="currentpage">当前页码</param>
        /// <param name="sortid">栏目编号</param>
        /// <returns>栏目属性信息</returns>
        public DataTable GetInfoTypeList(int pagesize, int currentpage, int sortid)
        {
            // Pages are 1-based. precount is the number of rows on earlier pages, for example
            // pagesize 10 and currentpage 3 give 20.
            int precount = (currentpage - 1) * pagesize;
            // The column is qualified with the table name because the same condition text is used
            // both in the outer query and in the derived table below.
            string condition = string.Format("[" + BaseConfigs.GetTablePrefix + "infotype].[sortid]={0}", sortid);//多表分页构造条件避免出错 
            string strSql;
            if (currentpage == 1)
            {
                // The first page is simply the pagesize highest ids of this sort.
                strSql ="SELECT TOP " + pagesize + " [" + BaseConfigs.GetTablePrefix + "infotype].* FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE " + condition + "  ORDER BY [" + BaseConfigs.GetTablePrefix + "infotype].[id] DESC";
            }
            else
            {
                // The TOP precount ids of this sort (highest first) are taken, their minimum marks
                // where the earlier pages end, and the next pagesize ids below it form this page.
                // Example: pagesize 10, page 3, and the 20 highest ids ending at 81 give the 10
                // highest ids below 81. If earlier pages found no rows, the minimum is NULL and
                // the page is empty. Page order is by id, not by displayorder.
                strSql = "SELECT TOP " + pagesize + " [" + BaseConfigs.GetTablePrefix + "infotype].* FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE [" + BaseConfigs.GetTablePrefix + "infotype].[id] < (SELECT min([id]) FROM (SELECT TOP " + precount + " [id] FROM [" + BaseConfigs.GetTablePrefix + "infotype] WHERE "+condition+" ORDER BY [id] DESC) AS tblTmp ) AND "+condition+" ORDER BY [" + BaseConfigs.GetTablePrefix + "infotype].[id] DESC";
            }
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }

        /// <summary>
        /// 更新栏目URL
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <param name="sorturl">栏目URL</param>
        public void UpdateSortUrl(int sortid, string sorturl)
        {
			// sorturl is bound as VarChar(100), not NVarChar, so it holds single-byte text of at
			// most 100 characters.
			DbParameter[] parms =
			{
                DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid),
				DbHelper.MakeInParam("@sorturl", (DbType)SqlDbType.VarChar, 100, sorturl)
			};
            string strSql = string.Format("UPDATE [{0}sorts] SET [sorturl]=@sorturl WHERE [id]=@sortid", BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 获取栏目URL
        /// </summary>
        /// <param name="id">栏目编号</param>
        /// <returns>栏目URL</returns>
        public string GetSortUrl(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [sorturl] FROM [{0}sorts] WHERE  [id]=@id", BaseConfigs.GetTablePrefix);
            // Rows[0] throws for an unknown sort; a NULL sorturl comes back as an empty string.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 互动留言发表
        /// </summary>
        /// <param name="_liuyaninfo">留言信息</param>
        public void PostLiuyan(LiuyanInfo _liuyaninfo)
        {
            // Every field is bound as a parameter, with content as NText. The message id is not
            // supplied, and reply and replydatetime are left to the table's defaults.
            DbParameter[] parms = 
			{
                DbHelper.MakeInParam("@uid",  (DbType)SqlDbType.Int, 4, _liuyaninfo.Uid),
				DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, _liuyaninfo.Sortid),
                DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4, _liuyaninfo.Typeid),
                DbHelper.MakeInParam("@username", (DbType)SqlDbType.NVarChar, 20, _liuyaninfo.UserName),
                DbHelper.MakeInParam("@name", (DbType)SqlDbType.NVarChar, 20, _liuyaninfo.Name),
                DbHelper.MakeInParam("@phone", (DbType)SqlDbType.NVarChar, 20, _liuyaninfo.Phone),
                DbHelper.MakeInParam("@title", (DbType)SqlDbType.NVarChar, 50, _liuyaninfo.Title),
                DbHelper.MakeInParam("@postdatetime", (DbType)SqlDbType.DateTime, 8, _liuyaninfo.Postdatetime),
                DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, _liuyaninfo.Content),
                DbHelper.MakeInParam("@ip", (DbType)SqlDbType.VarChar, 15, _liuyaninfo.Ip),
                DbHelper.MakeInParam("@state", (DbType)SqlDbType.SmallInt, 4, _liuyaninfo.State)
			};

            // The caller sets Postdatetime and State. Whether a new message shows in
            // GetLiuyanRecordCount depends on State being 1.
            string strSql = string.Format("INSERT INTO [{0}liuyans] ([uid],[sortid],[typeid],[username],[name],[phone],[title],[postdatetime],[content],[ip],[state]) VALUES (@uid,@sortid,@typeid,@username,@name,@phone,@title,@postdatetime,@content,@ip,@state)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 更新回复
        /// </summary>
        /// <param name="_liuyaninfo">留言信息</param>
        public void UpdateReply(LiuyanInfo _liuyaninfo)
        {
            // The reply time comes from Utils.GetDateTime() at the moment of the call; any value
            // on the info object is not used. typeid and state are overwritten together with the
            // reply.
            DbParameter[] parms = 
			{
                DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4, _liuyaninfo.Typeid),
                DbHelper.MakeInParam("@replydatetime", (DbType)SqlDbType.DateTime, 8, Utils.GetDateTime()),
                DbHelper.MakeInParam("@reply", (DbType)SqlDbType.NText, 0, _liuyaninfo.Reply),
                DbHelper.MakeInParam("@state", (DbType)SqlDbType.SmallInt, 4, _liuyaninfo.State),
                DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, _liuyaninfo.Id)
			};

            // Only these four columns change. The poster's name, title, content and post time stay
            // as posted.
            string strSql = string.Format("UPDATE [{0}liuyans] SET [typeid]=@typeid,[replydatetime]=@replydatetime,[reply]=@reply,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 删除留言
        /// </summary>
        /// <param name="idlist">留言编号列表(逗号分割)</param>
        public void DeleteLiuyan(string idlist)
        {
            // Same guard as DeleteInfoType: the list is inlined into IN(...), so an invalid list
            // deletes nothing and raises no error.
            if (!IsNumericIdList(idlist))
            {
                return;
            }
            string strSql = string.Format("DELETE FROM [{0}liuyans] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, idlist);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql);
        }

        /// <summary>
        /// 根据留言编号获取留言信息
        /// </summary>
        /// <param name="id">留言编号</param>
        /// <returns>留言信息</returns>
        public IDataReader GetLiuyanInfo(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 * FROM [{0}liuyans] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Returns an open reader that this method never closes. The caller must read it and
            // dispose it. No row is returned for an unknown id, rather than an exception.
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parm);
        }

        /// <summary>
        /// 根据留言编号获取留言标题
        /// </summary>
        /// <param name="id">留言编号</param>
        /// <returns>留言标题</returns>
        public string GetLiuyanTitle(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [title] FROM [{0}liuyans] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Rows[0] throws when the message id does not exist.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>记录总数</returns>
        public int GetLiuyanRecordCount(string condition)
        {
            if (condition == "")
            {
                // An empty condition becomes an always-true test on id. A null condition is not
                // replaced.
                condition = string.Format("[{0}liuyans].[id]>0", BaseConfigs.GetTablePrefix);
            }
			// state=1 is always ANDed on, so only messages with that state are counted. The
			// condition is inserted without parentheses: "a OR b" would bind as "a OR (b AND
			// state=1)", so a caller using OR must wrap it.
			string strSql = string.Format("SELECT COUNT([id]) FROM [{0}liuyans] WHERE {1} AND [{0}liuyans].[state]=1", BaseConfigs.GetTablePrefix, condition);
			return System.Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 检查编号列表是否只含数字(逗号分割)
        /// </summary>
        /// <param name="idlist">编号列表</param>
        /// <returns>合法则返回true,否则返回false</returns>
        private static bool IsNumericIdList(string idlist)
        {
            // Accepts one or more digit runs separated by commas, with optional spaces around each
            // number. "1, 2 ,3" passes, while "", "1,,2", "1," and "-1" fail, and null returns
            // false before the regex runs.
            return idlist != null && Regex.IsMatch(idlist, @"^\s*\d+\s*(,\s*\d+\s*)*$");
        }
    }
}
