/*
 * Reads and writes news comments, information types and user accounts in an OLE DB database for
 * the partial DataProvider class behind IDataProvider. Every statement puts
 * BaseConfigs.GetTablePrefix in front of its table names and runs through DbHelper. Values reach
 * the SQL in three ways: as positional OLE DB parameters, as integers formatted into the text, or
 * as comma-separated id lists that pass through ToSafeIdList first. Some methods return SQL text
 * for the caller to bind instead of results. Deleting comments and creating a user open their own
 * OleDbConnection and use transactions, so that counter columns stay in step with the rows they
 * count.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;

using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using Focus.Entity;

namespace Focus.Data.Access
{
	public partial class DataProvider:IDataProvider
    {
        /// <summary>
        /// Rebuilds a comma-separated id list so that it holds only integers, before the list is
        /// spliced into an IN(...) clause by the update and delete methods below.
        /// </summary>
        private static string ToSafeIdList(string idlist)
        {
            // A null or empty list is returned unchanged, with no splitting.
            if (string.IsNullOrEmpty(idlist))
                return idlist;
            StringBuilder ids = new StringBuilder();
            foreach (string id in idlist.Split(','))
            {
                int value;
                // Each token is trimmed and parsed, and any token that int.TryParse rejects is
                // dropped. For example, "5, 12,abc,,7" becomes "5,12,7", because " 12" trims to 12
                // and "abc" and the empty token are skipped.
                if (int.TryParse(id.Trim(), out value))
                {
                    // The comma is added only between kept values, so the result never starts or
                    // ends with a separator, even when the first tokens are dropped.
                    if (ids.Length > 0)
                        ids.Append(',');
                    ids.Append(value);
                }
            }
            // When no token parses, the result is an empty string.
            return ids.ToString();
        }

        #region NewsComments

        /// <summary>
        /// 用户添加评论
        /// </summary>
        public void AddNewsComment(NewsCommentInfo newscomments)
        {

            // OLE DB binds parameters by position rather than by name, so this array must stay in
            // the same order as the placeholders in the VALUES list. The uid column is filled from
            // the entity's Id property.
            DbParameter[] parms = {
					DbHelper.MakeInParam("@uid",(DbType)OleDbType.Integer,4,newscomments.Id),
					DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer,4,newscomments.Sortid),
                    DbHelper.MakeInParam("@newsid", (DbType)OleDbType.Integer,4,newscomments.Newsid),
					DbHelper.MakeInParam("@poster", (DbType)OleDbType.VarChar,20,newscomments.Poster),
					DbHelper.MakeInParam("@ip", (DbType)OleDbType.Char,15,newscomments.Ip),
					DbHelper.MakeInParam("@postdatetime", (DbType)OleDbType.Date,8,newscomments.Postdatetime),
					DbHelper.MakeInParam("@posttitle", (DbType)OleDbType.VarChar,60,newscomments.Posttitle),
					DbHelper.MakeInParam("@content", (DbType)OleDbType.VarChar,200,newscomments.Content),
					DbHelper.MakeInParam("@state", (DbType)OleDbType.SmallInt,1,newscomments.State)
					};
            string sqlStr = string.Format("INSERT INTO [{0}newscomments] ( [uid],[sortid], [newsid], [poster], [ip], [postdatetime],[posttitle],[content],[state]) VALUES ( @uid,@sortid,@newsid,@poster,@ip,@postdatetime,@posttitle,@content,@state)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// Builds and returns a query string without running it. The caller executes or binds it.
        /// Because sortid is an int, it can be formatted straight into the text.
        /// </summary>
        public string NewsCommentSortBindStr(int sortid)
        {
            // The LEFT JOINs keep a comment even when its news, sort or user row is missing; the
            // joined title, sortname, realname and username then come back null. The newest
            // comments come first, by descending id.
            string sqlStr = string.Format("SELECT [{0}newscomments].*,[{0}news].[title] AS [title],[{0}sorts].[sortname] AS [sortname],[{0}users].[realname] AS [realname],[{0}users].[username] AS [username] FROM (([{0}newscomments] LEFT JOIN [{0}news] ON [{0}newscomments].[newsid]=[{0}news].[id]) LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}newscomments].[sortid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}newscomments].[uid] WHERE [{0}newscomments].[sortid]={1} ORDER BY [{0}newscomments].[id] DESC", BaseConfigs.GetTablePrefix, sortid.ToString());
            return sqlStr;
        }

        /// <summary>
        /// Same joined query as the sort version, but filtered to the comments of one news item.
        /// </summary>
        public string NewsCommentBindStr(int newsid)
        {
            string sqlStr = string.Format("SELECT [{0}newscomments].*,[{0}news].[title] AS [title],[{0}sorts].[sortname] AS [sortname],[{0}users].[realname] AS [realname],[{0}users].[username] AS [username] FROM (([{0}newscomments] LEFT JOIN [{0}news] ON [{0}newscomments].[newsid]=[{0}news].[id]) LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}newscomments].[sortid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}newscomments].[uid] WHERE [{0}newscomments].[newsid]={1} ORDER BY [{0}newscomments].[id] DESC", BaseConfigs.GetTablePrefix, newsid.ToString());
            return sqlStr;
        }

        /// <summary>
        /// Same joined query with no filter, covering every comment.
        /// </summary>
        public string NewsCommentBindStr()
        {
            string sqlStr = string.Format("SELECT [{0}newscomments].*,[{0}news].[title] AS [title],[{0}sorts].[sortname] AS [sortname],[{0}users].[realname] AS [realname],[{0}users].[username] AS [username] FROM (([{0}newscomments] LEFT JOIN [{0}news] ON [{0}newscomments].[newsid]=[{0}news].[id]) LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}newscomments].[sortid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}newscomments].[uid] ORDER BY [{0}newscomments].[id] DESC", BaseConfigs.GetTablePrefix);
            return sqlStr;
        }

        /// <summary>
        /// Deletes each listed comment and, in the same step, decrements the comments counter on
        /// the news row that owns it.
        /// </summary>
        public void DeleteNewsComment(string idlist)
        {
            OleDbConnection Conn = new OleDbConnection(DbHelper.ConnectionString);
            Conn.Open();
            // Each comma token gets its own transaction on the shared connection. A failure
            // therefore undoes only that id, and the ids before and after it still go through.
            foreach (string id in idlist.Split(','))
            {
                using (OleDbTransaction tran = Conn.BeginTransaction())
                {
                    try
                    {
                        // The comment row is read first because its newsid is needed for the
                        // counter update. A non-numeric token becomes id 0 through the StrToInt
                        // fallback. If no row matches, Rows[0] throws and control goes to the
                        // catch.
                        DataRow dr = DbHelper.ExecuteDataset(tran, CommandType.Text, string.Format("SELECT TOP 1 * FROM [{0}newscomments] WHERE [id]={1}", BaseConfigs.GetTablePrefix, Utils.StrToInt(id, 0))).Tables[0].Rows[0];
                        // The counter is decremented before the delete. Both steps sit in the same
                        // transaction, so they commit or roll back together.
                        DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("UPDATE [{0}news] Set [comments]=[comments]-1 WHERE  [id]={1}", BaseConfigs.GetTablePrefix, dr["newsid"].ToString()));
                        DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}newscomments] WHERE  [id]={1}", BaseConfigs.GetTablePrefix, Utils.StrToInt(id, 0)));
                        tran.Commit();
                    }
                    catch
                    {
                        // The failed id is rolled back and the loop moves on. No exception reaches
                        // the caller, so the caller cannot tell which ids were skipped.
                        tran.Rollback();
                    }
                }
            }
            // The connection is closed once, after every token has been handled.
            Conn.Close();
        }
        /// <summary>
        /// 审批评论
        /// </summary>
        public int UpdateNewsCommnetStatus(string idlist, int status)
        {
            // Sets the state column of every listed comment to the given status and returns the
            // number of rows the update touched. The id list is filtered by ToSafeIdList before it
            // enters the IN clause.
            DbParameter parms = DbHelper.MakeInParam("@status", (DbType)OleDbType.SmallInt, 2, status);
            string sqlStr = string.Format("UPDATE [{0}newscomments] SET [state]=@status  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, ToSafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }
        /// <summary>
        /// 支持
        /// </summary>
        public int UpdateCommnetSupport(string idlist)
        {
            // Adds one to support on each listed comment in a single statement. It returns the
            // number of rows changed, which can be lower than the number of ids given if some do
            // not exist.
            string sqlStr = string.Format("UPDATE [{0}newscomments] SET [support]=[support]+1  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, ToSafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr);
        }

        /// <summary>
        /// 反对
        /// </summary>
        public int UpdateOppose(string idlist)
        {
            // Adds one to oppose on each listed comment and returns the number of affected rows,
            // the same way as the support counter.
            string sqlStr = string.Format("UPDATE [{0}newscomments] SET [oppose]=[oppose]+1  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, ToSafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr);
        }
        /// <summary>
        /// Counts only comments with state 1 for the news item. This is the same filter
        /// GetNewsCommentList uses, so a page count built from this total matches the pages that
        /// method returns.
        /// </summary>
        public int GetNewsCommentRecordCount(int newsid)
        {
            DbParameter parms = DbHelper.MakeInParam("@newsid", (DbType)OleDbType.Integer, 4, newsid);
            string sqlStr = string.Format("SELECT COUNT([id]) FROM [{0}newscomments] WHERE [state]=1 AND [newsid]=@newsid", BaseConfigs.GetTablePrefix);
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parms).Tables[0].Rows[0][0].ToString());
        }

        public DataTable GetNewsCommentList(int pagesize, int currentpage, int newsid)
        {
            // minId is the number of rows that come before the requested page, for example 20 for
            // page 3 at 10 per page.
            int minId = (currentpage - 1) * pagesize;
            string sqlStr;

            // Page 1 needs no skipping, so a plain TOP query over the newest ids is enough.
            if (currentpage == 1)
            {
                sqlStr = "SELECT TOP " + pagesize + "  [" + BaseConfigs.GetTablePrefix + "newscomments].*  FROM [" + BaseConfigs.GetTablePrefix + "newscomments] WHERE  [" + BaseConfigs.GetTablePrefix + "newscomments].[state]=1 AND   [" + BaseConfigs.GetTablePrefix + "newscomments].[newsid]=" + newsid + "  ORDER BY [" + BaseConfigs.GetTablePrefix + "newscomments].[id] DESC";
            }
            else
            {
                // Pages past the first skip rows by id instead of by offset. The inner query takes
                // the minId newest approved ids for this news item, and min() finds the lowest of
                // them. The outer query then takes the next pagesize ids below that value. With
                // pagesize 10 and page 3, the inner query takes 20 ids, and the result is the 21st
                // to 30th newest comments.
                sqlStr = "SELECT TOP " + pagesize + "  [" + BaseConfigs.GetTablePrefix + "newscomments].*  FROM [" + BaseConfigs.GetTablePrefix + "newscomments] WHERE [" + BaseConfigs.GetTablePrefix + "newscomments]. [id] < (SELECT min([id])  FROM (SELECT TOP " + minId + " [id] FROM [" + BaseConfigs.GetTablePrefix + "newscomments] WHERE [state]=1 AND [newsid]=" + newsid + "  ORDER BY [id] DESC) AS tblTmp ) AND [" + BaseConfigs.GetTablePrefix + "newscomments]. [state]=1 AND [" + BaseConfigs.GetTablePrefix + "newscomments].[newsid]=" + newsid + "  ORDER BY [" + BaseConfigs.GetTablePrefix + "newscomments].[id] DESC";
            }
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr).Tables[0];
        }
        #endregion

        #region InfoType

        /// <summary>
        /// 信息分类是否存在
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <param name="typename">信息分类名称</param>
        public bool IsInfoTypeExist(int sortid, string typename)
        {
            // The parameter order, typename and then sortid, must match the order of the
            // placeholders in the WHERE clause, because OLE DB binds by position.
            DbParameter[] parms = {
					DbHelper.MakeInParam("@typename",(DbType)OleDbType.VarChar,50,typename),
					DbHelper.MakeInParam("@sortid",(DbType)OleDbType.Integer,4,sortid)
					};
            string sqlStr = string.Format("SELECT COUNT(*) FROM [{0}infotype] WHERE [typename]=@typename AND sortid=@sortid", BaseConfigs.GetTablePrefix);
            // Any count above zero means the name is already used in that sort. A scalar that
            // StrToInt cannot convert takes the 0 fallback and is read as not existing.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sqlStr, parms), 0) > 0 ? true : false;
        }

        /// <summary>
        /// 修改时验证信息分类是否存在
        /// </summary>
        /// <param name="typeid">信息分类编号</param>
        /// <param name="sortid">栏目编号</param>
        /// <param name="typename">信息分类名称</param>
        public bool IsInfoTypeExist(int typeid, int sortid, string typename)
        {
            DbParameter[] parms = {
					DbHelper.MakeInParam("@typename",(DbType)OleDbType.VarChar,50,typename),
					DbHelper.MakeInParam("@sortid",(DbType)OleDbType.Integer,4,sortid),
                    DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,typeid)
					};
            // The id<>@typeid condition leaves out the row being edited, so saving a type under
            // its own current name does not count as a duplicate. Only other types in the same
            // sort with that name do.
            string sqlStr = string.Format("SELECT COUNT(*) FROM [{0}infotype] WHERE [typename]=@typename AND sortid=@sortid AND id<>@typeid", BaseConfigs.GetTablePrefix);
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sqlStr, parms), 0) > 0 ? true : false;
        }

        /// <summary>
        /// Returns the SQL for one sort's types without running it. The query has no ORDER BY, so
        /// any row order is left to the database.
        /// </summary>
        public string GetInfoTypeListStr(int sortid)
        {
            string sqlStr = string.Format("SELECT [id],[typename],[displayorder],[description] FROM [{0}infotype] WHERE sortid={1}", BaseConfigs.GetTablePrefix, sortid.ToString());
            return sqlStr;
        }

        /// <summary>
        /// 增加信息分类
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <param name="typename">信息分类名称</param>
        /// <param name="displayorder">显示顺序</param>
        /// <param name="description">信息分类描述</param>
        public void AddInfoType(int sortid, string typename, int displayorder, string description)
        {
            // The array order matches the INSERT column list, which positional OLE DB binding
            // requires.
            DbParameter[] parms = {
					DbHelper.MakeInParam("@sortid",(DbType)OleDbType.Integer,4,sortid),
					DbHelper.MakeInParam("@typename",(DbType)OleDbType.VarChar,50,typename),
					DbHelper.MakeInParam("@displayorder",(DbType)OleDbType.Integer,4,displayorder),
					DbHelper.MakeInParam("@description",(DbType)OleDbType.VarChar,100,description)
					};
            string sqlStr = string.Format("INSERT INTO [{0}infotype] ([sortid],[typename],[displayorder],[description]) VALUES(@sortid,@typename,@displayorder,@description)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 更新信息分类
        /// </summary>
        /// <param name="typename">信息分类名称</param>
        /// <param name="displayorder">显示顺序</param>
        /// <param name="description">信息分类描述</param>
        /// <param name="id">信息分类编号</param>
        public void UpdateInfoType(string typename, int displayorder, string description, int id)
        {
            // @id comes last because its placeholder is last in the statement, after the three SET
            // placeholders.
            DbParameter[] parms ={
                                 DbHelper.MakeInParam("@typename",(DbType)OleDbType.VarChar,50,typename),
                                 DbHelper.MakeInParam("@displayorder",(DbType)OleDbType.Integer,4,displayorder),
                                 DbHelper.MakeInParam("@description",(DbType)OleDbType.VarChar,100,description),
                                 DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id)
                                 };
            string sqlStr = string.Format("UPDATE [{0}infotype] SET [typename]=@typename ,[displayorder]=@displayorder, [description]=@description WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 删除信息分类
        /// </summary>
        /// <param name="idlist">信息分类编号</param>
        public void DeleteInfoType(string idlist)
        {
            // Deletes every type whose id appears in the filtered list, in one statement.
            string sqlStr = string.Format("DELETE FROM [{0}infotype] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, ToSafeIdList(idlist));
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr);
        }

        /// <summary>
        /// 显示顺序的最大值
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        public int GetInfoTypeMaxDisplayOrder(int sortid)
        {

            DbParameter parms = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
            // MAX is taken only over the types of the given sort, so each sort keeps its own
            // display order sequence.
            string sqlStr = string.Format("SELECT MAX([displayorder]) FROM [{0}infotype] WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);

            // Adds one to the maximum to give the next free display order; a maximum of 4 gives 5.
            // A value that StrToInt cannot convert takes the 0 fallback, which gives 1.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parms).Tables[0].Rows[0][0], 0) + 1;
        }

        /// <summary>
        /// 信息分类名称转换
        /// </summary>
        /// <param name="id">信息分类编号</param>
        public string GetTypeName(int id)
        {
            DbParameter parms = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            // Looks the name up by id. If the id matches no row, the table is empty and Rows[0]
            // throws.
            string sqlStr = string.Format("SELECT TOP 1 [typename] FROM [{0}infotype] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parms).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 信息分类列表
        /// </summary>
        public DataTable GetInfoTypeList()
        {
            // Lists the types of every sort together, sorted by displayorder ascending, with no
            // paging.
            string sqlStr = string.Format("SELECT [{0}infotype].* FROM [{0}infotype] ORDER BY [{0}infotype].[displayorder] ASC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr).Tables[0];
        }

        public int GetInfoTypeRecordCount(int sortid)
        {
            DbParameter parms = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
            string sqlStr = string.Format("SELECT COUNT([id]) FROM [{0}infotype] WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);
            // The count uses the same sortid filter as the paged GetInfoTypeList, so totals and
            // pages agree.
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parms).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Pages through one sort's types, newest id first, using the same id-threshold scheme as
        /// the comment list.
        /// </summary>
        public DataTable GetInfoTypeList(int pagesize, int currentpage, int sortid)
        {
            int minId = (currentpage - 1) * pagesize;
            // The sort filter is built once and used in both the inner skip query and the outer
            // page query, so both work over the same set of rows.
            string strWhere = string.Format("[{0}infotype].[sortid]={1}", BaseConfigs.GetTablePrefix, sortid.ToString());
            string sqlStr;
            if (currentpage == 1)
            {
                sqlStr = string.Format("SELECT TOP {1} [{0}infotype].* FROM [{0}infotype] WHERE {2}  ORDER BY [{0}infotype].[id] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString(), strWhere);
            }
            else
            {
                // Placeholder {3} appears twice. The inner TOP {2} query finds the lowest of the
                // skipped ids, and the outer query keeps ids below it. With pagesize 15 and page
                // 2, the first 15 ids are skipped and the next 15 are returned.
                sqlStr = string.Format("SELECT TOP {1} [{0}infotype].* FROM [{0}infotype] WHERE [{0}infotype].[id] < (SELECT min([id]) FROM (SELECT TOP {2} [id] FROM [{0}infotype] WHERE {3} ORDER BY [id] DESC) AS tblTmp ) AND {3} ORDER BY [{0}infotype].[id] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString(), minId.ToString(), strWhere);
            }
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr).Tables[0];
        }

        #endregion

        #region 用户

        /// <summary>
        /// 根据用户唯一编号检测用户是否存在
        /// </summary>
        /// <param name="uid">用户唯一编号</param>
        public bool Exists(int uid)
        {
            // Looks up a user by uid with a parameter.
            DbParameter parms = DbHelper.MakeInParam("@uid", (DbType)OleDbType.Integer, 4, uid);
            string sqlStr = string.Format("SELECT COUNT(1) FROM [{0}users] WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            // True when at least one row has this uid.
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, sqlStr, parms)) >= 1;
        }
        /// <summary>
        /// 根据用户名检测用户是否存在
        /// </summary>
        /// <param name="username">用户名</param>
        public bool Exists(string username)
        {
            // The size of 20 matches the username parameter used in CreateUser and the update
            // methods.
            DbParameter parms = DbHelper.MakeInParam("@username", (DbType)OleDbType.VarChar, 20, username);
            string sqlStr = string.Format("SELECT COUNT(1) FROM [{0}users] WHERE [username]=@username", BaseConfigs.GetTablePrefix);
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, sqlStr, parms)) >= 1;
        }
        /// <summary>
        /// 查找用户邮箱
        /// </summary>
        /// <param name="email">邮箱</param>
        public IDataReader FindUserEmail(string email)
        {
            DbParameter parms = DbHelper.MakeInParam("@email", (DbType)OleDbType.VarChar, 50, email);
            string sqlStr = string.Format("SELECT TOP 1 [uid] FROM [{0}users] WHERE [email]=@email", BaseConfigs.GetTablePrefix);
            // Returns an open IDataReader with at most one uid. The caller reads it and must close
            // it.
            return DbHelper.ExecuteReader(CommandType.Text, sqlStr, parms);
        }
        /// <summary>
        /// 验证用户身份信息
        /// </summary>
        public IDataReader CheckEmailAndSecques(string username, string email, string secques)
        {
            DbParameter[] parms = {
					DbHelper.MakeInParam("@username",(DbType)OleDbType.VarChar,20,username),
					DbHelper.MakeInParam("@email",(DbType)OleDbType.VarChar,50,email),
					DbHelper.MakeInParam("@secques",(DbType)OleDbType.Char,8,secques)
					};
            // A uid comes back only when username, email and secques all match the same row.
            // Otherwise the reader is empty.
            string sqlStr = string.Format("SELECT TOP 1 [uid] FROM [{0}users] WHERE [username]=@username AND [email]=@email AND [secques]=@secques", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, sqlStr, parms);
        }
        /// <summary>
        /// 创建用户[后台添加]
        /// </summary>
        /// <param name="_userinfo">用户实体</param>
        public int CreateUser(UserInfo _userinfo)
        {
            // An existing username returns -1 before any write. This check runs on its own,
            // outside the transaction opened below.
            if (Exists(_userinfo.Username))
            {
                return -1;
            }

            // The parameter order follows the INSERT column list exactly, since OLE DB binds by
            // position. The date fields are sent as DBTimeStamp.
            DbParameter[] parms={
									DbHelper.MakeInParam("@username", (DbType)OleDbType.VarChar,20,_userinfo.Username),
									DbHelper.MakeInParam("@realname", (DbType)OleDbType.VarChar,20,_userinfo.Realname),
									DbHelper.MakeInParam("@password", (DbType)OleDbType.VarChar,32,_userinfo.Password),
									DbHelper.MakeInParam("@groupid", (DbType)OleDbType.Integer,4,_userinfo.Groupid),
									DbHelper.MakeInParam("@secques",(DbType)OleDbType.VarChar,8,_userinfo.Secques),
									DbHelper.MakeInParam("@email",(DbType)OleDbType.VarChar,50,_userinfo.Email),
									DbHelper.MakeInParam("@joindatetime", (DbType)OleDbType.DBTimeStamp,8,_userinfo.Joindatetime),
									DbHelper.MakeInParam("@regip",(DbType)OleDbType.VarChar,15,_userinfo.Regip),
									DbHelper.MakeInParam("@lastip",(DbType)OleDbType.VarChar,15,_userinfo.Lastip),
									DbHelper.MakeInParam("@lastvisit", (DbType)OleDbType.DBTimeStamp,8,_userinfo.Lastvisit),
									DbHelper.MakeInParam("@lastactivity", (DbType)OleDbType.DBTimeStamp,8,_userinfo.Lastactivity),
									DbHelper.MakeInParam("@genter", (DbType)OleDbType.SmallInt,2,_userinfo.Genter),
									DbHelper.MakeInParam("@avatar", (DbType)OleDbType.VarChar,50,_userinfo.Avatar),
									DbHelper.MakeInParam("@mobile",(DbType)OleDbType.VarChar,20,_userinfo.Mobile),
									DbHelper.MakeInParam("@phone", (DbType)OleDbType.VarChar,20,_userinfo.Phone),
                                    DbHelper.MakeInParam("@province",(DbType)OleDbType.VarChar,30,_userinfo.Province),
									DbHelper.MakeInParam("@city",(DbType)OleDbType.VarChar,30,_userinfo.City),
									DbHelper.MakeInParam("@address", (DbType)OleDbType.VarChar,50,_userinfo.Address),
									DbHelper.MakeInParam("@zipcode", (DbType)OleDbType.VarChar,6,_userinfo.Zipcode),
									DbHelper.MakeInParam("@authstr", (DbType)OleDbType.VarChar,20,_userinfo.Authstr),
                                    DbHelper.MakeInParam("@authflag",(DbType)OleDbType.TinyInt,1,_userinfo.Authflag)
			};
            int uid = 0;
            string sqlStr = string.Empty;
            // The method uses its own connection so that the insert, the uid lookup and the
            // counter update can share one transaction.
            OleDbConnection Conn = new OleDbConnection(DbHelper.ConnectionString);
            Conn.Open();
            using (OleDbTransaction tran = Conn.BeginTransaction())
            {
                try
                {
                    //添加用户
                    sqlStr = string.Format("INSERT INTO [{0}users]([username],[realname],[password],[groupid],[secques],[email],[joindatetime],[regip], [lastip],[lastvisit],[lastactivity],[genter],[avatar],[mobile],[phone],[province],[city],[address],[zipcode],[authstr],[authflag]) VALUES(@username,@realname,@password,@groupid,@secques,@email,@joindatetime,@regip, @lastip,@lastvisit,@lastactivity,@genter,@avatar,@mobile,@phone,@province,@city,@address,@zipcode,@authstr,@authflag)", BaseConfigs.GetTablePrefix);
                    // Inserts the user row inside the transaction.
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, sqlStr, parms);

                    //获取当前用户的uid
                    sqlStr = string.Format("SELECT TOP 1 [uid] FROM [{0}users] ORDER BY [uid] DESC", BaseConfigs.GetTablePrefix);
                    // The highest uid, read inside the same transaction, is taken as the new
                    // user's id. If it cannot be converted, the StrToInt fallback is -1.
                    uid = Utils.StrToInt(DbHelper.ExecuteScalar(tran, CommandType.Text, sqlStr).ToString(), -1);

                    //总用户数加1
                    sqlStr = string.Format("UPDATE [{0}statistics] SET [totalusers]=[totalusers] + 1", BaseConfigs.GetTablePrefix);
                    // The UPDATE has no WHERE clause, so it adds one to totalusers on every row of
                    // the statistics table. This keeps the total in step with the inserted user.
                    DbHelper.ExecuteNonQuery(tran, CommandType.Text, sqlStr);
                    tran.Commit();
                }
                catch (Exception E)
                {
                    // Rolling back removes both the user row and the counter change, and the
                    // exception is then thrown again to the caller.
                    tran.Rollback();
                    throw E;
                }
                finally
                {
                    // The connection is closed on both the success path and the failure path.
                    Conn.Close();
                }
            }
            // Returns the uid read inside the transaction, or -1 if that value could not be
            // converted.
            return Utils.StrToInt(uid, -1);
        }
        /// <summary>
        /// 修改用户资料
        /// </summary>
        /// <param name="_userinfo">用户实体</param>
        public void UpdateUserInfo(UserInfo _userinfo)
        {
            // This full update writes username, password and groupid as well as the profile
            // fields. @uid is last to match the WHERE clause in positional binding.
            DbParameter[] parms = {
                                    DbHelper.MakeInParam("@username",(DbType)OleDbType.VarChar,20,_userinfo.Username),
                                    DbHelper.MakeInParam("@realname",(DbType)OleDbType.VarChar,20,_userinfo.Realname),
                                    DbHelper.MakeInParam("@password",(DbType)OleDbType.VarChar,32,_userinfo.Password),
                                    DbHelper.MakeInParam("@groupid",(DbType)OleDbType.Integer,4,_userinfo.Groupid),
                                    DbHelper.MakeInParam("@email",(DbType)OleDbType.VarChar,50,_userinfo.Email),
                                    DbHelper.MakeInParam("@genter", (DbType)OleDbType.SmallInt,2,_userinfo.Genter),
                                    DbHelper.MakeInParam("@avatar",(DbType)OleDbType.VarChar,50,_userinfo.Avatar),
                                    DbHelper.MakeInParam("@mobile",(DbType)OleDbType.VarChar,20,_userinfo.Mobile),
                                    DbHelper.MakeInParam("@phone",(DbType)OleDbType.VarChar,20,_userinfo.Phone),
                                    DbHelper.MakeInParam("@province",(DbType)OleDbType.VarChar,30,_userinfo.Province),
                                    DbHelper.MakeInParam("@city",(DbType)OleDbType.VarChar,30,_userinfo.City),
                                    DbHelper.MakeInParam("@address",(DbType)OleDbType.VarChar,50,_userinfo.Address),
                                    DbHelper.MakeInParam("@zipcode",(DbType)OleDbType.VarChar,6,_userinfo.Zipcode),
                                    DbHelper.MakeInParam("@uid",(DbType)OleDbType.Integer,4,_userinfo.Uid)
            };
            string sqlStr = string.Format("UPDATE [{0}users] SET [username]=@username,[realname]=@realname,[password]=@password,[groupid]=@groupid,[email]=@email,[genter]=@genter,[avatar]=@avatar,[mobile]=@mobile,[phone]=@phone,[province]=@province,[city]=@city,[address]=@address,[zipcode]=@zipcode WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);


        }

        /// <summary>
        /// 修改用户头像等资料
        /// </summary>
        /// <param name="_userinfo">用户实体</param>
        public void UpdateUserProfile(UserInfo _userinfo)
        {
            // Unlike UpdateUserInfo, this update leaves username, password and groupid untouched
            // and writes only the contact and profile columns for the given uid.
            DbParameter[] parms = {
                                    DbHelper.MakeInParam("@realname",(DbType)OleDbType.VarChar,20,_userinfo.Realname),
                                    DbHelper.MakeInParam("@email",(DbType)OleDbType.VarChar,50,_userinfo.Email),
                                    DbHelper.MakeInParam("@genter", (DbType)OleDbType.SmallInt,2,_userinfo.Genter),
                                    DbHelper.MakeInParam("@avatar",(DbType)OleDbType.VarChar,50,_userinfo.Avatar),
                                    DbHelper.MakeInParam("@mobile",(DbType)OleDbType.VarChar,20,_userinfo.Mobile),
                                    DbHelper.MakeInParam("@phone",(DbType)OleDbType.VarChar,20,_userinfo.Phone),
                                    DbHelper.MakeInParam("@province",(DbType)OleDbType.VarChar,30,_userinfo.Province),
                                    DbHelper.MakeInParam("@city",(DbType)OleDbType.VarChar,30,_userinfo.City),
                                    DbHelper.MakeInParam("@address",(DbType)OleDbType.VarChar,50,_userinfo.Address),
                                    DbHelper.MakeInParam("@zipcode",(DbType)OleDbType.VarChar,6,_userinfo.Zipcode),
                                    DbHelper.MakeInParam("@uid",(DbType)OleDbType.Integer,4,_userinfo.Uid)
            };
            string sqlStr = string.Format("UPDATE [{0}users] SET [realname]=@realname,[email]=@email,[genter]=@genter,[avatar]=@avatar,[mobile]=@mobile,[phone]=@phone,[province]=@province,[city]=@city,[address]=@address,[zipcode]=@zipcode WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }
        #endregion
    }
}
