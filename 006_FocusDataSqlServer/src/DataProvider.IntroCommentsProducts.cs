/*
 * Reads and writes SQL Server rows for friendly links, column introductions (the instr table),
 * news comments and products, as one part of the partial DataProvider class. Every statement names
 * its tables through the prefix from BaseConfigs.GetTablePrefix and runs through DbHelper. The
 * result comes back as a string, a DataTable, an IDataReader or an affected-row count. Single
 * values are bound as parameters built by DbHelper.MakeInParam, while comma-separated id lists
 * pass through SafeIdList and are spliced into IN(...) clauses as text. A few methods return the
 * SQL text itself for a caller to run, and DeleteNewsComment is the only method that opens its own
 * connection and transactions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.DataBase;

namespace Focus.Data.SqlServer
{
    /// <summary>
    /// SQL Server数据提供者
    /// </summary>
    public partial class DataProvider:IDataProvider
    { 
        /// <summary> 
        /// 获得友情链接名称
        /// </summary> 
        /// <returns></returns>
        public string GetLinkName(int id)
        {
            // The id is bound as a 4-byte Int parameter, so only the table prefix is formatted
            // into the SQL text.
            DbParameter parms = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("SELECT TOP 1 [name] FROM [{0}links] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The first column of the first row is read directly, so a link id with no row makes
            // Rows[0] throw instead of returning an empty name.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 获得友情链接列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetLinksList()
        {
            // Links with an empty logo get 10000 added to their displayorder, which sorts every
            // text link after the logo links. For example, a logo link with order 5 comes before a
            // text link with order 1, because the text link sorts as 10001. Only rows with state 1
            // are returned. UNION also drops fully identical rows.
            string sql = string.Format("SELECT [id],[uid],[sortid],[typeid],[name],[url],[note],[displayorder]+10000 AS [displayorder],[logo] FROM [{0}links] WHERE  [logo] = '' AND [state]=1 UNION SELECT [id],[uid],[sortid],[typeid],[name],[url],[note],[displayorder],[logo] FROM [{0}links] WHERE [logo] <> ''  AND [state]=1 ORDER BY [displayorder]", BaseConfigs.GetTablePrefix);
            // The aliased column is still called displayorder, so a caller binding that column
            // sees the shifted value for text links.
            return DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0];
        }
        /// <summary>
        /// 获得友情链接分类位置数据
        /// </summary>
        public string GetSortLinks(int sortid)
        {
            // Builds the query text without running it. The sortid is formatted in as an integer,
            // so only digits and a minus sign can enter the SQL. The LEFT JOIN keeps links that
            // have no matching infotype row, and their typename is NULL. Rows are sorted by
            // displayorder and then by typeid.
            string sqlString = string.Format("SELECT [{0}links].*,[{0}infotype].[typename] FROM [{0}links] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}links].[typeid] WHERE [{0}links].[sortid]={1} ORDER BY [{0}links].[displayorder] ASC,[{0}links].[typeid] ASC", BaseConfigs.GetTablePrefix, sortid.ToString());
            return sqlString;
        }
        /// <summary>
        /// 获得友情链接附件内容
        /// </summary>
        /// <returns></returns>
        public string GetLinkAttachments(int id)
        {
            // Works like GetLinkName, but reads the attachments column of the same links row.
            DbParameter parms = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("SELECT TOP 1 [attachments] FROM [{0}links] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // A missing id makes Rows[0] throw. A NULL attachments value comes back as an empty
            // string, because DBNull.ToString() returns "".
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 某栏目的简介是否存在
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns></returns>
        public bool IsInstrExist(int sortid)
        {
            // Instr rows are looked up by sortid, and every instr method in this file keys on
            // sortid rather than on a row id.
            DbParameter parms = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            string sql = string.Format("SELECT COUNT(*) FROM [{0}instr] WHERE sortid=@sortid", BaseConfigs.GetTablePrefix);
            // Converts the COUNT(*) scalar through Utils.StrToInt with 0 as the second argument,
            // so the method answers true only when at least one introduction exists for the
            // column. Callers can use it to choose between AddInstr and UpdateInstr.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql, parms), 0) > 0;
        }

        /// <summary>
        /// 添加栏目简介
        /// </summary>
        /// <param name="_instrinfo">InstrInfo实体类</param>
        public void AddInstr(InstrInfo _instrinfo)
        {
            // Content is bound as NText with size 0, while the other text fields carry the sizes
            // given here, such as 100 for the title and 200 for the introduction. The column id is
            // stored as sortid.
            DbParameter[] parms = {
                                        DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,_instrinfo.Sortid),
                                        DbHelper.MakeInParam("@title",(DbType)SqlDbType.NVarChar,100,_instrinfo.Title),
                                        DbHelper.MakeInParam("@content",(DbType)SqlDbType.NText,0,_instrinfo.Content),
                                        DbHelper.MakeInParam("@introdution",(DbType)SqlDbType.NVarChar,200,_instrinfo.Introdution),
                                        DbHelper.MakeInParam("@img",(DbType)SqlDbType.VarChar,50,_instrinfo.Img),
                                        DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_instrinfo.Attachments)
                                   };
            string sql = string.Format("INSERT INTO [{0}instr] ([sortid],[title],[content],[introdution],[img],[attachments]) VALUES (@sortid,@title,@content,@introdution,@img,@attachments)", BaseConfigs.GetTablePrefix);
            // Nothing stops a second row with the same sortid from being inserted. After that,
            // UpdateInstr and DeleteInstr act on every such row, and the TOP 1 readers return only
            // one of them.
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 更新栏目简介
        /// </summary>
        /// <param name="_instrinfo">InstrInfo实体类</param>
        public void UpdateInstr(InstrInfo _instrinfo)
        {
            // @sortid is listed last but is matched by name in the WHERE clause. Img is bound as
            // NVarChar here, while AddInstr binds it as VarChar.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@title",(DbType)SqlDbType.NVarChar,100,_instrinfo.Title),
									  DbHelper.MakeInParam("@content",(DbType)SqlDbType.NText,0,_instrinfo.Content),
                                      DbHelper.MakeInParam("@introdution",(DbType)SqlDbType.NVarChar,200,_instrinfo.Introdution),
									  DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,50,_instrinfo.Img),
									  DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_instrinfo.Attachments),
									  DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,_instrinfo.Sortid)
                                  };
            // Overwrites every editable field of every instr row for the column. A field left null
            // or empty on the entity therefore clears the stored value.
            string sql = string.Format("UPDATE [{0}instr] SET [title]=@title, [content]=@content,[introdution]=@introdution,[img]=@img,[attachments]=@attachments WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 更新栏目简介图片
        /// </summary>
        /// <param name="img">图片路径</param>
        /// <param name="id">栏目ID</param>
        public void UpdateInstrImg(string img, int id)
        {
            // The id argument is the column's sortid, not an instr row id.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,50,img),
									  DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,id)
                                  };
            // Changes only img and leaves title, content and attachments alone.
            string sql = string.Format("UPDATE [{0}instr] SET [img]=@img  WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);

        }
        /// <summary>
        /// 删除栏目简介
        /// </summary>
        /// <param name="idlist">栏目ID</param>
        public void DeleteInstr(string idlist)
        {
            // The idlist holds sortid values, not row ids, so every introduction for each listed
            // column is deleted.
            string sql = string.Format("DELETE FROM [{0}instr] WHERE [sortid] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }
        /// <summary>
        /// 获得栏目简介信息
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns></returns>
        public IDataReader GetInstrInfo(int sortid)
        {
            // Returns the whole row for the first match.
            DbParameter parms = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            string sql = string.Format("SELECT TOP 1 * FROM [{0}instr] WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);
            // The caller owns the returned reader and must read it and close it. An unknown sortid
            // gives a reader with no rows rather than an exception.
            return DbHelper.ExecuteReader(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 获得栏目简介标题
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns></returns>
        public string GetInstrTitle(int id)
        {
            // The parameter is named @id, but it is compared with sortid.
            DbParameter parms = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("SELECT TOP 1 [title] FROM [{0}instr] WHERE [sortid]=@id", BaseConfigs.GetTablePrefix);
            // Throws when the column has no introduction, because Rows[0] does not exist.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 获得栏目简介列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetInstrList(string idlist)
        {
            // Returns every instr row whose sortid is in the list, ordered by sortid ascending. An
            // id with no introduction simply contributes no row.
            string sql = string.Format("SELECT [{0}instr].* FROM [{0}instr] WHERE [{0}instr].[sortid] IN({1}) ORDER BY [{0}instr].[sortid] ASC", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            // Returns the first table of the result set. It is empty when none of the listed
            // columns has an introduction.
            return DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0];
        }
        #region NewsComments
        /// <summary>
        /// 插入新的评论
        /// </summary>
        public void AddNewsComment(NewsCommentInfo newscomments)
        {
            // The post time is taken from the entity, so the timestamp is whatever the caller set,
            // not a database default. The state is bound as SmallInt, and the IP is bound as a
            // fixed 15-character Char.
            DbParameter[] parms = {
                                        DbHelper.MakeInParam("@uid",(DbType)SqlDbType.Int,4,newscomments.Id),
                                        DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,newscomments.Sortid),
                                        DbHelper.MakeInParam("@newsid",(DbType)SqlDbType.Int,4,newscomments.Newsid),
                                        DbHelper.MakeInParam("@poster",(DbType)SqlDbType.NVarChar,20,newscomments.Poster),
                                        DbHelper.MakeInParam("@ip",(DbType)SqlDbType.Char,15,newscomments.Ip),
                                        DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,newscomments.Postdatetime),
                                        DbHelper.MakeInParam("@posttitle",(DbType)SqlDbType.NVarChar,60,newscomments.Posttitle),
                                        DbHelper.MakeInParam("@content",(DbType)SqlDbType.NVarChar,200,newscomments.Content),
                                        DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,1,newscomments.State)
								  };

            // A verbatim string is used only for formatting. The statement still names its columns
            // explicitly, so support, oppose and any id column are left to the table's defaults.
            string sql = string.Format(@"INSERT INTO [{0}newscomments] ( [uid],[sortid], [newsid], [poster], [ip], [postdatetime],[posttitle],[content],[state]) VALUES ( @uid,@sortid,@newsid,@poster,@ip,@postdatetime,@posttitle,@content,@state)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 获得用于绑定栏目评论的语句
        /// </summary>
        public string NewsCommentSortBindStr(int sortid)
        {
            // Returns query text for binding, not results. The LEFT JOINs keep comments whose news
            // item, column or user row is missing, and those title, sortname or user fields become
            // NULL. Newest comments come first by descending id.
            string sqlString = string.Format(@"SELECT [{0}newscomments].*,[{0}news].[title] AS [title],[{0}sorts].[sortname] AS [sortname],[{0}users].[realname] AS [realname],[{0}users].[username] AS [username] FROM (([{0}newscomments] LEFT JOIN [{0}news] ON [{0}newscomments].[newsid]=[{0}news].[id]) LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}newscomments].[sortid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}newscomments].[uid] WHERE [{0}newscomments].[sortid]={1} ORDER BY [{0}newscomments].[id] DESC", BaseConfigs.GetTablePrefix, sortid.ToString());
            return sqlString;
        }
        /// <summary>
        /// 获得用于绑定评论的语句
        /// </summary>
        /// <param name="newsid">新闻ID</param>
        /// <returns></returns>
        public string NewsCommentBindStr(int newsid)
        {
            // Same projection as NewsCommentSortBindStr, but filtered by news item instead of by
            // column. The integer newsid is formatted straight into the text.
            string sqlString = string.Format(@"SELECT [{0}newscomments].*,[{0}news].[title],[{0}sorts].[sortname],[{0}users].[realname],[{0}users].[username] FROM [{0}newscomments] LEFT JOIN [{0}news] ON [{0}news].[id]=[{0}newscomments].[newsid] LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}newscomments].[sortid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}newscomments].[uid] WHERE [{0}newscomments].[newsid]={1} ORDER BY [{0}newscomments].[id] DESC", BaseConfigs.GetTablePrefix, newsid.ToString());
            return sqlString;
        }
        /// <summary>
        /// 获得用于绑定评论的语句
        /// </summary>
        public string NewsCommentBindStr()
        {
            // The unfiltered form lists comments for all news items in every state, newest first.
            string sqlString = string.Format(@"SELECT [{0}newscomments].*,[{0}news].[title],[{0}sorts].[sortname],[{0}users].[realname],[{0}users].[username] FROM [{0}newscomments] LEFT JOIN [{0}news] ON [{0}news].[id]=[{0}newscomments].[newsid] LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}newscomments].[sortid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}newscomments].[uid] ORDER BY [{0}newscomments].[id] DESC", BaseConfigs.GetTablePrefix);
            return sqlString;
        }
        /// <summary>
        /// 删除评论
        /// </summary>
        /// <param name="idlist">评论编号</param>
        public void DeleteNewsComment(string idlist)
        {

            // This method opens its own SqlConnection on DbHelper.ConnectionString instead of
            // calling DbHelper's connection-less overloads. That lets each comment's three
            // statements share one transaction.
            SqlConnection connection = new SqlConnection(DbHelper.ConnectionString);
            connection.Open();
            // The cleaned list is split on commas. Each piece is formatted into the SQL as raw
            // text, so "3,7" becomes two separate transactions.
            foreach (string id in SafeIdList(idlist).Split(','))
            {
                // A fresh transaction per id means one bad id does not undo the ids already
                // committed.
                using (SqlTransaction tran = connection.BeginTransaction())
                {
                    try
                    {
                        // The comment is read first because its newsid is needed for the counter
                        // update. If the id has no row, Rows[0] throws and control jumps to the
                        // rollback.
                        DataRow commentsInfo = DbHelper.ExecuteDataset(tran, CommandType.Text, string.Format("SELECT TOP 1 * FROM [{0}newscomments] WHERE [id]={1}", BaseConfigs.GetTablePrefix, id)).Tables[0].Rows[0];
                        // Decrements the news item's comment counter by one before deleting. For a
                        // news item showing 5 comments, deleting one of its comments leaves 4. The
                        // counter is not checked against zero.
                        DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("UPDATE [{0}news] SET [comments]=[comments]-1 WHERE  [id]={1}", BaseConfigs.GetTablePrefix, commentsInfo["newsid"].ToString()));
                        // Deletes the comment inside the same transaction, so the counter and the
                        // row change together or not at all.
                        DbHelper.ExecuteNonQuery(tran, CommandType.Text, string.Format("DELETE  FROM [{0}newscomments] WHERE  [id]={1}", BaseConfigs.GetTablePrefix, id));
                        // Commits this id only after both the update and the delete have
                        // succeeded.
                        tran.Commit();

                    }
                    catch
                    {
                        // Any exception rolls back this id's changes and is swallowed, and the
                        // loop moves on to the next id. For idlist "3,7" where comment 7 is
                        // missing, comment 3 is still deleted and the caller receives no error.
                        tran.Rollback();
                    }
                }
            }
            // The connection is closed only after the loop has finished.
            connection.Close();

        }
        /// <summary>
        /// 更新评论状态
        /// </summary>
        /// <param name="idlist">评论编号</param>
        /// <param name="status">状态</param>
        public int UpdateNewsCommnetStatus(string idlist, int status)
        {
            // Only the status is bound, as a SmallInt. The ids are spliced into the IN clause.
            DbParameter parms = DbHelper.MakeInParam("@status", (DbType)SqlDbType.SmallInt, 2, status);
            string sql = string.Format("UPDATE [{0}newscomments] SET [state]=@status  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            // Returns the number of rows changed. A repeated id counts once, because a row matches
            // IN only once.
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 更新评论支持
        /// </summary>
        /// <param name="idlist">评论编号</param>
        /// <returns></returns>
        public int UpdateCommnetSupport(string idlist)
        {
            // Adds one to support for each matching comment. A list such as "4,4" still raises
            // comment 4 by only one.
            string sql = string.Format("UPDATE [{0}newscomments] SET [support]=[support]+1  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            // The return value is the affected-row count, so 0 means none of the listed ids
            // exists.
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }
        /// <summary>
        /// 更新评论反对
        /// </summary>
        /// <param name="idlist">评论编号</param>
        /// <returns></returns>
        public int UpdateOppose(string idlist)
        {
            // Mirrors UpdateCommnetSupport but increments oppose.
            string sql = string.Format("UPDATE [{0}newscomments] SET [oppose]=[oppose]+1  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }
        /// <summary>
        /// 获得评论的记录数量
        /// </summary>
        /// <param name="newsid">新闻ID</param>
        /// <returns></returns>
        public int GetNewsCommentRecordCount(int newsid)
        {
            // Only comments with state 1 are counted, so comments in other states are excluded
            // from the total.
            DbParameter parms = DbHelper.MakeInParam("@newsid", (DbType)SqlDbType.Int, 4, newsid);
            string sql = string.Format("SELECT COUNT([id]) FROM [{0}newscomments] WHERE [state]=1 AND [newsid]=@newsid", BaseConfigs.GetTablePrefix);
            // COUNT always yields exactly one row, so Rows[0][0] exists and is "0" when the news
            // item has no comments with state 1.
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows[0][0].ToString());
        }
        /// <summary>
        /// 获得评论列表
        /// </summary>
        /// <param name="pagesize">每页数量</param>
        /// <param name="currentpage">当前页数</param>
        /// <param name="newsid">新闻ID</param>
        /// <returns></returns>
        public DataTable GetNewsCommentList(int pagesize, int currentpage, int newsid)
        {
            // Paging is done by a stored procedure that receives the page size, the current page
            // number and the news id.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,pagesize),
									  DbHelper.MakeInParam("@currentpage",(DbType)SqlDbType.Int,4,currentpage),
									  DbHelper.MakeInParam("@newsid",(DbType)SqlDbType.Int,4,newsid)
                                  };
            // The procedure name also carries the table prefix, so with prefix "x_" it calls
            // x_getnewscommentlist.
            string sql = BaseConfigs.GetTablePrefix + "getnewscommentlist";
            // Returns only the first result table from the procedure.
            return DbHelper.ExecuteDataset(CommandType.StoredProcedure, sql, parms).Tables[0];
        }
        #endregion
        #region Product
        /// <summary>
        /// 发送产品信息
        /// </summary>
        /// <param name="_productinfo">ProductInfo实体类</param>
        /// <returns></returns>
        public int PostProduct(ProductInfo _productinfo)
        {
            // Binds every inserted field, including the prices as Decimal and the recommend and
            // index flags as SmallInt. Content is NText with size 0.
            DbParameter[] parms = {
                                        DbHelper.MakeInParam("@uid",(DbType)SqlDbType.Int,4,_productinfo.Uid),
                                        DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,_productinfo.Sortid),
                                        DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_productinfo.Typeid),
                                        DbHelper.MakeInParam("@productname",(DbType)SqlDbType.NVarChar,50,_productinfo.Productname),
                                        DbHelper.MakeInParam("@keywords",(DbType)SqlDbType.NVarChar,50,_productinfo.Keywords),
                                        DbHelper.MakeInParam("@prouctno",(DbType)SqlDbType.NVarChar,50,_productinfo.Prouctno),
                                        DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_productinfo.Otherurl),
                                        DbHelper.MakeInParam("@content",(DbType)SqlDbType.NText,0,_productinfo.Content),
                                        DbHelper.MakeInParam("@abstract",(DbType)SqlDbType.NVarChar,200,_productinfo.Abstract),
                                        DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,200,_productinfo.Img),
                                        DbHelper.MakeInParam("@preprice",(DbType)SqlDbType.Decimal,9,_productinfo.Preprice),
                                        DbHelper.MakeInParam("@nowprice",(DbType)SqlDbType.Decimal,9,_productinfo.Nowprice),
                                        DbHelper.MakeInParam("@isrec",(DbType)SqlDbType.SmallInt,2,_productinfo.IsRec),
                                        DbHelper.MakeInParam("@isindex",(DbType)SqlDbType.SmallInt,2,_productinfo.IsIndex),
                                        DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,_productinfo.Postdatetime),
                                        DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_productinfo.Attachments),
                                        DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_productinfo.State)
                                  };

            // The INSERT and SELECT SCOPE_IDENTITY() run in one batch, so the scalar returned is
            // the identity created by this insert in this scope.
            string sql = string.Format("INSERT INTO [{0}products] ([uid],[sortid],[typeid],[productname],[keywords],[prouctno],[otherurl],[content],[abstract],[img],[preprice],[nowprice],[isrec],[isindex],[postdatetime],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@productname,@keywords,@prouctno,@otherurl,@content,@abstract,@img,@preprice,@nowprice,@isrec,@isindex,@postdatetime,@attachments,@state);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);
            // The identity scalar is converted through ToString and Utils.StrToInt with 0 as the
            // second argument, and the result is returned as the new product id.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql, parms).ToString(), 0);
        }
        /// <summary>
        /// 编辑产品信息
        /// </summary>
        /// <param name="_productinfo">ProductInfo实体类</param>
        public void UpdateProduct(ProductInfo _productinfo)
        {
            // uid and sortid are not among the updated fields. A product keeps its owner and
            // column here, and moves between columns only through the UpdateProduct(string, int)
            // overload.
            DbParameter[] parms = {
                                        DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_productinfo.Typeid),
                                        DbHelper.MakeInParam("@productname",(DbType)SqlDbType.NVarChar,50,_productinfo.Productname),
                                        DbHelper.MakeInParam("@keywords",(DbType)SqlDbType.NVarChar,50,_productinfo.Keywords),
                                        DbHelper.MakeInParam("@prouctno",(DbType)SqlDbType.NVarChar,50,_productinfo.Prouctno),
                                        DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_productinfo.Otherurl),
                                        DbHelper.MakeInParam("@content",(DbType)SqlDbType.NText,0,_productinfo.Content),
                                        DbHelper.MakeInParam("@abstract",(DbType)SqlDbType.NVarChar,200,_productinfo.Abstract),
                                        DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,200,_productinfo.Img),
                                        DbHelper.MakeInParam("@preprice",(DbType)SqlDbType.Decimal,9,_productinfo.Preprice),
                                        DbHelper.MakeInParam("@nowprice",(DbType)SqlDbType.Decimal,9,_productinfo.Nowprice),
                                        DbHelper.MakeInParam("@isrec",(DbType)SqlDbType.SmallInt,2,_productinfo.IsRec),
                                        DbHelper.MakeInParam("@isindex",(DbType)SqlDbType.SmallInt,2,_productinfo.IsIndex),
                                        DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,_productinfo.Postdatetime),
                                        DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_productinfo.Attachments),
                                        DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_productinfo.State),
                                        DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_productinfo.Id)
                                  };
            // Rewrites every listed field of the product with that id, postdatetime included, so
            // the caller must supply the existing value for any field that should stay unchanged.
            string sql = string.Format("UPDATE [{0}products] SET [typeid]=@typeid,[productname]=@productname,[keywords]=@keywords,[prouctno]=@prouctno,[otherurl]=@otherurl,[content]=@content,[abstract]=@abstract,[img]=@img,[preprice]=@preprice,[nowprice]=@nowprice,[isrec]=@isrec,[isindex]=@isindex,[postdatetime]=@postdatetime,[attachments]=@attachments,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The affected-row count is discarded, so updating an id that does not exist passes
            // silently.
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 更新产品点击
        /// </summary>
        /// <param name="id">产品ID</param>
        /// <param name="viewcount">点击次数</param>
        public int UpdateProductViewCount(int id, int viewcount)
        {
            // Passes the product id and view count to a stored procedure. How the count is applied
            // is decided inside the procedure.
            DbParameter[] parms = {
                                        DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id),
									    DbHelper.MakeInParam("@viewcount",(DbType)SqlDbType.Int,4,viewcount)
                                   };
            // Like the comment list procedure, the name is the table prefix followed by a fixed
            // suffix.
            string sql = BaseConfigs.GetTablePrefix + "updateproductviewcount";
            // Returns whatever affected-row count the procedure reports.
            return DbHelper.ExecuteNonQuery(CommandType.StoredProcedure, sql, parms);
        }
        /// <summary>
        /// 更新产品订购
        /// </summary>
        /// <param name="id">产品ID</param>
        /// <param name="values">增减量</param>
        public int UpdateProductOrders(int id, int values)
        {
            // The values argument is a delta, and a negative delta subtracts.
            DbParameter[] parms = {
                                        DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id),
									    DbHelper.MakeInParam("@values",(DbType)SqlDbType.Int,4,values)
                                   };
            // Adds the delta in SQL, so concurrent calls do not overwrite each other. For example,
            // orders 10 with values -3 becomes 7.
            string sql = string.Format("UPDATE [{0}products] SET [orders]=[orders]+@values WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Returns 1 when the product exists and 0 when it does not.
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 更新产品缩略图
        /// </summary>
        /// <param name="img">缩略图路径</param>
        /// <param name="pid">产品ID</param>
        public void UpdateProductImg(string img, int pid)
        {
            // Img is bound at 200 characters, the same size used by PostProduct and UpdateProduct.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,200,img),
									  DbHelper.MakeInParam("@pid",(DbType)SqlDbType.Int,4,pid)
                                  };
            // Changes only the thumbnail path of one product.
            string sql = string.Format("UPDATE [{0}products] SET [img]=@img WHERE [id]=@pid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 转移批量产品至某分类
        /// </summary>
        /// <param name="idlist">产品编号</param>
        /// <param name="sortid">转入栏目编号</param>
        public int UpdateProduct(string idlist, int sortid)
        {
            // The overload taking an id list moves products to another column.
            DbParameter parms = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            // Each moved product also has its typeid reset to 0.
            string sql = string.Format("UPDATE [{0}products] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            // Returns how many of the listed products were moved.
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 批量设置产品状态
        /// </summary>
        /// <param name="idlist">产品编号</param>
        /// <param name="state">状态码</param>
        public int UpdateProductStatus(string idlist, int state)
        {
            // The state is bound as Int here, while the insert and edit methods bind it as
            // SmallInt.
            DbParameter parms = DbHelper.MakeInParam("@state", (DbType)SqlDbType.Int, 4, state);
            // Any state value is written as given. Rows set to 0 or below then drop out of
            // GetProductRecordCount, which counts only state > 0.
            string sql = string.Format("UPDATE [{0}products] SET [state]=@state WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            // Returns the count of products whose state was set.
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 删除产品信息
        /// </summary>
        /// <param name="idlist">产品编号</param>
        public void DeleteProducts(string idlist)
        {
            // Deletes product rows only. Nothing here touches files named in img or attachments.
            string sql = string.Format("DELETE FROM [{0}products] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            // The affected-row count is ignored.
            DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }
        /// <summary>
        /// 获得产品信息
        /// </summary>
        /// <param name="id">产品ID</param>
        /// <returns></returns>
        public IDataReader GetProductInfo(int id)
        {
            // Reads the whole product row for one id.
            DbParameter parms = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("SELECT TOP 1 * FROM [{0}products] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The caller must close the returned reader. A missing id yields a reader with no
            // rows.
            return DbHelper.ExecuteReader(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 获得产品所属栏目ID
        /// </summary>
        /// <param name="id">产品ID</param>
        /// <returns></returns>
        public int GetProductSortid(int id)
        {
            DbParameter parms = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            // Reads the product's column id, which DeleteInstr and GetInstrInfo-style lookups key
            // on.
            string sql = string.Format("SELECT TOP 1 [sortid] FROM [{0}products] WHERE  [id]=@id", BaseConfigs.GetTablePrefix);
            // A missing product makes Rows[0] throw before Utils.StrToInt runs.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows[0][0].ToString(), 0);

        }
        /// <summary>
        /// 获得产品名称
        /// </summary>
        /// <param name="pid">产品ID</param>
        /// <returns></returns>
        public string GetProductName(int pid)
        {
            DbParameter parms = DbHelper.MakeInParam("@pid", (DbType)SqlDbType.Int, 4, pid);
            // Only the product name is read.
            string sql = string.Format("SELECT TOP 1 [productname] FROM [{0}products] WHERE [id]=@pid", BaseConfigs.GetTablePrefix);
            // Throws for an unknown pid, and returns "" for a NULL name.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 获得产品附件
        /// </summary>
        /// <param name="pid">产品ID</param>
        /// <returns></returns>
        public string GetProductAttachments(int pid)
        {
            DbParameter parms = DbHelper.MakeInParam("@pid", (DbType)SqlDbType.Int, 4, pid);
            // Only the attachments column of the product is read.
            string sql = string.Format("SELECT TOP 1 [attachments] FROM [{0}products] WHERE [id]=@pid", BaseConfigs.GetTablePrefix);
            // Returns the raw stored attachments text and leaves any parsing to the caller.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 获得产品的记录数量
        /// </summary>
        /// <param name="condition">产品条件</param>
        /// <returns></returns>
        public int GetProductRecordCount(string condition)
        {
            // Only an empty string is replaced here. A null condition skips this branch and
            // formats as nothing, leaving "AND " with no predicate.
            if (condition == "")
            {
                // The default predicate [id]>0 keeps the WHERE clause well formed, so an empty
                // condition counts all products with state > 0.
                condition = string.Format("[{0}products].[id]>0", BaseConfigs.GetTablePrefix);
            }
            // The condition is raw SQL appended after AND, and a caller can refer to the products
            // table through the same prefix.
            string sql = string.Format("SELECT COUNT([id]) FROM [{0}products] WHERE [{0}products].[state]>0 AND {1}", BaseConfigs.GetTablePrefix, condition);
            // COUNT returns a single row, so the conversion sees "0" when nothing matches.
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0][0].ToString());
        }
        #endregion
    }
}
