/*
 * Provides SQL Server data access for a downloads table and a group of visit-counter tables, as
 * one part of a partial DataProvider. Each method puts the configured table prefix in front of
 * every table name, binds values through DbHelper.MakeInParam and runs the statement through one
 * DbHelper Execute call, returning a scalar, an affected-row count, a reader or the first
 * DataTable. The download methods insert and edit records, change state or category across id
 * lists, look up single fields, and list rows by page, by popularity or by date; two of them
 * return SQL text for the caller to run. The counter methods keep one summary counter row plus
 * year, month, day and per-value tables: the Get counts show whether a row for a key exists, Add
 * inserts it, and Update increments one column of it. None of the Update methods creates a missing
 * row, so callers must run Add before the first Update for a key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Focus.Entity;
using Focus.Config;
using Focus.Common;
using Focus.DataBase;

namespace Focus.Data.SqlServer
{
    /// <summary>
    /// This is the SQL Server implementation of the IDataProvider
    /// </summary>
    public partial class DataProvider : IDataProvider
    {
        #region Downloads

        /// <summary>
        /// 添加下载
        /// </summary>
        /// <param name="_downloadinfo">DownLoadInfo实体类</param>
        public int PostDownLoad(DownLoadInfo _downloadinfo)
        {
            // Parameter names must match the @-placeholders in the INSERT below, and the sizes are
            // the declared parameter lengths, e.g. 100 for softname and 20 for poster. The row id
            // is not bound because the database produces it; the counts column is not bound
            // either, so a new record starts with whatever default the table gives it.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@uid",(DbType)SqlDbType.Int,4,_downloadinfo.Uid),
									  DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,_downloadinfo.Sortid),
									  DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_downloadinfo.Typeid),
									  DbHelper.MakeInParam("@softname",(DbType)SqlDbType.NVarChar,100,_downloadinfo.Softname),
									  DbHelper.MakeInParam("@poster",(DbType)SqlDbType.NVarChar,20,_downloadinfo.Poster),
									  DbHelper.MakeInParam("@share",(DbType)SqlDbType.NVarChar,100,_downloadinfo.Share),
									  DbHelper.MakeInParam("@system",(DbType)SqlDbType.NVarChar,100,_downloadinfo.System),
									  DbHelper.MakeInParam("@star",(DbType)SqlDbType.SmallInt,2,_downloadinfo.Star),
									  DbHelper.MakeInParam("@keyword",(DbType)SqlDbType.NVarChar,50,_downloadinfo.Keyword),
									  DbHelper.MakeInParam("@filesize",(DbType)SqlDbType.NVarChar,20,_downloadinfo.FileSize),
									  DbHelper.MakeInParam("@note",(DbType)SqlDbType.NText,0,_downloadinfo.Note),
									  DbHelper.MakeInParam("@download1",(DbType)SqlDbType.NVarChar,255,_downloadinfo.Download1),
									  DbHelper.MakeInParam("@download2",(DbType)SqlDbType.NVarChar,255,_downloadinfo.Download2),
									  DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,_downloadinfo.Postdatetime),
									  DbHelper.MakeInParam("@img",(DbType)SqlDbType.VarChar,50,_downloadinfo.Img),
                                      DbHelper.MakeInParam("@firstindex", (DbType)SqlDbType.SmallInt, 2, _downloadinfo.Firstindex),
                                      DbHelper.MakeInParam("@attachments", (DbType)SqlDbType.NVarChar, 255, _downloadinfo.Attachments),
                                      DbHelper.MakeInParam("@state", (DbType)SqlDbType.SmallInt, 2, _downloadinfo.State)
								  };
            // With a table prefix of "abc_", {0} turns the target into [abc_downloads].
            // SCOPE_IDENTITY() runs in the same batch as the INSERT, so it returns the identity
            // created by this insert in this scope, not one created by a trigger or by another
            // connection.
            string sql = String.Format("INSERT INTO [{0}downloads] ([uid],[sortid],[typeid],[softname],[poster],[share],[system],[star],[keyword],[filesize],[note],[download1],[download2],[postdatetime],[img],[firstindex],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@softname,@poster,@share,@system,@star,@keyword,@filesize,@note,@download1,@download2,@postdatetime,@img,@firstindex,@attachments,@state);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);
            // SCOPE_IDENTITY() yields a numeric value, not an int, so the scalar is turned into
            // text and parsed; -1 is the fallback handed to StrToInt, and callers get that value
            // instead of a new id.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql, parms).ToString(), -1);
        }

        /// <summary>
        /// 更新指定编号的下载
        /// </summary>
        /// <param name="_downloadinfo">DownLoadInfo实体类</param>
        public void UpdateDownLoad(DownLoadInfo _downloadinfo)
        {
            // uid and sortid are not in this set, so an edit keeps the record's owner and
            // category; category moves go through UpdateDownLoadSort. @id comes last and is used
            // only in the WHERE clause.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_downloadinfo.Typeid),
									  DbHelper.MakeInParam("@softname",(DbType)SqlDbType.NVarChar,100,_downloadinfo.Softname),
									  DbHelper.MakeInParam("@poster",(DbType)SqlDbType.NVarChar,20,_downloadinfo.Poster),
									  DbHelper.MakeInParam("@share",(DbType)SqlDbType.NVarChar,100,_downloadinfo.Share),
									  DbHelper.MakeInParam("@system",(DbType)SqlDbType.NVarChar,100,_downloadinfo.System),
									  DbHelper.MakeInParam("@star",(DbType)SqlDbType.SmallInt,2,_downloadinfo.Star),
									  DbHelper.MakeInParam("@keyword",(DbType)SqlDbType.NVarChar,50,_downloadinfo.Keyword),
									  DbHelper.MakeInParam("@filesize",(DbType)SqlDbType.NVarChar,20,_downloadinfo.FileSize),
									  DbHelper.MakeInParam("@note",(DbType)SqlDbType.NText,0,_downloadinfo.Note),
									  DbHelper.MakeInParam("@download1",(DbType)SqlDbType.NVarChar,255,_downloadinfo.Download1),
									  DbHelper.MakeInParam("@download2",(DbType)SqlDbType.NVarChar,255,_downloadinfo.Download2),
									  DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,_downloadinfo.Postdatetime),
									  DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,50,_downloadinfo.Img),
                                      DbHelper.MakeInParam("@firstindex",(DbType)SqlDbType.SmallInt,2,_downloadinfo.Firstindex),
                                      DbHelper.MakeInParam("@attachments", (DbType)SqlDbType.NVarChar, 255, _downloadinfo.Attachments),
                                      DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_downloadinfo.State),
									  DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_downloadinfo.Id)
								  };
            // Every editable column of the row matching @id is overwritten from the entity, so any
            // field left unset on it is written as well. The counts column is not in the SET list,
            // so the download tally survives an edit.
            string sql = String.Format("UPDATE [{0}downloads] SET [typeid]=@typeid,[softname]=@softname,[poster]=@poster,[share]=@share,[system]=@system,[star]=@star,[keyword]=@keyword,[fileSize]=@fileSize,[note]=@note,[download1]=@download1,[download2]=@download2,[postdatetime]=@postdatetime,[img]=@img,[firstindex]=@firstindex,[attachments]=@attachments,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The affected-row count is discarded, so a caller cannot tell whether any row had
            // this id.
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 更新指定字符串编号的下载类别
        /// </summary>
        /// <param name="idlist">下载编号字符串</param>
        /// <param name="sortid">类别编号</param>
        public int UpdateDownLoadSort(string idlist, int sortid)
        {
            // Only the category is bound as a parameter; the id list cannot be bound as one value,
            // so it goes into the statement as text.
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            // Moving records to another category also resets typeid to 0, which drops any type
            // chosen under the old category. The text returned by SafeIdList is placed inside IN
            // (...), so one call can change several rows.
            string sql = String.Format("UPDATE [{0}downloads] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }


        /// <summary>
        /// 更新指定字符串编号的下载状态
        /// </summary>
        /// <param name="idlist">下载编号字符串</param>
        /// <param name="state">下载状态</param>
        public int UpdateDownLoadStatus(string idlist, int state)
        {
            // State is bound as SmallInt with size 2, matching the size used for the state column
            // in the insert and update.
            DbParameter parm = DbHelper.MakeInParam("@state", (DbType)SqlDbType.SmallInt, 2, state);
            // Uses the same id-list pattern as UpdateDownLoadSort; the return value is the number
            // of rows whose state was set.
            string sql = String.Format("UPDATE [{0}downloads] SET [state]=@state  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 更新指定编号的下载统计数
        /// </summary>
        /// <param name="id">下载编号</param>
        /// <param name="scount">统计数</param>
        public int UpdateDownLoadCount(int id, int scount)
        {
            // Only the record id and the new figure are passed; how the procedure applies @counts
            // is defined in the database, not here.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id),
									  DbHelper.MakeInParam("@counts",(DbType)SqlDbType.Int,4,scount)
								  };
            // The procedure name carries the table prefix as well, so a prefix of "abc_" calls
            // abc_updatedowncount.
            string StoreProcName = BaseConfigs.GetTablePrefix + "updatedowncount";
            return DbHelper.ExecuteNonQuery(CommandType.StoredProcedure, StoreProcName, parms);
        }

        /// <summary>
        /// 更新内容图片（自动截图）
        /// </summary>
        /// <param name="img">图片路径</param>
        /// <param name="id">编号</param>
        public void UpdateDownLoadImg(string img, int id)
        {
            // The image path is limited to a declared size of 50, the same as the img column in
            // the full update.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,50,img),
									  DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id)
								  };
            // Touches only the img column of one record, leaving every other field and the counter
            // as they are.
            string sql = String.Format("UPDATE [{0}downloads] SET [img]=@img  WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 删除指定字符串编号的下载数据
        /// </summary>
        public int DeleteDownLoad(string idlist)
        {
            // Rows are removed in one statement for all ids in the list; the return value is how
            // many rows were deleted.
            string sql = String.Format("DELETE FROM [{0}downloads] WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 得到指定下载信息
        /// </summary>
        /// <param name="id">下载编号</param>
        /// <returns></returns>
        public IDataReader GetDownLoadInfo(int id)
        {
            // The id is bound as an Int parameter, so only the single matching row is read.
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            // TOP 1 caps the result at one row, and the state column is not checked, so hidden or
            // pending records are returned too.
            string sql = String.Format("SELECT TOP 1 * FROM [{0}downloads] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The open IDataReader goes to the caller, who has to read and dispose it.
            return DbHelper.ExecuteReader(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 得到指定下载信息
        /// </summary>
        /// <param name="id">下载编号</param>
        /// <returns></returns>
        public string GetDownLoadSoftName(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = String.Format("SELECT TOP 1 [softname] FROM [{0}downloads] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // An id with no row leaves the table empty, and Rows[0] then throws; a NULL softname
            // becomes an empty string through DBNull.ToString().
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 返回指定编号的相关链接地址
        /// </summary>
        /// <param name="did">链接编号</param>
        /// <returns></returns>
        public string GetDownLoadAttachments(int did)
        {
            // The parameter is named @did here, but it matches the record id column in the same
            // way as the other lookups.
            DbParameter parm = DbHelper.MakeInParam("@did", (DbType)SqlDbType.Int, 4, did);
            string sql = String.Format("SELECT TOP 1 [attachments] FROM [{0}downloads] WHERE [id]=@did", BaseConfigs.GetTablePrefix);
            // Same single-field pattern as GetDownLoadSoftName: a missing row throws at Rows[0],
            // and a NULL attachments value comes back as an empty string.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// 得到指定下载记录数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public int GetDownLoadRecordCount(string condition)
        {
            // An empty condition is replaced so that the "WHERE {1} AND ..." template below still
            // forms valid SQL.
            if (condition == "")
            {
                condition = "[" + BaseConfigs.GetTablePrefix + "downloads]" + ".[id]>0";
            }
            // The condition is raw SQL text placed in the WHERE clause, and only rows with state 1
            // are counted. With prefix "abc_" and an empty condition this reads: WHERE
            // [abc_downloads].[id]>0 AND [abc_downloads].[state]=1.
            string sql = String.Format("SELECT COUNT([id]) FROM [{0}downloads] WHERE {1} AND [{0}downloads].[state]=1", BaseConfigs.GetTablePrefix, condition);
            // COUNT always returns exactly one row, so Rows[0] exists even when nothing matches,
            // and the result is then 0.
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 得到下载数据分页Datatable格式
        /// </summary>
        /// <param name="pagesize">每页容量</param>
        /// <param name="currentpage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public DataTable GetDownLoadList(int pagesize, int currentpage, string condition)
        {
            // Uses the same empty-condition substitution as GetDownLoadRecordCount, so the
            // procedure never receives an empty filter.
            if (condition == "")
            {
                condition = "[" + BaseConfigs.GetTablePrefix + "downloads]" + ".[id]>0";
            }
            // Here the condition is bound as a VarChar parameter of declared size 1000 rather than
            // formatted into SQL; how the procedure pages and filters is defined in the database.
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,pagesize),
									  DbHelper.MakeInParam("@currentpage",(DbType)SqlDbType.Int,4,currentpage),
									  DbHelper.MakeInParam("@condition",(DbType)SqlDbType.VarChar,1000,condition)
								  };
            // The procedure name is the table prefix followed by getdownloadlist.
            string StoreProcName = BaseConfigs.GetTablePrefix + "getdownloadlist";
            // Only the first result set of the procedure is returned.
            return DbHelper.ExecuteDataset(CommandType.StoredProcedure, StoreProcName, parms).Tables[0];
        }

        /// <summary>
        /// 得到数据列表DataTable格式
        /// </summary>
        public DataTable GetDownLoadList()
        {
            // Returns every published record (state 1) in ascending id order with no paging, so
            // the size of the result grows with the table.
            string sql = String.Format("SELECT * FROM [{0}downloads] WHERE [state]=1 ORDER BY [id]", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0];
        }
        //后台专用

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <returns>串</returns>
        public String DownLoadBindStr(string sortid)
        {
            // The SQL is returned, not run. Because sortid goes through StrToInt and back to a
            // string, only an integer literal reaches the WHERE clause. The LEFT JOIN keeps
            // records with no matching infotype row, whose typename is then NULL. Rows of every
            // state are included, newest id first.
            string sql = String.Format("SELECT [{0}downloads].*,[{0}infotype].[typename] FROM [{0}downloads] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}downloads].[typeid] WHERE [{0}downloads].[sortid]={1} ORDER BY [{0}downloads].[id] DESC", BaseConfigs.GetTablePrefix, Utils.StrToInt(sortid, 0).ToString());
            return sql;
        }

        /// <summary>
        /// 获取指定栏目下载列表的查询语句
        /// </summary>
        /// <param name="sortid">栏目编号</param>
        /// <returns></returns>
        public string GetSortDownLoad(int sortid)
        {
            // Builds the same text as DownLoadBindStr but from an int, so no parsing step is
            // needed.
            string sql = String.Format("SELECT [{0}downloads].*,[{0}infotype].[typename] FROM [{0}downloads] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}downloads].[typeid] WHERE [{0}downloads].[sortid]={1} ORDER BY [{0}downloads].[id] DESC", BaseConfigs.GetTablePrefix, sortid.ToString());
            return sql;
        }

        /// <summary>
        ///  获得当前热门下载（在指定天数内）
        /// </summary>
        /// <returns>DataTable实体</returns>
        public DataTable GetHotDownloadList(int days)
        {
            // The day window is bound as a parameter and is compared with the DATEDIFF result in
            // the query.
            DbParameter parm = DbHelper.MakeInParam("@days", (DbType)SqlDbType.Int, 4, days);
            // DATEDIFF(day, ...) counts calendar-day boundaries on the server clock, not 24-hour
            // spans. With days=7 it admits differences 0 through 7, which is eight calendar days;
            // with days=0 only rows posted today qualify. The ten highest counts come first.
            string sql = String.Format("SELECT TOP 10 [id],[softname] FROM [{0}downloads]  WHERE [state]=1 AND DATEDIFF(day,[postdatetime],getdate())<=@days  ORDER BY [counts] DESC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0];
        }

        /// <summary>
        ///  获得当前最新下载（在指定天数内）
        /// </summary>
        /// <returns>DataTable实体</returns>
        public DataTable GetDaysDownloadList(int days)
        {
            // Same parameter and window as GetHotDownloadList.
            DbParameter parm = DbHelper.MakeInParam("@days", (DbType)SqlDbType.Int, 4, days);
            // Uses the same window as the hot list, but orders by post time, so it returns the ten
            // most recently posted published records.
            string sql = String.Format("SELECT TOP 10 [id],[softname] FROM [{0}downloads]  WHERE [state]=1 AND DATEDIFF(day,[postdatetime],getdate())<=@days  ORDER BY [postdatetime] DESC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0];
        }

        /// <summary>
        ///  获得首页输出下载地址（指定条数）
        /// </summary>
        /// <returns>DataTable实体</returns>
        public DataTable GetIndexDownLoadList(int pagesize)
        {
            // TOP cannot take this value as a bound parameter in this form, so pagesize is
            // formatted in as an integer literal. Only published rows with firstindex set to 1 are
            // listed, newest post first.
            string sql = String.Format("SELECT TOP {1} [id],[softname] FROM [{0}downloads]  WHERE [state]=1 AND [firstindex]=1  ORDER BY [postdatetime] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString());
            return DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0];
        }

        #endregion

        #region count

        /// <summary>
        /// 更新统计
        /// </summary>
        public void UpdateNewCounter(int today)
        {
            // The supplied value is written into the yesterday column by the statement below.
            DbParameter parm = DbHelper.MakeInParam("@today", (DbType)SqlDbType.Int, 4, today);
            // Adds one to the total, resets today to 1, adds one to daynum, and stamps oto with
            // Utils.GetDate() placed in quotes. There is no WHERE clause, so every row of the
            // counter table changes; GetCounterInfo reads only the first one.
            string sql = String.Format("UPDATE [{0}counter] SET [counter]=[counter]+1,[today]=1,[oto]='{1}',[daynum]=[daynum]+1,[yesterday]=@today", BaseConfigs.GetTablePrefix, Utils.GetDate());
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 更新统计
        /// </summary>
        public void UpdateCounter()
        {
            // Counts one more visit in both the running total and the day total, with no date
            // stamp and no change to the yesterday or peak columns.
            string sql = String.Format("UPDATE [{0}counter] SET [counter]=[counter]+1,[today]=[today]+1", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 更新统计
        /// </summary>
        /// <param name="today">起始时间</param>
        public void UpdateCounter(int today)
        {
            // The supplied value is stored in tops, next to the topdate stamp written below.
            DbParameter parm = DbHelper.MakeInParam("@today", (DbType)SqlDbType.Int, 4, today);
            // Does the same increment as UpdateCounter(), and also sets tops and topdate. Each
            // caller decides which of the three counter updates a visit needs.
            string sql = String.Format("UPDATE [{0}counter] SET [counter]=[counter]+1,[today]=[today]+1,[tops]=@today,[topdate]='{1}'", BaseConfigs.GetTablePrefix, Utils.GetDate());
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 获取当前统计实体
        /// </summary>
        /// <returns></returns>
        public IDataReader GetCounterInfo()
        {
            // TOP 1 without ORDER BY reads whichever counter row the server returns first; the
            // counter updates change all rows alike.
            string sql = String.Format("SELECT TOP 1 * FROM [{0}counter]", BaseConfigs.GetTablePrefix);
            // The caller owns the returned reader and must dispose it.
            return DbHelper.ExecuteReader(CommandType.Text, sql);
        }

        /// <summary>
        /// 读取年统计数
        /// </summary>
        /// <param name="countyear">年份</param>
        /// <returns></returns>
        public int GetCountYear(int countyear)
        {
            // The result is the number of rows for this year; 0 means AddCountYear has not been
            // run for it yet.
            DbParameter parm = DbHelper.MakeInParam("@countyear", (DbType)SqlDbType.SmallInt, 4, countyear);
            string sql = String.Format("SELECT COUNT(countyear) FROM [{0}countyear] where [countyear]=@countyear", BaseConfigs.GetTablePrefix);
            // StrToInt is given 0 as its fallback.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 通过月统计
        /// </summary>
        /// <param name="countmonth">月份</param>
        /// <returns></returns>
        public int GetCountMonth(int countmonth)
        {
            // Works like GetCountYear for the month table; the month key is an Int, so it can hold
            // a wider value than the year's SmallInt.
            DbParameter parm = DbHelper.MakeInParam("@countmonth", (DbType)SqlDbType.Int, 4, countmonth);
            string sql = String.Format("SELECT COUNT(countmonth) FROM [{0}countmonth] where [countmonth]=@countmonth", BaseConfigs.GetTablePrefix);
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 通过天统计
        /// </summary>
        /// <param name="countday">天</param>
        /// <returns></returns>
        public int GetCountDay(int countday)
        {
            // Works like GetCountYear for the day table.
            DbParameter parm = DbHelper.MakeInParam("@countday", (DbType)SqlDbType.Int, 4, countday);
            string sql = String.Format("SELECT COUNT(countday) FROM [{0}countday] where [countday]=@countday", BaseConfigs.GetTablePrefix);
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 通过客户统计
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <param name="values">值</param>
        /// <returns></returns>
        public int GetCountBOLS(string tablename, string values)
        {
            // The value is bound as NVarChar with a declared size of 30, the same size
            // AddCountBOLS and UpdateCountBOLS use.
            DbParameter parm = DbHelper.MakeInParam("@values", (DbType)SqlDbType.NVarChar, 30, values);
            // tablename serves as both the table suffix and the column name: with prefix "abc_"
            // and tablename "browser" the query is SELECT COUNT(browser) FROM [abc_browser] where
            // [browser]=@values. Each per-value table therefore needs a column named after itself.
            string sql = String.Format("SELECT COUNT({1}) FROM [{0}{1}] where [{1}]=@values", BaseConfigs.GetTablePrefix, tablename);
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 读取客户统计
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <returns></returns>
        public int GetCountBOLS(string tablename)
        {
            // COUNT on the named column skips NULLs, so this gives the number of rows that hold a
            // value, not the sum of their counts.
            string sql = String.Format("SELECT COUNT({1}) FROM [{0}{1}]", BaseConfigs.GetTablePrefix, tablename);
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 读取客户统计最大值
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <returns></returns>
        public int GetCountBOLSMaxCounts(string tablename)
        {
            // MAX over an empty table gives NULL.
            string sql = String.Format("SELECT MAX(counts) FROM [{0}{1}]", BaseConfigs.GetTablePrefix, tablename);
            // Unlike the neighbouring methods, the cell object is passed to StrToInt directly,
            // without ToString(), with 0 as the fallback.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0][0], 0);
        }


        /// <summary>
        /// 读取客户统计求和
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <returns></returns>
        public int GetSubCountBOLS(string tablename)
        {
            // SUM of counts is the total number of hits across all values in the table, whereas
            // GetCountBOLS(tablename) gives the number of rows.
            string sql = String.Format("SELECT SUM(counts) FROM [{0}{1}]", BaseConfigs.GetTablePrefix, tablename);
            // An empty table makes SUM return NULL, which reaches StrToInt as an empty string from
            // DBNull.ToString().
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 添加统计详细
        /// </summary>
        /// <param name="_visitorinfo">元素实体</param>
        public void AddCountVisitor(VisitorInfo _visitorinfo)
        {
            // Each field's declared size matches the column it fills, e.g. 250 for referer and 20
            // for ip.
            DbParameter[] parms = { 
									  DbHelper.MakeInParam("@ip",(DbType)SqlDbType.NVarChar,20,_visitorinfo.Ip),
									  DbHelper.MakeInParam("@logtime",(DbType)SqlDbType.DateTime,8,_visitorinfo.Logtime),
									  DbHelper.MakeInParam("@country",(DbType)SqlDbType.NVarChar,30,_visitorinfo.Country),
									  DbHelper.MakeInParam("@locals",(DbType)SqlDbType.NVarChar,50,_visitorinfo.Locals),
									  DbHelper.MakeInParam("@referer",(DbType)SqlDbType.NVarChar,250,_visitorinfo.Referer),
									  DbHelper.MakeInParam("@browser",(DbType)SqlDbType.NVarChar,30,_visitorinfo.Browser),
									  DbHelper.MakeInParam("@site",(DbType)SqlDbType.NVarChar,30,_visitorinfo.Site),
                                      DbHelper.MakeInParam("@os", (DbType)SqlDbType.NVarChar, 30, _visitorinfo.Os)
								  };
            // The id is left to the database; GetVisitorList orders by it to put later rows first.
            string sql = String.Format("INSERT INTO [{0}countvisitor]([ip],[logtime],[country],[locals],[referer],[browser],[site],[os]) VALUES (@ip,@logtime,@country,@locals,@referer,@browser,@site,@os)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 添加年统计
        /// </summary>
        /// <param name="countyear"></param>
        public void AddCountYear(int countyear)
        {
            // The year fits in SmallInt, bound here with size 2.
            DbParameter parm = DbHelper.MakeInParam("@countyear", (DbType)SqlDbType.SmallInt, 2, countyear);
            // Only the key column is written; the per-month columns that UpdateCountYear
            // increments take whatever defaults the table defines.
            string sql = String.Format("INSERT INTO [{0}countyear]([countyear]) VALUES (@countyear)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 添加月统计
        /// </summary>
        /// <param name="countmonth"></param>
        public void AddCountMonth(int countmonth)
        {
            // The month key is bound as Int.
            DbParameter parm = DbHelper.MakeInParam("@countmonth", (DbType)SqlDbType.Int, 4, countmonth);
            // Only the key is inserted; UpdateCountMonth later increments the per-day columns of
            // this row.
            string sql = String.Format("INSERT INTO [{0}countmonth]([countmonth]) VALUES (@countmonth)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 添加天统计
        /// </summary>
        /// <param name="countday"></param>
        public void AddCountDay(int countday)
        {
            // The day key is bound as Int.
            DbParameter parm = DbHelper.MakeInParam("@countday", (DbType)SqlDbType.Int, 4, countday);
            // Only the key is inserted; UpdateCountDay later increments the per-hour columns of
            // this row.
            string sql = String.Format("INSERT INTO [{0}countday]([countday]) VALUES (@countday)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 添加客户统计
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <param name="values"></param>
        public void AddCountBOLS(string tablename, string values)
        {
            // The value is bound as a parameter, while the table and column name come from
            // tablename.
            DbParameter parm = DbHelper.MakeInParam("@values", (DbType)SqlDbType.NVarChar, 30, values);
            // Inserts only the value column, the same column that later lookups match on; counts
            // takes the table's default.
            string sql = String.Format("INSERT INTO [{0}{1}]([{1}]) VALUES (@values)", BaseConfigs.GetTablePrefix, tablename);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 更新年统计
        /// </summary>
        /// <param name="countyear">年</param>
        /// <param name="countM">月</param>
        public void UpdateCountYear(int countyear, int countM)
        {
            // The year is bound as SmallInt, matching how AddCountYear inserts it.
            DbParameter parm = DbHelper.MakeInParam("@countyear", (DbType)SqlDbType.SmallInt, 2, countyear);
            // The column name is built from the month number, so countM=3 increments [countM3].
            // Being an int, only digits or a minus sign enter the name; a number with no matching
            // column makes the statement fail with an invalid-column error.
            string sql = String.Format("UPDATE [{0}countyear] SET [countM{1}]=[countM{1}]+1 WHERE [countyear]=@countyear", BaseConfigs.GetTablePrefix, countM.ToString());
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 更新月统计
        /// </summary>
        /// <param name="countmonth">月</param>
        /// <param name="countD">天</param>
        public void UpdateCountMonth(int countmonth, int countD)
        {
            // The month key is bound as Int, matching AddCountMonth.
            DbParameter parm = DbHelper.MakeInParam("@countmonth", (DbType)SqlDbType.Int, 4, countmonth);
            // Works like UpdateCountYear: countD=15 increments [countD15] in the row for this
            // month.
            string sql = String.Format("UPDATE [{0}countmonth] SET [countD{1}]=[countD{1}]+1 WHERE [countmonth]=@countmonth", BaseConfigs.GetTablePrefix, countD.ToString());
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 更新天统计
        /// </summary>
        /// <param name="countday">天</param>
        /// <param name="countH">小时</param>
        public void UpdateCountDay(int countday, int countH)
        {
            // The day key is bound as Int, matching AddCountDay.
            DbParameter parm = DbHelper.MakeInParam("@countday", (DbType)SqlDbType.Int, 4, countday);
            // countH=9 increments [countH9] in the row for this day; an hour with no matching
            // column fails the same way as in UpdateCountYear.
            string sql = String.Format("UPDATE [{0}countday] SET [countH{1}]=[countH{1}]+1 WHERE [countday]=@countday", BaseConfigs.GetTablePrefix, countH.ToString());
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 更新客户统计
        /// </summary>
        /// <param name="tablename">表名</param>
        /// <param name="values">值</param>
        public void UpdateCountBOLS(string tablename, string values)
        {
            // The value is bound with the same size 30 as in AddCountBOLS, so lookups and inserts
            // compare like with like.
            DbParameter parm = DbHelper.MakeInParam("@values", (DbType)SqlDbType.NVarChar, 30, values);
            // If no row holds this value, zero rows change and no error is raised, so the hit is
            // lost unless AddCountBOLS ran first.
            string sql = String.Format("UPDATE [{0}{1}] SET [counts]=[counts]+1 WHERE [{1}]=@values", BaseConfigs.GetTablePrefix, tablename);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parm);
        }

        /// <summary>
        /// 获得日统计图内容
        /// </summary>
        /// <param name="countday">日</param>
        /// <returns></returns>
        public DataTable GetCountDayList(int countday)
        {
            // The day key is bound as a parameter.
            DbParameter parm = DbHelper.MakeInParam("@countday", (DbType)SqlDbType.Int, 4, countday);
            // Returns every column of the day's row, the per-hour counters included; with no
            // AddCountDay for that day the table is empty.
            string sql = String.Format("SELECT * FROM [{0}countday] WHERE [countday]=@countday", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0];
        }

        /// <summary>
        /// 获得月统计图内容
        /// </summary>
        /// <param name="countmonth">月</param>
        /// <returns></returns>
        public DataTable GetCountMonthList(int countmonth)
        {
            // The month key is bound as a parameter.
            DbParameter parm = DbHelper.MakeInParam("@countmonth", (DbType)SqlDbType.Int, 4, countmonth);
            // Returns every column of the month's row, the per-day counters included.
            string sql = String.Format("SELECT * FROM [{0}countmonth] WHERE [countmonth]=@countmonth", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0];
        }

        /// <summary>
        /// 获得年统计图内容
        /// </summary>
        /// <param name="countyear">年</param>
        /// <returns></returns>
        public DataTable GetCountYearList(int countyear)
        {
            // The year key is bound as SmallInt.
            DbParameter parm = DbHelper.MakeInParam("@countyear", (DbType)SqlDbType.SmallInt, 2, countyear);
            // Returns every column of the year's row, the per-month counters included.
            string sql = String.Format("SELECT * FROM [{0}countyear] WHERE [countyear]=@countyear", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parm).Tables[0];
        }

        /// <summary>
        /// 分页获得客户统计内容（按统计数从大到小）
        /// </summary>
        /// <param name="pagesize">每页数量</param>
        /// <param name="currentpage">当前页，从1开始</param>
        /// <param name="tablename">表名</param>
        /// <returns></returns>
        public DataTable GetCountBOLSList(int pagesize, int currentpage, string tablename)
        {
            // Rows to skip before this page, e.g. page 3 with pagesize 20 skips 40.
            int startrow = (currentpage - 1) * pagesize;
            string sql;
            // Page 1, and any value below it, uses a plain TOP. Later pages drop the first
            // startrow rows with NOT IN over the same ordering, and ties in counts are broken by
            // the value column in ascending order. Pages only stay disjoint if that column is
            // unique.
            if (currentpage <= 1)
                sql = String.Format("SELECT TOP {2} * FROM [{0}{1}] ORDER BY [counts] DESC,[{1}] ASC", BaseConfigs.GetTablePrefix, tablename, pagesize);
            else
                sql = String.Format("SELECT TOP {2} * FROM [{0}{1}] WHERE [{1}] NOT IN (SELECT TOP {3} [{1}] FROM [{0}{1}] ORDER BY [counts] DESC,[{1}] ASC) ORDER BY [counts] DESC,[{1}] ASC", BaseConfigs.GetTablePrefix, tablename, pagesize, startrow);
            // As with the other listings, only the first table of the returned DataSet is used.
            return DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0];
        }

        /// <summary>
        /// 获得访问记录总数
        /// </summary>
        /// <returns></returns>
        public int GetVisitorCount()
        {
            // COUNT(id) gives one row, so the scalar is never empty.
            string sql = String.Format("SELECT COUNT(id) FROM [{0}countvisitor]", BaseConfigs.GetTablePrefix);
            // The scalar object goes straight to StrToInt with 0 as the fallback.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql), 0);
        }

        /// <summary>
        /// 分页获得访问记录（新记录在前）
        /// </summary>
        /// <param name="pagesize">每页数量</param>
        /// <param name="currentpage">当前页，从1开始</param>
        /// <returns></returns>
        public DataTable GetVisitorList(int pagesize, int currentpage)
        {
            // Rows already shown on earlier pages; it is 0 on page 1, which the branch below
            // handles separately.
            int startrow = (currentpage - 1) * pagesize;
            string sql;
            // Later pages use a key cutoff instead of NOT IN. With ids 1 to 100, pagesize 10 and
            // page 3, startrow is 20, the newest 20 ids are 100 down to 81, MIN gives 81, and the
            // page is ids 80 down to 71. Gaps in the ids do not shift pages.
            if (currentpage <= 1)
                sql = String.Format("SELECT TOP {1} * FROM [{0}countvisitor] ORDER BY [id] DESC", BaseConfigs.GetTablePrefix, pagesize);
            else
                sql = String.Format("SELECT TOP {1} * FROM [{0}countvisitor] WHERE [id] < (SELECT MIN([id]) FROM (SELECT TOP {2} [id] FROM [{0}countvisitor] ORDER BY [id] DESC) AS tblTmp) ORDER BY [id] DESC", BaseConfigs.GetTablePrefix, pagesize, startrow);
            // Each page is ordered by id, newest first, to match the ordering used for the cutoff.
            return DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0];
        }

        #endregion

    }
}
