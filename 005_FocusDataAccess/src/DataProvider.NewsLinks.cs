/*
 * Reads and writes the news, news comment and link tables of an Access database through DbHelper,
 * with every table name built from the BaseConfigs.GetTablePrefix value. Single-row writes and
 * lookups pass their values as OleDb parameters. Bulk methods put a caller's id list into an IN
 * clause only after SafeIdList has checked it. Listing methods put a caller-built condition or
 * formatted integers straight into the SQL text. Scalar lookups load a DataSet and take its first
 * cell, IDataReader results go back to the caller to read and close, and NewsBindStr and
 * GetSortLinks return SQL text for the caller to run.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using Focus.Entity;

namespace Focus.Data.Access
{
    public partial class DataProvider : IDataProvider
    {
        #region 新闻管理

        #region 新闻操作类方法

        /// <summary>
        /// 发布内容
        /// </summary>
        /// <param name="_newsinfo"></param>
        /// <returns></returns>
        public int PostNews(NewsInfo _newsinfo)
        {
            // The OLE DB provider used with Access binds parameters by position rather than by
            // name, so this array must list values in the same order as the placeholders in the
            // INSERT below. Inserting, removing or reordering an entry without changing the VALUES
            // list would put values into the wrong columns. Views and comments are not set here
            // and take whatever defaults the table defines.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@uid", (DbType)OleDbType.Integer, 4, _newsinfo.Uid),
				DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, _newsinfo.Sortid),
				DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer, 4, _newsinfo.Typeid),
				DbHelper.MakeInParam("@title", (DbType)OleDbType.VarChar, 60, _newsinfo.Title),
				DbHelper.MakeInParam("@color", (DbType)OleDbType.VarChar, 7, _newsinfo.Color),
				DbHelper.MakeInParam("@keywords", (DbType)OleDbType.VarChar, 50, _newsinfo.Keywords),
				DbHelper.MakeInParam("@otherurl", (DbType)OleDbType.VarChar, 255, _newsinfo.Otherurl),
				DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, _newsinfo.Content),
				DbHelper.MakeInParam("@introdution", (DbType)OleDbType.VarChar, 200, _newsinfo.Introdution),
				DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar, 50, _newsinfo.Img),
				DbHelper.MakeInParam("@res", (DbType)OleDbType.VarChar, 50, _newsinfo.Res),
				DbHelper.MakeInParam("@author", (DbType)OleDbType.VarChar, 50, _newsinfo.Author),
				DbHelper.MakeInParam("@postdatetime", (DbType)OleDbType.DBTimeStamp, 8, _newsinfo.Postdatetime),
				DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar, 255, _newsinfo.Attachments),
				DbHelper.MakeInParam("@editor", (DbType)OleDbType.VarChar, 50, _newsinfo.Editor),
				DbHelper.MakeInParam("@auditer", (DbType)OleDbType.VarChar, 20, _newsinfo.Auditer),
				DbHelper.MakeInParam("@auditdatetime", (DbType)OleDbType.DBTimeStamp, 8, _newsinfo.Auditdatetime),
				DbHelper.MakeInParam("@state", (DbType)OleDbType.Integer, 4, _newsinfo.State),
				DbHelper.MakeInParam("@isrec", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsRec),
				DbHelper.MakeInParam("@istop", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsTop),
				DbHelper.MakeInParam("@isfocus", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsFocus),
				DbHelper.MakeInParam("@isnews", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsNews),
				DbHelper.MakeInParam("@isimgnews", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsImgnews),
				DbHelper.MakeInParam("@isindex", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsIndex),
                DbHelper.MakeInParam("@allowcomment", (DbType)OleDbType.SmallInt, 2, _newsinfo.AllowComment)
									  };
            // With a table prefix p the statement targets [pnews]. The column list and the VALUES
            // list are kept in the same order as the parameter array above.
            string sqlStr = string.Format("INSERT INTO [{0}news] ([uid],[sortid],[typeid],[title],[color],[keywords],[otherurl],[content],[introdution],[img],[res],[author],[postdatetime],[attachments],[editor],[auditer],[auditdatetime],[state],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex],[allowcomment]) VALUES (@uid,@sortid,@typeid,@title,@color,@keywords,@otherurl,@content,@introdution,@img,@res,@author,@postdatetime,@attachments,@editor,@auditer,@auditdatetime,@state,@isrec,@istop,@isfocus,@isnews,@isimgnews,@isindex,@allowcomment)", BaseConfigs.GetTablePrefix);
            int newsid = -1;
            // The new id comes back through the out argument of this DbHelper overload. C#
            // requires the callee to assign it, so the value returned is whatever DbHelper writes,
            // not the -1 set above.
            DbHelper.ExecuteNonQuery(out newsid, CommandType.Text, sqlStr, parms);

            return newsid;
        }

        /// <summary>
        /// 更新内容
        /// </summary>
        /// <param name="_newsinfo"></param>
        public void UpdateNews(NewsInfo _newsinfo)
        {
            // Positional binding applies here too. @id comes last because the WHERE clause is the
            // last placeholder in the UPDATE text, and moving it would match the id against the
            // wrong value. Uid and sortid are not part of this update, so a news item keeps its
            // owner and its sort.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer, 4, _newsinfo.Typeid),
				DbHelper.MakeInParam("@title", (DbType)OleDbType.VarChar, 60, _newsinfo.Title),
				DbHelper.MakeInParam("@color", (DbType)OleDbType.VarChar, 7, _newsinfo.Color),
				DbHelper.MakeInParam("@keywords", (DbType)OleDbType.VarChar, 50, _newsinfo.Keywords),
				DbHelper.MakeInParam("@otherurl", (DbType)OleDbType.VarChar, 255, _newsinfo.Otherurl),
				DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, _newsinfo.Content),
				DbHelper.MakeInParam("@introdution", (DbType)OleDbType.VarChar, 200, _newsinfo.Introdution),
				DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar, 50, _newsinfo.Img),
				DbHelper.MakeInParam("@res", (DbType)OleDbType.VarChar, 50, _newsinfo.Res),
				DbHelper.MakeInParam("@author", (DbType)OleDbType.VarChar, 50, _newsinfo.Author),
				DbHelper.MakeInParam("@postdatetime", (DbType)OleDbType.Date, 8, _newsinfo.Postdatetime),
				DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar, 255, _newsinfo.Attachments),
				DbHelper.MakeInParam("@editor", (DbType)OleDbType.VarChar, 50, _newsinfo.Editor),
				DbHelper.MakeInParam("@auditer", (DbType)OleDbType.VarChar, 20, _newsinfo.Auditer),
				DbHelper.MakeInParam("@auditdatetime", (DbType)OleDbType.DBTimeStamp, 8, _newsinfo.Auditdatetime),
				DbHelper.MakeInParam("@state", (DbType)OleDbType.SmallInt, 2, _newsinfo.State),
				DbHelper.MakeInParam("@isrec", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsRec),
				DbHelper.MakeInParam("@istop", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsTop),
				DbHelper.MakeInParam("@isfocus", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsFocus),
				DbHelper.MakeInParam("@isnews", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsNews),
				DbHelper.MakeInParam("@isimgnews", (DbType)OleDbType.SmallInt, 2, _newsinfo.IsImgnews),
				DbHelper.MakeInParam("@isindex", (DbType)OleDbType.SmallInt, 2,_newsinfo.IsIndex),
                DbHelper.MakeInParam("@allowcomment", (DbType)OleDbType.SmallInt, 2, _newsinfo.AllowComment),
                DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4,_newsinfo.Id)
									  };
            // Overwrites every editable column of the row whose id matches, including
            // views-unrelated flags and audit fields. Any property left unset on the NewsInfo
            // object is therefore written over the stored value.
            string sqlStr = string.Format("UPDATE [{0}news] SET [typeid]=@typeid,[title]=@title,[color]=@color,[keywords]=@keywords,[otherurl]=@otherurl,[content]=@content,[introdution]=@introdution,[img]=@img,[res]=@res,[author]=@author,[postdatetime]=@postdatetime,[attachments]=@attachments,[editor]=@editor,[auditer]=@auditer,[auditdatetime]=@auditdatetime,[state]=@state,[isrec]=@isrec,[istop]=@istop,[isfocus]=@isfocus,[isnews]=@isnews,[isimgnews]=@isimgnews,[isindex]=@isindex,[allowcomment]=@allowcomment WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }
        /// <summary>
        /// 批量更新分类
        /// </summary>
        /// <param name="idlist"></param>
        /// <param name="sortid"></param>
        /// <returns></returns>
        public int UpdateNews(string idlist, int sortid)
        {
            // Moves a batch of news items into another sort in one statement.
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
            // Besides the new sortid, the type is reset to 0 on each moved row. An id list that
            // fails SafeIdList becomes "0", and the statement then touches only a row with id 0 if
            // one exists.
            string sqlStr = string.Format("UPDATE [{0}news] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parm);
        }

        /// <summary>
        /// 更新内容浏览数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="viewcount"></param>
        /// <returns></returns>
        public int UpdateNewsViewCount(int id, int viewcount)
        {
            // Order matches the SQL: @viewcount appears before @id.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@viewcount", (DbType)OleDbType.Integer, 4, viewcount),
				DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id)
								 };
            // Adds to the stored count instead of replacing it, inside a single UPDATE. For
            // example, views 100 with viewcount 5 becomes 105, and a negative viewcount lowers the
            // count.
            string sqlStr = string.Format("UPDATE [{0}news]  SET [views]=[views]+@viewcount WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 更新内容评论数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="commentcount"></param>
        /// <returns></returns>
        public int UpdateNewsCommentCount(int id, int commentcount)
        {
            // Same positional order as the SQL: the delta first, then the id.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@commentcount", (DbType)OleDbType.Integer, 4, commentcount),
				DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id)
								 };
            // Works as a relative change like the view counter. Comments 8 with commentcount -1
            // becomes 7, which lets one method both add and remove comments.
            string sqlStr = string.Format("UPDATE [{0}news] SET [comments]=[comments]+@commentcount WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 更新内容图片
        /// </summary>
        /// <param name="img"></param>
        /// <param name="newid"></param>
        public void UpdateNewsImg(string img, int newid)
        {
            // @img precedes @newid, matching the order in the SET and WHERE clauses.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar, 50, img),
				DbHelper.MakeInParam("@newid", (DbType)OleDbType.Integer, 4, newid)
								 };
            // Only the img column of the single matching row changes.
            string sqlStr = string.Format("UPDATE [{0}news] SET [img]=@img WHERE [id]=@newid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }
        #endregion

        #region 信息审核推荐操作方法
        /// <summary>
        /// 更新内容状态
        /// </summary>
        /// <param name="idlist"></param>
        /// <param name="status"></param>
        /// <param name="auditer"></param>
        /// <param name="auditdatetime"></param>
        /// <returns></returns>
        public int UpdateNewsStatus(string idlist, int status, string auditer, string auditdatetime)
        {
            // The three values are bound in the order status, auditer, auditdatetime, which is
            // also the order of the SET clause. The id list is not a parameter; it is inserted as
            // text below.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@status", (DbType)OleDbType.SmallInt, 2, status),
				DbHelper.MakeInParam("@auditer", (DbType)OleDbType.VarChar, 20, auditer),
				DbHelper.MakeInParam("@auditdatetime", (DbType)OleDbType.DBTimeStamp, 8, auditdatetime)
								 };
            // Sets the same state and audit stamp on every listed row. The auditdatetime string is
            // sent as a DBTimeStamp parameter, so the conversion to a date happens when the
            // command runs.
            string sqlStr = string.Format("UPDATE [{0}news] SET [state]=@status,[auditer]=@auditer,[auditdatetime]=@auditdatetime  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);

        }

        /// <summary>
        /// 删除内容
        /// </summary>
        /// <param name="idlist"></param>
        public void DeleteNews(string idlist)
        {
            // Removes the news rows first.
            string sqlStr = string.Format("DELETE FROM [{0}news] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr);
            // Then deletes comments whose newsid is in the same filtered list. The two statements
            // run separately, so if the second one fails the news rows are already gone while
            // their comments remain.
            sqlStr = string.Format("DELETE  FROM [{0}newscomments] WHERE  [newsid] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr);
        }
        #endregion

        #region 新闻其他操作

        /// <summary>
        /// 获得新闻内容信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IDataReader GetNewsInfo(int id)
        {
            // Passing TOP 1 with an id match yields at most one row.
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlStr = string.Format("SELECT TOP 1 * FROM [{0}news]  WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The reader is handed to the caller, who must read and close it.
            return DbHelper.ExecuteReader(CommandType.Text, sqlStr, parm);

        }

        /// <summary>
        /// 获得内容标题
        /// </summary>
        /// <param name="newsid"></param>
        /// <returns></returns>
        public string GetNewsTitle(int newsid)
        {
            DbParameter parm = DbHelper.MakeInParam("@newsid", (DbType)OleDbType.Integer, 4, newsid);
            string sqlStr = string.Format("SELECT TOP 1 [title] FROM [{0}news] WHERE [id]=@newsid", BaseConfigs.GetTablePrefix);
            // Rows[0] throws an IndexOutOfRangeException when no news has this id. A NULL title
            // comes back as an empty string because DBNull.ToString returns "".
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parm).Tables[0].Rows[0][0].ToString();

        }

        /// <summary>
        /// 获得内容附件
        /// </summary>
        /// <param name="newsid"></param>
        /// <returns></returns>
        public string GetNewsAttachments(int newsid)
        {
            DbParameter parm = DbHelper.MakeInParam("@newsid", (DbType)OleDbType.Integer, 4, newsid);
            string sqlStr = string.Format("SELECT TOP 1 [attachments] FROM [{0}news] WHERE [id]=@newsid", BaseConfigs.GetTablePrefix);
            // Behaves like GetNewsTitle: a missing row throws, and a NULL attachments value
            // becomes "".
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parm).Tables[0].Rows[0][0].ToString();

        }
        #endregion

        #region 列表获得
        /// <summary>
        /// 获得新闻记录数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetNewsRecordCount(string condition)
        {
            // Only an empty string is replaced. The condition must be a SQL boolean expression,
            // because it is placed as text between WHERE and AND.
            if (condition == "")
            {
                // An id>0 test stands in as a filter that keeps the "WHERE {condition} AND ..."
                // shape valid when the caller gave none.
                condition = string.Format("[{0}news].[id]>0", BaseConfigs.GetTablePrefix);
            }
            // Only published rows (state=1) are counted, matching the rows GetNewsList can return.
            // This keeps page counts consistent with the pages.
            string sqlStr = string.Format("SELECT COUNT([id]) FROM [{0}news] WHERE {1} AND [{0}news].state=1", BaseConfigs.GetTablePrefix, condition);
            // COUNT returns one row even when nothing matches, so Rows[0] is present here and an
            // empty result gives 0.
            return Convert.ToInt32((DbHelper.ExecuteDataset(CommandType.Text, sqlStr)).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        ///  获得新闻列表
        /// </summary>
        /// <param name="pagesize"> 页面大小</param>
        /// <param name="currentpage"> 当前页码</param>
        /// <param name="condition">条件过滤</param>
        public IDataReader GetNewsList(int pagesize, int currentpage, string condition)
        {

            // Number of rows to skip. For example, pagesize 20 and currentpage 3 give 40.
            int startIndex = (currentpage - 1) * pagesize;
            string sqlStr;
            // Same empty-condition substitution as GetNewsRecordCount.
            if (condition == "")
            {
                condition = string.Format("[{0}news].[id]>0", BaseConfigs.GetTablePrefix);
            }

            // The first page needs no skipping, so a plain TOP over the newest published rows is
            // enough.
            if (currentpage == 1)
            {
                sqlStr = string.Format("SELECT TOP {1} [id],[sortid],[typeid],[title],[color],[keywords],[otherurl],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex] FROM [{0}news] WHERE [state]=1 AND {2} ORDER BY [postdatetime] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString(), condition);
            }
            else
            {
                // Paging without OFFSET. The inner query takes the newest startIndex post dates,
                // and their minimum marks the end of the earlier pages. The outer query then takes
                // the next pagesize rows strictly older than that date. In the example of 20 per
                // page on page 3, the boundary is the 40th newest date. Because the comparison is
                // strict, rows that share that exact postdatetime with the 40th row are left off
                // this page too.
                sqlStr = string.Format("SELECT TOP {1} [id],[sortid],[typeid],[title],[color],[keywords],[otherurl],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex] FROM [{0}news] WHERE [postdatetime] < (SELECT min([postdatetime]) FROM (SELECT TOP {2} [postdatetime] FROM [{0}news] WHERE [state]=1 AND {3}  ORDER BY [postdatetime] DESC) AS tblTmp ) AND [state]=1 AND {3} ORDER BY [postdatetime] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString(), startIndex.ToString(), condition);
            }
            // Returned as an open reader for the caller to consume and close.
            return DbHelper.ExecuteReader(CommandType.Text, sqlStr);
        }


        /// <summary>
        /// 获得内容热点列表
        /// </summary>
        /// <param name="days">最近天数</param>
        /// <param name="pagesize">获得数量</param>
        /// <returns></returns>
        public IDataReader GetHotNewsList(int days, int pagesize)
        {
            // Only the day window is a parameter. The TOP count is formatted into the text, since
            // TOP does not accept a parameter here.
            DbParameter parm = DbHelper.MakeInParam("@days", (DbType)OleDbType.Integer, 4, days);
            // DATEDIFF with "d" counts calendar-day boundaries between the post date and NOW().
            // With days 7, posts dated up to seven days back qualify, and the most viewed of them
            // come first.
            string sqlStr = string.Format("SELECT TOP {1} [id],[sortid],[typeid],[title],[color],[keywords],[otherurl],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex] FROM [{0}news]  WHERE [state]=1 AND DATEDIFF(\"d\",[postdatetime],NOW())<=@days  ORDER BY [views] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString());
            return DbHelper.ExecuteReader(CommandType.Text, sqlStr, parm);
        }

        /// <summary>
        /// Builds, but does not run, the listing query for one sort, covering every state. The
        /// caller executes the returned text.
        /// </summary>
        public string NewsBindStr(int sortid)
        {
            // Access requires the parentheses around the first join when a query chains two joins.
            // LEFT JOIN keeps news whose type or user row is missing; typename, username and
            // realname are then NULL. Unaudited states sort first by ascending state, then the
            // newest posts, with id as a tiebreaker.
            string sqlStr = string.Format("SELECT [{0}news].[id],[{0}news].[sortid],[{0}news].[typeid],[{0}news].[title],[{0}news].[color],[{0}news].[keywords],[{0}news].[otherurl],[{0}news].[introdution],[{0}news].[img],[{0}news].[res],[{0}news].[author],[{0}news].[postdatetime],[{0}news].[views],[{0}news].[comments],[{0}news].[isrec],[{0}news].[istop],[{0}news].[isfocus],[{0}news].[isnews],[{0}news].[isimgnews],[{0}news].[isindex],[{0}news].[auditer],[{0}news].[auditdatetime],[{0}news].[state],[{0}infotype].[typename],[{0}users].[username],[{0}users].[realname] FROM ([{0}news] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}news].[typeid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}news].[uid] WHERE [{0}news].[sortid]={1} ORDER BY [{0}news].[state] ASC,[{0}news].[postdatetime] DESC,[{0}news].[id] DESC", BaseConfigs.GetTablePrefix, sortid.ToString());
            return sqlStr;
        }

        /// <summary>
        /// Same query as the single-argument overload, narrowed to one user's posts.
        /// </summary>
        public string NewsBindStr(int sortid, int uid)
        {
            // Both integers are formatted into the text, so only numbers can reach these two
            // spots.
            string sqlStr = string.Format("SELECT [{0}news].[id],[{0}news].[sortid],[{0}news].[typeid],[{0}news].[title],[{0}news].[color],[{0}news].[keywords],[{0}news].[otherurl],[{0}news].[introdution],[{0}news].[img],[{0}news].[res],[{0}news].[author],[{0}news].[postdatetime],[{0}news].[views],[{0}news].[comments],[{0}news].[isrec],[{0}news].[istop],[{0}news].[isfocus],[{0}news].[isnews],[{0}news].[isimgnews],[{0}news].[isindex],[{0}news].[auditer],[{0}news].[auditdatetime],[{0}news].[state],[{0}infotype].[typename],[{0}users].[username],[{0}users].[realname] FROM ([{0}news] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}news].[typeid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}news].[uid] WHERE [{0}news].[sortid]={1} AND [{0}news].[uid]={2} ORDER BY [{0}news].[state] ASC,[{0}news].[postdatetime] DESC,[{0}news].[id] DESC", BaseConfigs.GetTablePrefix, sortid.ToString(), uid.ToString());
            return sqlStr;
        }
        #endregion
        #endregion

        #region 网站导航管理

        #region 网站导航操作

        /// <summary> 
        /// 添加link记录
        /// </summary>
        /// <param name="_linksinfo"></param>
        /// <returns>返回对应的linkid</returns>
        public int AddLink(LinksInfo _linksinfo)
        {
            // Bound by position, so this order must follow the column order in the INSERT below.
            DbParameter[] parms ={
								DbHelper.MakeInParam("@uid", (DbType)OleDbType.Integer, 4, _linksinfo.Uid),
								DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, _linksinfo.Sortid),
								DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer, 4, _linksinfo.Typeid),
								DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer, 4, _linksinfo.Displayorder),
								DbHelper.MakeInParam("@name", (DbType)OleDbType.VarChar, 100, _linksinfo.Name),
								DbHelper.MakeInParam("@url", (DbType)OleDbType.VarChar, 255, _linksinfo.Url),
								DbHelper.MakeInParam("@note", (DbType)OleDbType.VarChar, 200, _linksinfo.Note),
								DbHelper.MakeInParam("@logo", (DbType)OleDbType.VarChar, 100, _linksinfo.Logo),
								DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar, 50, _linksinfo.Attachments),
								DbHelper.MakeInParam("@state", (DbType)OleDbType.SmallInt, 2, _linksinfo.State)
								  };
            // The links table uses the same prefix as the news tables.
            string sqlStr = string.Format("INSERT INTO [{0}links] ([uid],[sortid],[typeid],[displayorder],[name],[url],[note],[logo],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@displayorder,@name,@url,@note,@logo,@attachments,@state)", BaseConfigs.GetTablePrefix);
            int linkid = -1;
            // Like PostNews, the returned id is whatever DbHelper assigns to the out argument.
            DbHelper.ExecuteNonQuery(out linkid, CommandType.Text, sqlStr, parms);

            // The id produced by the insert goes back to the caller.
            return linkid;
        }

        /// <summary>
        /// 更新导航页情况
        /// </summary>
        /// <param name="_linksinfo"></param>
        public void UpdateLinksInfo(LinksInfo _linksinfo)
        {
            // @id is last to match the WHERE clause under positional binding. Uid and sortid are
            // left as stored.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer, 4, _linksinfo.Typeid),
				DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer, 4, _linksinfo.Displayorder),
				DbHelper.MakeInParam("@name", (DbType)OleDbType.VarChar, 100, _linksinfo.Name),
				DbHelper.MakeInParam("@url", (DbType)OleDbType.VarChar, 255, _linksinfo.Url),
				DbHelper.MakeInParam("@note", (DbType)OleDbType.VarChar, 200, _linksinfo.Note),
				DbHelper.MakeInParam("@logo", (DbType)OleDbType.VarChar, 100,_linksinfo.Logo),
				DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar, 50,_linksinfo.Attachments),
                DbHelper.MakeInParam("@state", (DbType)OleDbType.SmallInt, 2,_linksinfo.State),
				DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, _linksinfo.Id)
								 };
            // Replaces all editable columns of the link, including state, in one statement.
            string sqlStr = string.Format("UPDATE [{0}links] SET [typeid]=@typeid,[displayorder]=@displayorder,[name]=@name,[url]=@url,[note]=@note,[logo]=@logo,[attachments]=@attachments,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 更新导航信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="displayorder"></param>
        /// <param name="name"></param>
        /// <param name="url"></param>
        /// <param name="note"></param>
        /// <param name="logo"></param>
        /// <returns></returns>
        public int UpdateLink(int id, int displayorder, string name, string url, string note, string logo)
        {
            // A narrower update than UpdateLinksInfo. Type, attachments and state are untouched,
            // and the parameter order follows the SET list and then the WHERE clause.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer, 4, displayorder),
				DbHelper.MakeInParam("@name", (DbType)OleDbType.VarChar, 100, name),
				DbHelper.MakeInParam("@url", (DbType)OleDbType.VarChar, 255, url),
				DbHelper.MakeInParam("@note", (DbType)OleDbType.VarChar, 200, note),
				DbHelper.MakeInParam("@logo", (DbType)OleDbType.VarChar, 100,logo),
				DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id)
								 };
            // Returns what DbHelper.ExecuteNonQuery returns for the update.
            string sqlStr = string.Format("UPDATE [{0}links] SET [displayorder]=@displayorder,[name]=@name,[url]=@url,[note]=@note,[logo]=@logo WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 批量更新分类
        /// </summary>
        /// <param name="idlist"></param>
        /// <param name="sortid"></param>
        /// <returns></returns>
        public int UpdateLink(string idlist, int sortid)
        {
            // Counterpart of the bulk news move, for links.
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
            // As with news, moved links have their typeid reset to 0. A rejected id list becomes
            // "0".
            string sqlStr = string.Format("UPDATE [{0}links] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parm);
        }

        /// <summary>
        ///  设置是否可用
        /// </summary>
        /// <param name="idlist"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public int UpdateLinksAvailable(string idlist, int state)
        {
            // Enables or disables many links at once through the state column. GetLinksList only
            // shows rows where state is 1.
            DbParameter parm = DbHelper.MakeInParam("@state", (DbType)OleDbType.Integer, 4, state);
            string sqlStr = string.Format("UPDATE [{0}links] SET [state]=@state  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parm);
        }

        /// <summary>
        /// 删除导航
        /// </summary>
        /// <param name="linkidlist"></param>
        public int DeleteLink(string linkidlist)
        {
            // Deletes only link rows; no related table is cleared here.
            string sqlStr = string.Format("DELETE FROM [{0}links] WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(linkidlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr);
        }
        #endregion

        #region 链接其他操作

        /// <summary>
        /// 获得导航信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IDataReader GetLinksInfo(int id)
        {
            // Returns at most one row through an open reader, which the caller closes.
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlStr = string.Format("SELECT TOP 1 * FROM [{0}links] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, sqlStr, parm);
        }

        /// <summary>
        /// 获得当前最大排序号
        /// </summary>
        /// <param name="sortid"></param>
        /// <returns></returns>
        public int GetLinkMaxDisplayOrder(int sortid)
        {
            // The next display order is scoped to a single sort.
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
            string sqlStr = string.Format("SELECT MAX([displayorder]) FROM [{0}links]  WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);
            // The maximum plus one puts a new link after the existing ones. For example, orders 1,
            // 4 and 9 give 10. When the sort has no links, MAX returns NULL, so Utils.StrToInt
            // receives DBNull with 0 as its second argument.
            return Utils.StrToInt((DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parm)).Tables[0].Rows[0][0], 0) + 1;

        }

        /// <summary>
        /// 获得链接名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetLinkName(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlStr = string.Format("SELECT TOP 1 [name] FROM [{0}links] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // A missing id throws on Rows[0], and a NULL name becomes "".
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parm).Tables[0].Rows[0][0].ToString();



        }

        /// <summary>
        /// 获得所有连接列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetLinksList()
        {
            // Returns one list of enabled links, with logo links placed first. Links with an empty
            // logo get 10000 added to their displayorder, so text link 3 sorts as 10003, after
            // logo link 50. This ordering holds while logo orders stay below 10000. A row whose
            // logo is NULL fails both '' and <> '' and appears in neither half. UNION also drops
            // exact duplicate rows.
            string sqlStr = string.Format("SELECT [id],[uid],[sortid],[typeid],[name],[url],[note],[displayorder]+10000 AS [displayorder],[logo] FROM [{0}links] WHERE  [logo] = '' AND [state]=1 UNION SELECT [id],[uid],[sortid],[typeid],[name],[url],[note],[displayorder],[logo] FROM [{0}links] WHERE [logo] <> ''  AND [state]=1 ORDER BY [displayorder]", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr).Tables[0];
        }

        /// <summary>
        /// 取得特定模块的链接
        /// </summary>
        /// <param name="sortid"></param>
        /// <returns></returns>
        public string GetSortLinks(int sortid)
        {
            // Returns query text that lists every link of a sort with its type name, whatever its
            // state. The LEFT JOIN keeps links with typeid 0 or an unknown type.
            string sqlStr = string.Format("SELECT [{0}links].*,[{0}infotype].[typename] FROM [{0}links] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}links].[typeid] WHERE [{0}links].[sortid]={1} ORDER BY [{0}links].[displayorder] ASC,[{0}links].[typeid] ASC", BaseConfigs.GetTablePrefix, sortid.ToString());
            return sqlStr;
        }

        /// <summary>
        /// 获得附件列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetLinkAttachments(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlStr = string.Format("SELECT TOP 1 [attachments] FROM [{0}links] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // A missing id throws on Rows[0], and a NULL value becomes "".
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parm).Tables[0].Rows[0][0].ToString();

        }

        #endregion
        #endregion

        /// <summary>
        /// 过滤ID列表, 只允许逗号分隔的数字
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        private static string SafeIdList(string idlist)
        {
            // Accepts one or more integers, each optionally negative, separated by commas with
            // optional surrounding spaces. For example, "3, 7,12" passes unchanged. Null, "",
            // "1,,2" and any text with other characters fail.
            if (idlist != null && Regex.IsMatch(idlist, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$"))
            {
                return idlist;
            }
            // A rejected list becomes "0", so the IN clause still parses and only a row with id 0
            // could match.
            return "0";
        }

    }
}
