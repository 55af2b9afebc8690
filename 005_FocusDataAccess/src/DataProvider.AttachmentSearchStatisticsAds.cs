/*
 * Builds and runs Access (OleDb) SQL for attachments, site statistics, advertisements and category
 * URLs as one part of the data provider, with every table name formed from the configured table
 * prefix. Some methods only return SQL text for a caller to run: SearchAttachment gives a
 * WHERE…ORDER BY fragment, and AttachDataBind and GetSortAdvs give full SELECT statements. The
 * rest execute through DbHelper and return tables, readers, single values or DbHelper's result.
 * Caller values mostly travel as OleDb parameters, while numbers and id lists spliced into the
 * text are first reparsed by ToSqlNumber or ToIdList. The six Update…AttachmentPath methods each
 * read one table's key and text column and rewrite every row's text with Utils.UpdateContentAtPath
 * and the configured web path.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.DataBase;
using Focus.Entity;

namespace Focus.Data.Access
{
	/// <remarks>
	/// 数据操作......
	/// </remarks>
	public partial class DataProvider : IDataProvider
	{


        #region IDataProvider 成员
        /// <summary>
        /// Returns a filter fragment rather than running a query. An empty string skips that
        /// filter, and sortid 0 means any category. For example, filename "a'b" with all else empty
        /// gives " WHERE [aid] &gt; 0 AND [filename] LIKE '%a''b%' ORDER BY [aid] DESC" (assuming
        /// RegEsc leaves that text unchanged).
        /// </summary>
        public string SearchAttachment(int sortid,string poster,string filename,string filetype,string filesizemin,string filesizemax,string postdatetime)
		{
			// Appending to a null string treats it as empty, so the first += yields " WHERE [aid]
			// > 0". That always-true base lets every later filter start with " AND ".
			string sqlstr = null;
			sqlstr += " WHERE [aid] > 0";
			if(sortid != 0)
			{
				sqlstr += " AND [sortid]="+sortid.ToString(); 
			}

			if(poster != "")
			{
				// The poster is matched as a substring of usernames through a subquery on the
				// users table. Single quotes are doubled after RegEsc so the value stays inside
				// the quoted LIKE literal.
				sqlstr += " AND [uid] IN (SELECT [uid] FROM [" + BaseConfigs.GetTablePrefix + "users] WHERE [username] LIKE '%" + Utils.RegEsc(poster).Replace("'", "''") + "%')"; 
			}

			if(filename != "")
			{
				sqlstr += " AND [filename] LIKE '%"+Utils.RegEsc(filename).Replace("'", "''")+"%'"; 
			}

			if(filetype != "")
			{
				// The comma-separated file types become a parenthesised OR group, and blank pieces
				// are skipped.
				sqlstr += " AND ("; 
				string[] filetypestring = filetype.Split(',');
                foreach (string t in filetypestring)
                {
                    if (t.Trim() != "")
                        sqlstr += " [description] LIKE '%" + Utils.RegEsc(t).Replace("'", "''") + "%' OR ";
                }
				// Cuts the trailing "OR " (three characters) before closing the group. For
				// example, "jpg,png" ends as " AND ( [description] LIKE '%jpg%' OR  [description]
				// LIKE '%png%' )".
				sqlstr = sqlstr.Substring(0, sqlstr.Length - 3) +")"; 
			}

			if(filesizemin !="")
			{
				// Both size bounds are strict. ToSqlNumber throws when the text is not a number,
				// so bad input fails here instead of reaching the SQL.
				sqlstr += " AND [filesize]>" + ToSqlNumber(filesizemin); 
			}

			if(filesizemax !="")
			{
				sqlstr += " AND [filesize]<" + ToSqlNumber(filesizemax); 
			}

			if(postdatetime != "")
			{
				// Keeps attachments posted at least n whole days before today. DATEDIFF with "d"
				// counts day boundaries, so "7" keeps items posted seven or more calendar days
				// ago.
				sqlstr += " AND DATEDIFF(\"d\",postdatetime,NOW())>="+ToSqlNumber(postdatetime);
			}

            sqlstr += " ORDER BY [aid] DESC";
            return sqlstr;
		}

		/// <summary>
		/// Parses with the invariant culture and NumberStyles.Float, which allows surrounding
		/// spaces, a sign, a decimal point and an exponent. It then prints the number back out, so
		/// " 2.50" becomes "2.5" and "1e3" becomes "1000". Non-numeric text throws FormatException.
		/// </summary>
		private static string ToSqlNumber(string value)
		{
			return double.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Turns a comma-separated id list into a clean list of integers for an IN (…) clause.
		/// Blank entries are dropped, and each entry must parse as an int or int.Parse throws. For
		/// example, " 3, ,12" gives "3,12", and an empty or all-blank list gives "".
		/// </summary>
		private static string ToIdList(string idlist)
		{
			StringBuilder ids = new StringBuilder();
			foreach (string part in idlist.Split(','))
			{
				if (part.Trim() == "")
					continue;
				if (ids.Length > 0)
					ids.Append(",");
				ids.Append(int.Parse(part.Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			return ids.ToString();
		}

		/// <summary>
		/// 获取附件信息
		/// </summary>
		public DataTable GetAttachDataTable(string condition)
		{
			// The condition is inserted verbatim between the joins and ORDER BY, so it must be
			// empty or a WHERE clause. Access requires the parentheses when chaining two joins.
			// LEFT JOIN keeps attachments with no matching category or user, leaving sortname or
			// username null.
			string sqlQuery = String.Format("SELECT [{0}attachments].[aid],[{0}attachments].[sorttype],[{0}attachments].[attachment],[{0}attachments].[filename],[{0}attachments].[filesize],[{0}attachments].[uid],[{0}attachments].[tid],[{0}attachments].[postdatetime],[{0}sorts].[sortname],[{0}users].[username] FROM ([{0}attachments] LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}attachments].[sortid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}attachments].[uid] {1} ORDER BY [{0}attachments].[aid] DESC", BaseConfigs.GetTablePrefix, condition);
			return DbHelper.ExecuteDataset(sqlQuery).Tables[0];
		}
		/// <summary>
		/// 附件数据源
		/// </summary>
		public string AttachDataBind(string condition)
		{
			// Same column list as GetAttachDataTable plus [sortid], returned as text for a caller
			// to bind rather than executed here.
			string sqlQuery = String.Format("SELECT [{0}attachments].[aid],[{0}attachments].[sorttype],[{0}attachments].[sortid],[{0}attachments].[attachment],[{0}attachments].[filename],[{0}attachments].[filesize],[{0}attachments].[uid],[{0}attachments].[tid],[{0}attachments].[postdatetime],[{0}sorts].[sortname],[{0}users].[username] FROM ([{0}attachments] LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}attachments].[sortid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}attachments].[uid] {1} ORDER BY [{0}attachments].[aid] DESC", BaseConfigs.GetTablePrefix, condition);
			return sqlQuery;
		}
		/// <summary>
		/// 清理游离附件
		/// </summary>
		public int CleanAttachment()
		{
			// Deletes every attachment whose sortid is 0 and returns DbHelper.ExecuteNonQuery's
			// result.
			string sqlStatement = string.Format("DELETE FROM [{0}attachments] WHERE [sortid]=0", BaseConfigs.GetTablePrefix);
			return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStatement);
		}
		/// <summary>
		/// 更改新闻内容的附件路径
		/// </summary>
		public void UpdateNewsAttachmentPath()
		{
			// Opens a dedicated connection and transaction; the SELECT of news ids and content
			// runs under that transaction. Any exception in the loop rolls back and is swallowed,
			// so callers get no error or count back.
			using(OleDbConnection conn = new OleDbConnection(DbHelper.ConnectionString))
			{
				conn.Open();  
				OleDbTransaction trans = conn.BeginTransaction();  
				try   
				{   
					DataTable dt = DbHelper.ExecuteDataset(trans,CommandType.Text, string.Format("SELECT [id],[content] FROM [{0}news] ORDER BY [id] DESC",BaseConfigs.GetTablePrefix)).Tables[0];
					foreach(DataRow dr in dt.Rows)
					{
						// Rewrites the stored content with the configured web path.
						string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);

						// VarWChar with size 0 is used for the long text value, passed as a
						// parameter rather than spliced into the SQL.
						DbParameter param = DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, content);
						// Only the row's own id is formatted into the text; each row is updated
						// one at a time by that id.
						DbHelper.ExecuteNonQuery(CommandType.Text,string.Format("UPDATE [{0}news] SET [content]=@content WHERE [id]={1}",BaseConfigs.GetTablePrefix,dr["id"].ToString()), new DbParameter[] {param});
					}
					trans.Commit();  
				}  
				catch   
				{  
					trans.Rollback();  
				} 
			}
		}
		/// <summary>
		/// 更改商品内容的附件路径
		/// </summary>
		public void UpdateProductAttachmentPath()
		{
			// Same read-rewrite-update pattern as UpdateNewsAttachmentPath, applied to the
			// products table's content column. Any exception rolls back and is swallowed.
			using(OleDbConnection conn = new OleDbConnection(DbHelper.ConnectionString))
			{
				conn.Open();  
				OleDbTransaction trans = conn.BeginTransaction();  
				try   
				{   
					DataTable dt = DbHelper.ExecuteDataset(trans,CommandType.Text, string.Format("SELECT [id],[content] FROM [{0}products] ORDER BY [id] DESC",BaseConfigs.GetTablePrefix)).Tables[0];
					foreach(DataRow dr in dt.Rows)
					{
						string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);

						DbParameter param = DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, content);
						// The UPDATE is sent through ExecuteDataset, and its result is not used.
						DbHelper.ExecuteDataset(CommandType.Text,string.Format("UPDATE [{0}products] SET [content]=@content WHERE [id]={1}",BaseConfigs.GetTablePrefix,dr["id"].ToString()), new DbParameter[] {param});
					}
					trans.Commit();  
				}  
				catch   
				{  
					trans.Rollback();  
				} 
			}
		}
		/// <summary>
		/// 更改行业文章内容的附件路径
		/// </summary>
		public void UpdateInstrAttachmentPath()
		{
			// Same pattern for the instr table, where rows are keyed by [sortid] instead of [id].
			using(OleDbConnection conn = new OleDbConnection(DbHelper.ConnectionString))
			{
				conn.Open();  
				OleDbTransaction trans = conn.BeginTransaction();  
				try   
				{   
					DataTable dt = DbHelper.ExecuteDataset(trans,CommandType.Text, string.Format("SELECT [sortid],[content] FROM [{0}instr] ORDER BY [sortid] DESC",BaseConfigs.GetTablePrefix)).Tables[0];
					foreach(DataRow dr in dt.Rows)
					{
						string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);

						DbParameter param = DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, content);
						// Each row is updated by the sortid read from that row.
						DbHelper.ExecuteDataset(CommandType.Text,string.Format("UPDATE [{0}instr] SET [content]=@content WHERE [sortid]={1}",BaseConfigs.GetTablePrefix,dr["sortid"].ToString()), new DbParameter[] {param});
					}
					trans.Commit();  
				}  
				catch   
				{  
					trans.Rollback();  
				} 
			}
		}
		/// <summary>
		/// 更改广告内容的附件路径
		/// </summary>
		public void UpdateAdvsAttachmentPath()
		{
			// Same pattern for advertisements, but the rewritten column is [code], not [content].
			using(OleDbConnection conn = new OleDbConnection(DbHelper.ConnectionString))
			{
				conn.Open();  
				OleDbTransaction trans = conn.BeginTransaction();  
				try   
				{   
					DataTable dt = DbHelper.ExecuteDataset(trans,CommandType.Text, string.Format("SELECT [id],[code] FROM [{0}advertisements] ORDER BY [id] DESC",BaseConfigs.GetTablePrefix)).Tables[0];
					foreach(DataRow dr in dt.Rows)
					{
						string content = Utils.UpdateContentAtPath(dr["code"].ToString(), BaseConfigs.GetWebpath);

						DbParameter param = DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, content);
						DbHelper.ExecuteDataset(CommandType.Text,string.Format("UPDATE [{0}advertisements] SET [code]=@content WHERE [id]={1}",BaseConfigs.GetTablePrefix,dr["id"].ToString()), new DbParameter[] {param});
					}
					trans.Commit();  
				}  
				catch   
				{  
					trans.Rollback();  
				} 
			}
		}
		/// <summary>
		/// 更改招聘信息内容的附件路径
		/// </summary>
		public void UpdateJobAttachmentPath()
		{
			// Same pattern applied to the jobs table's content column.
			using(OleDbConnection conn = new OleDbConnection(DbHelper.ConnectionString))
			{
				conn.Open();  
				OleDbTransaction trans = conn.BeginTransaction();  
				try   
				{   
					DataTable dt = DbHelper.ExecuteDataset(trans,CommandType.Text, string.Format("SELECT [id],[content] FROM [{0}jobs] ORDER BY [id] DESC",BaseConfigs.GetTablePrefix)).Tables[0];
					foreach(DataRow dr in dt.Rows)
					{
						string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);
                    
						DbParameter param = DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, content);
						DbHelper.ExecuteDataset(CommandType.Text,string.Format("UPDATE [{0}jobs] SET [content]=@content WHERE [id]={1}",BaseConfigs.GetTablePrefix,dr["id"].ToString()), new DbParameter[] {param});
					}
					trans.Commit();  
				}  
				catch   
				{  
					trans.Rollback();  
				} 
			}
		}
		/// <summary>
		/// 更改信息反馈内容的附件路径
		/// </summary>
		public void UpdateLiuyanAttachmentPath()
		{
			// Same pattern for the liuyan table, where the rewritten column is [reply].
			using(OleDbConnection conn = new OleDbConnection(DbHelper.ConnectionString))
			{
				conn.Open();  
				OleDbTransaction trans = conn.BeginTransaction();  
				try   
				{   
					DataTable dt = DbHelper.ExecuteDataset(trans,CommandType.Text, string.Format("SELECT [id],[reply] FROM [{0}liuyan] ORDER BY [id] DESC",BaseConfigs.GetTablePrefix)).Tables[0];
					foreach(DataRow dr in dt.Rows)
					{
						string content = Utils.UpdateContentAtPath(dr["reply"].ToString(), BaseConfigs.GetWebpath);

						DbParameter param = DbHelper.MakeInParam("@content", (DbType)OleDbType.VarWChar, 0, content);
						DbHelper.ExecuteDataset(CommandType.Text,string.Format("UPDATE [{0}liuyan] SET [reply]=@content WHERE [id]={1}",BaseConfigs.GetTablePrefix,dr["id"].ToString()), new DbParameter[] {param});
					}
					trans.Commit();  
				}  
				catch   
				{  
					trans.Rollback();  
				} 
			}
		}
			
		/// <summary>
		/// 获取统计数据
		/// </summary>
		public DataRow GetStatisticsRow()
		{
			// Reads the first statistics row. Rows[0] throws IndexOutOfRangeException if the table
			// is empty.
			string sqlQuery = string.Format("SELECT TOP 1 * FROM [{0}statistics]",BaseConfigs.GetTablePrefix);
			return DbHelper.ExecuteDataset(CommandType.Text, sqlQuery).Tables[0].Rows[0];
		}
		/// <summary>
		/// 保存统计数据
		/// </summary>
		public void SaveStatisticsRow(DataRow dr)
		{
			// Only the totalusers value of the given row is written. It is parsed from its text
			// form, so a non-integer value throws before any SQL runs.
			DbParameter[] prams = {
								   DbHelper.MakeInParam("@totalusers", (DbType)OleDbType.Integer, 4, int.Parse(dr["totalusers"].ToString()))
								  };
			// Has no WHERE clause, so every row of the statistics table gets the value.
			string sqlQuery = string.Format("UPDATE [{0}statistics] SET [totalusers]=@totalusers",BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, prams);
		}
		/// <summary>
		/// 统计
		/// </summary>
		public int UpdateStatistics(string param,int intValue)
		{
			// The column name in param is written into the SQL as-is and the integer is appended
			// as text. For example, ("totalusers", 5) yields "UPDATE [prefixstatistics] SET
			// totalusers = 5". An empty param leaves the command text empty, and it is still
			// passed to ExecuteNonQuery.
			StringBuilder sqlQuery = new StringBuilder();
			if (!param.Equals(""))
			{
				sqlQuery.Append("UPDATE ["+BaseConfigs.GetTablePrefix+"statistics] SET ");
				sqlQuery.Append(param);
				sqlQuery.Append(" = ");
				sqlQuery.Append(intValue);
			}
			return DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery.ToString());


		}
		/// <summary>
		/// 统计
		/// </summary>
		public int UpdateStatistics(string param,string strValue)
		{
			// Same as the int overload, except the value goes in as the @value parameter. The
			// parameter is built even when param is empty.
			StringBuilder sqlQuery = new StringBuilder();
			if (!param.Equals(""))
			{
				sqlQuery.Append("UPDATE ["+BaseConfigs.GetTablePrefix+"statistics] SET ");
				sqlQuery.Append(param);
				sqlQuery.Append(" = @value");
			}
			DbParameter[] prams = { DbHelper.MakeInParam("@value", (DbType)OleDbType.VarWChar, 0, strValue) };
			return DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery.ToString(), prams);

		}

		#region 广告
		/// <summary>
		/// 添加广告
		/// </summary>
		public int AddAdvs(AdvsInfo _advsinfo)
		{
			// Access through OleDb binds parameters by position, not name, so this array's order
			// must match the @ placeholders in the VALUES list. Starttime and Endtime are passed
			// as given, not parsed here.
			DbParameter[] prams = {
								   DbHelper.MakeInParam("@uid", (DbType)OleDbType.Integer, 4, _advsinfo.Uid), 
								   DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, _advsinfo.Sortid), 
								   DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer, 4, _advsinfo.Typeid), 
								   DbHelper.MakeInParam("@title", (DbType)OleDbType.VarChar, 50, _advsinfo.Title), 
								   DbHelper.MakeInParam("@parameters", (DbType)OleDbType.VarChar, 10, _advsinfo.Parameters), 
								   DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer, 4, _advsinfo.Displayorder), 
								   DbHelper.MakeInParam("@code",(DbType)OleDbType.VarWChar,0,_advsinfo.Code),
								   DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar, 255, _advsinfo.Img), 
								   DbHelper.MakeInParam("@url",(DbType)OleDbType.VarChar, 255, _advsinfo.Url), 
								   DbHelper.MakeInParam("@allowdatetime", (DbType)OleDbType.SmallInt, 2, _advsinfo.Allowdatetime),
								   DbHelper.MakeInParam("@starttime", (DbType)OleDbType.Date, 8, _advsinfo.Starttime),
								   DbHelper.MakeInParam("@endtime", (DbType)OleDbType.Date, 8, _advsinfo.Endtime),
								   DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255, _advsinfo.Attachments),
								   DbHelper.MakeInParam("@state", (DbType)OleDbType.SmallInt, 2, _advsinfo.State)};
			string sqlQuery = string.Format("INSERT INTO [{0}advertisements]([uid],[sortid],[typeid],[title],[parameters],[displayorder],[code],[img],[url],[allowdatetime],[starttime],[endtime],[attachments],[state]) VALUES(@uid,@sortid,@typeid,@title,@parameters,@displayorder,@code,@img,@url,@allowdatetime,@starttime,@endtime,@attachments,@state)",BaseConfigs.GetTablePrefix);
			int rowsAffected = -1;
			// The out overload reports the affected-row count, which becomes the return value.
			DbHelper.ExecuteNonQuery(out rowsAffected, CommandType.Text, sqlQuery, prams);
			return rowsAffected;
		}
		/// <summary>
		/// 更新广告
		/// </summary>
		public void UpdateAdvsInfo(AdvsInfo _advsinfo)
		{
			// The array follows the SET order, with @id last for the WHERE clause. Start and end
			// times are parsed with DateTime.Parse in the current culture, which throws on
			// unparseable text.
			DbParameter[] prams = {
								   DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer, 4, _advsinfo.Typeid), 
								   DbHelper.MakeInParam("@title", (DbType)OleDbType.VarChar, 50, _advsinfo.Title),
								   DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer, 4, _advsinfo.Displayorder), 
								   DbHelper.MakeInParam("@parameters", (DbType)OleDbType.VarChar, 10, _advsinfo.Parameters),
								   DbHelper.MakeInParam("@code", (DbType)OleDbType.VarWChar, 0,_advsinfo.Code),
								   DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar, 255, _advsinfo.Img),
								   DbHelper.MakeInParam("@url",(DbType)OleDbType.VarChar, 255, _advsinfo.Url),
								   DbHelper.MakeInParam("@allowdatetime", (DbType)OleDbType.SmallInt, 2, _advsinfo.Allowdatetime),
								   DbHelper.MakeInParam("@starttime", (DbType)OleDbType.Date, 8, DateTime.Parse(_advsinfo.Starttime)),
								   DbHelper.MakeInParam("@endtime", (DbType)OleDbType.Date, 8, DateTime.Parse(_advsinfo.Endtime)), 
								   DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255, _advsinfo.Attachments),
								   DbHelper.MakeInParam("@state", (DbType)OleDbType.SmallInt, 2, _advsinfo.State),
								   DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, _advsinfo.Id)};
			string sqlQuery = string.Format("UPDATE [{0}advertisements] SET [typeid]=@typeid,[title]=@title,[displayorder]=@displayorder,[parameters]=@parameters,[code]=@code,[img]=@img,[url]=@url,[allowdatetime]=@allowdatetime,[starttime]=@starttime,[endtime]=@endtime,[attachments]=@attachments,[state]=@state WHERE [id]=@id",BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, prams);
		}
		/// <summary>
		/// 更新广告
		/// </summary>
		public int UpdateAdvs(int id,int displayorder,string title)
		{
			// Parameter order matches the SET list followed by the WHERE id.
			DbParameter[] prams = {
								   DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer, 4, displayorder),
								   DbHelper.MakeInParam("@title", (DbType)OleDbType.VarChar, 50, title), 
								   DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id)};
			string sqlQuery = string.Format("UPDATE [{0}advertisements] SET [displayorder]=@displayorder,[title]=@title WHERE [id]=@id",BaseConfigs.GetTablePrefix);
			return DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, prams);
		}
		/// <summary>
		/// 更改广告到其他栏目
		/// </summary>
		public int UpdateAdvs(string idlist, int sortid)
		{
			DbParameter param = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
			// Moves the listed ads to another category and resets [typeid] to 0. The id list is
			// spliced in only after ToIdList has reparsed each entry as an int.
			string sqlQuery = string.Format("UPDATE [{0}advertisements] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, ToIdList(idlist));
			return DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, new DbParameter[] {param});
		}
		/// <summary>
		/// 更新广告图片
		/// </summary>
		public void UpdateAdvsImg(string img,int id)
		{
			DbParameter[] prams = {
								   DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar, 50, img),
								   DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id)};
			// Replaces the image of one ad by id.
			string sqlQuery = string.Format("UPDATE [{0}advertisements] SET [img]=@img  WHERE [id]=@id",BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, prams);
		}
		/// <summary>
		/// 更新广告状态
		/// </summary>
		public int UpdateAdvsState(string idlist,int state)
		{
			DbParameter param = DbHelper.MakeInParam("@state", (DbType)OleDbType.Integer, 4, state); 
			// Sets the same state on every ad whose id is in the reparsed list.
			string sqlQuery = string.Format("UPDATE [{0}advertisements] SET [state]=@state  WHERE [id] IN({1})",BaseConfigs.GetTablePrefix,ToIdList(idlist));
			return DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, new DbParameter[] {param});
		}
		/// <summary>
		/// Deletes the ads whose ids are listed and returns DbHelper.ExecuteNonQuery's result.
		/// ToIdList throws on a non-integer entry before anything runs.
		/// </summary>
		public int DeleteAdvs(string idlist)
		{
			string sqlQuery = string.Format("DELETE FROM [{0}advertisements] WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, ToIdList(idlist));
			return DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery);
		} 
		/// <summary>
		/// 读取广告信息
		/// </summary>
		/// <returns>返回对象</returns>
		public IDataReader GetAdvsInfo(int id)
		{
			DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
			string sqlQuery = string.Format("SELECT TOP 1 * FROM [{0}advertisements] WHERE [id]=@id",BaseConfigs.GetTablePrefix);
			// Returns the reader from DbHelper.ExecuteReader for the caller to read and close.
			return DbHelper.ExecuteReader(CommandType.Text, sqlQuery, new DbParameter[] {param});
		}
		/// <summary>
		/// 读取广告标题
		/// </summary>
		public string GetAdvsTitle(int id)
		{
			DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
			string sqlQuery = string.Format("SELECT TOP 1 [title] FROM [{0}advertisements] WHERE [id]=@id",BaseConfigs.GetTablePrefix);
			// Rows[0] throws when no ad has this id.
			return DbHelper.ExecuteDataset(CommandType.Text, sqlQuery, new DbParameter[] {param}).Tables[0].Rows[0][0].ToString();
		}
		/// <summary>
		/// 获得广告最大序列编号
		/// </summary>
		public int GetAdvsMaxDisplayOrder(int sortid)
		{
			DbParameter param = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
			string sqlQuery = string.Format("SELECT MAX([displayorder]) FROM [{0}advertisements]  WHERE [sortid]=@sortid",BaseConfigs.GetTablePrefix);
			// MAX is null when the category has no ads, and Utils.StrToInt is given 0 as its
			// fallback, so the result is 1. If the current maximum is 5, the result is 6.
			return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sqlQuery, new DbParameter[] {param}).Tables[0].Rows[0][0],0) + 1;
		}
		/// <summary>
		/// 读取广告表
		/// </summary>
		/// <returns>返回数据表</returns>
		public DataTable GetAdvsTable()
		{
			// Selects ads with state 1 that either have no date window ([allowdatetime]=0) or have
			// today within [starttime]..[endtime]. Today is written as an Access #date# literal
			// from ToShortDateString, which follows the current culture's format. Ties in
			// displayorder put the newest id first.
			string sqlQuery = string.Format("SELECT [{0}advertisements].* FROM [{0}advertisements] WHERE [state]=1 AND ([allowdatetime]=0 OR( [allowdatetime]=1 AND [starttime] <=#{1}# AND [endtime] >=#{1}#)) ORDER BY [displayorder] ASC, [id] DESC",BaseConfigs.GetTablePrefix,DateTime.Now.ToShortDateString());
			return DbHelper.ExecuteDataset(CommandType.Text, sqlQuery).Tables[0];
		}
		/// <summary>
		/// 分类广告
		/// </summary>
		public string GetSortAdvs(int sortid)
		{
			// Returns SQL text listing one category's ads, each with its type name. LEFT JOIN
			// keeps ads whose typeid has no infotype row.
			string sqlQuery = string.Format("SELECT [{0}advertisements].*,[{0}infotype].[typename] FROM [{0}advertisements] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}advertisements].[typeid] WHERE [{0}advertisements].[sortid]={1} ORDER BY [{0}advertisements].[displayorder] ASC,[{0}advertisements].[typeid] ASC",BaseConfigs.GetTablePrefix,sortid.ToString());
			return sqlQuery;
		}
		/// <summary>
		/// 读取广告的附件
		/// </summary>
		public string GetAdvsAttachments(int id)
		{
			DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
			string sqlQuery = string.Format("SELECT TOP 1 [attachments] FROM [{0}advertisements] WHERE [id]=@id",BaseConfigs.GetTablePrefix);
			// Rows[0] throws when no ad has this id.
			return DbHelper.ExecuteDataset(CommandType.Text, sqlQuery, new DbParameter[] {param}).Tables[0].Rows[0][0].ToString();
		}
		#endregion

		#region 通用
		/// <summary>
		/// 更新栏目地址
		/// </summary>
		public void UpdateSortUrl(int sortid,string sorturl)
		{
			DbParameter[] prams = {
								   DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid), 
								   DbHelper.MakeInParam("@sorturl", (DbType)OleDbType.VarChar, 100, sorturl)};
			// Sets [sorturl] on the sorts row whose id equals sortid.
			string sqlQuery = string.Format("UPDATE [{0}sorts] SET [sorturl]=@sorturl WHERE [id]=@sortid",BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, prams);
		}
		/// <summary>
		/// 读取栏目地址
		/// </summary>
		public string GetSortUrl(int id)
		{
			DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
			string sqlQuery = string.Format("SELECT TOP 1 [sorturl] FROM [{0}sorts] WHERE  [id]=@id",BaseConfigs.GetTablePrefix);
			// Rows[0] throws when no sorts row has this id.
			return DbHelper.ExecuteDataset(CommandType.Text, sqlQuery, new DbParameter[] {param}).Tables[0].Rows[0][0].ToString();
		}
		#endregion
        #endregion
    }
}
