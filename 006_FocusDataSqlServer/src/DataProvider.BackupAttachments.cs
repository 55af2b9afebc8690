/*
 * Backs up the configured SQL Server database to a compressed file and reads and writes the
 * attachment-type, attachment and statistics tables, all under the table prefix from BaseConfigs.
 * The backup reads the server, login and database name out of the connection string, writes a .bak
 * file to a temporary folder through SQLDMO, zips it into the backup folder and then deletes the
 * .bak. Attachment searches are split into steps: SearchAttachment builds a condition string that
 * starts with WHERE, and GetAttachDataTable or AttachDataBind splices it into a joined query. The
 * Update…AttachmentPath methods each open their own connection and transaction and rewrite one
 * HTML-like column in every row through Utils.UpdateContentAtPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using Focus.Entity;

using SQLDMO;

namespace Focus.Data.SqlServer
{
    public partial class DataProvider : IDataProvider
    {

        #region Backup/Congif
        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <returns></returns>
        public string BackUpDatabase()
        {
            // Both folders are resolved from the web path: "backup/" receives the final archive,
            // and "cache/temp/" only holds the raw .bak until it has been compressed.
            string mapPath = Utils.GetMapPath(BaseConfigs.GetWebpath + "backup/");
            string mapPath2 = Utils.GetMapPath(BaseConfigs.GetWebpath + "cache/temp/"); //临时备份数据库的路径
            SQLServer mySqlServerObj = new SQLServerClass();//建立objSQLSvr对象
            string sqlServerConnString = BaseConfigs.GetDBConnectString;
            string sqlServer = "";
            string sqlServerUser = "";
            string sqlServerPass = "";
            string dataBaseName = "";
            // Each "key=value" item is matched by substring, and the first matching branch wins.
            // For example, "Data Source=.;Initial Catalog=shop;User ID=u1;Password=p1" gives
            // server ".", database "shop", user "u1" and password "p1". Items that match no branch
            // are ignored.
            string[] strConn = sqlServerConnString.Split(';');
            for (int i = 0; i < strConn.Length; i++)
            {
                string item = strConn[i];
                if (item.ToLower().IndexOf("data source") >= 0 || item.ToLower().IndexOf("server") >= 0)
                {
                    sqlServer = item.Split('=')[1].Trim();
                }
                else if (item.ToLower().IndexOf("user id") >= 0 || item.ToLower().IndexOf("uid") >= 0)
                {
                    sqlServerUser = item.Split('=')[1].Trim();
                }
                else if (item.ToLower().IndexOf("password") >= 0 || item.ToLower().IndexOf("pwd") >= 0)
                {
                    sqlServerPass = item.Split('=')[1].Trim();
                }
                else if (item.ToLower().IndexOf("initial catalog") >= 0 || item.ToLower().IndexOf("database") >= 0)
                {
                    dataBaseName = item.Split('=')[1].Trim();
                }
            }

            // The name is the database name followed by a 14-digit local timestamp down to the
            // second, so backups taken in different seconds get distinct file names.
            string backFileName = dataBaseName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            try
            {
                // The temporary folder must exist before SQL Server is asked to write the .bak
                // file into it.
                if (!Directory.Exists(mapPath2))//判断临时备份文件夹是否存在
                    Utils.CreateDir(mapPath2);//创建临时备份文件夹
                mySqlServerObj.Connect(sqlServer, sqlServerUser, sqlServerPass);//连接数据库     
                Backup dataBaseBackUp = new BackupClass(); //建立对象
                dataBaseBackUp.Action = SQLDMO_BACKUP_TYPE.SQLDMOBackup_Database; //备份类型是数据库
                // With Initialize set to true, any existing .bak at the same path is overwritten
                // rather than appended to.
                dataBaseBackUp.Initialize = true; //覆盖本磁盘文件
                dataBaseBackUp.Files = mapPath2 + backFileName + ".bak";    //设置保存的磁盘文件
                dataBaseBackUp.Database = dataBaseName;  //设置备份的数据库   
                dataBaseBackUp.SQLBackup(mySqlServerObj);       //备份数据库 
                //创建备份文件夹
                if (!Directory.Exists(mapPath))//判断备份数据库文件夹是否存在
                {
                    Utils.CreateDir(mapPath);//创建备份文件夹
                }
                Zips zip = new Zips();
                // The archive is written with a ".zip.config" extension in the backup folder, and
                // this step runs only after SQLBackup has returned.
                zip.ZipFileMain(mapPath2 + backFileName + ".bak", mapPath + backFileName + ".zip.config");//压缩备份文件
                //delete backup file
                if (File.Exists(mapPath2 + backFileName + ".bak"))
                {
                    File.Delete(mapPath2 + backFileName + ".bak");
                }
                // An empty string signals success. Any exception instead returns its message text.
                return string.Empty;
            }
            catch (System.Exception ex)//捕捉异常  
            {
                // The message is flattened before it is returned: apostrophes and line feeds
                // become spaces and backslashes become forward slashes, so the text stays on one
                // line with no quote characters.
                string error = ex.Message.Replace("'", " ");
                error = error.Replace("\n", " ");
                error = error.Replace("\\", "/");
                return error;
            }
            finally
            {
                // The finally block calls DisConnect on both the success path and the error path.
                mySqlServerObj.DisConnect();//关闭数据库连接
            }
        }

        #endregion


        #region Backup/ AttachmentType

        /// <summary>
        /// 添加附件类型
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="maxsize"></param>
        /// <param name="type"></param>
        public void AddAttchType(string extension, string maxsize, string type)
        {
            // The maxsize value arrives as a string but is bound to an Int parameter, so it must
            // hold integer text when the command runs.
            DbParameter[] parms =
				{
					DbHelper.MakeInParam("@extension",	 	(DbType)SqlDbType.VarChar, 256,		extension),
					DbHelper.MakeInParam("@maxsize",	 	(DbType)SqlDbType.Int,		4,	maxsize),
					DbHelper.MakeInParam("@type",	 		(DbType)SqlDbType.VarChar,	20,	type)
				};
            string sql = string.Format("INSERT INTO [{0}attachtypes]([extension],[maxsize],[type]) VALUES (@extension,@maxsize,@type)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 更新附件类型
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="maxsize"></param>
        /// <param name="id"></param>
        public void UpdateAttchType(string extension, string maxsize, int id)
        {
            DbParameter[] parms =
				{
					DbHelper.MakeInParam(	"@extension",	(DbType)SqlDbType.VarChar, 256,  extension),
					DbHelper.MakeInParam(	"@maxsize",		(DbType)SqlDbType.Int,		4,  maxsize),
					DbHelper.MakeInParam(	"@id",			(DbType)SqlDbType.Int,		4,  id)
				};
            // Only the extension and maxsize are changed. The type column is left as it was.
            string sql = string.Format("UPDATE [{0}attachtypes] SET [extension]=@extension ,[maxsize]=@maxsize WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 删除附件类型
        /// </summary>
        /// <param name="attchtypeidlist"></param>
        public void DeleteAttchType(string attchtypeidlist)
        {
            // The comma-separated id list is passed through SafeIdList and spliced into the IN
            // (...) clause. The id values themselves are not bound as parameters.
            string sql = string.Format("DELETE FROM [{0}attachtypes] WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(attchtypeidlist));
            DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 取出数据库中attachtypes的扩展名以及大小
        /// </summary>
        /// <returns></returns>
        public DataTable GetAttachmentType()
        {
            // If the dataset comes back null, the method returns an empty DataTable with no
            // columns instead of null.
            DataTable dt = new DataTable();
            string sql = string.Format("SELECT [id],[extension],[maxsize],[type] FROM [{0}attachtypes]", BaseConfigs.GetTablePrefix);
            DataSet ds = DbHelper.ExecuteDataset(CommandType.Text, sql);
            if (ds != null)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// 判断此扩展名是否在attachtypes表中出现过
        /// </summary>
        /// <param name="extensionname"></param>
        /// <returns></returns>
        public bool IsExistExtensionInAttachtypes(string extensionname, string type)
        {
            DbParameter[] parms =
				{
					DbHelper.MakeInParam("@extension",	(DbType)SqlDbType.NVarChar,	256,  extensionname),
					DbHelper.MakeInParam("@type",		(DbType)SqlDbType.NVarChar,	20,   type)
				};
            // A row counts as a match only when both the extension and the type are equal. The
            // same extension under a different type is reported as not existing.
            string sql = string.Format("SELECT TOP 1 * FROM [{0}attachtypes] WHERE [extension]=@extension AND [type]=@type", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// 返回全部附件类型的SQL
        /// </summary>
        /// <returns></returns>

        public string GetAttchTypeSql()
        {
            // Returns the query text without running it, ordered by ascending id, so the caller
            // can execute or bind it.
            string sql = string.Format("SELECT * FROM [{0}attachtypes] ORDER BY [id] ASC", BaseConfigs.GetTablePrefix);
            return sql;
        }
        #endregion
        #region Backup/Attachment

        /// <summary>
        /// 创建附件
        /// </summary>
        /// <param name="attachmentinfo"></param>
        /// <returns></returns>
        public int CreateAttachment(AttachmentInfo attachmentinfo)
        {
            // DateTime.Parse runs while the parameters are built, so Postdatetime must be
            // parseable date text. Otherwise a FormatException is thrown before anything reaches
            // the database.
            DbParameter[] parms = {
					DbHelper.MakeInParam("@uid",			(DbType)SqlDbType.Int,		4,	attachmentinfo.Uid),
					DbHelper.MakeInParam("@sorttype",		(DbType)SqlDbType.Int,		4,	attachmentinfo.SortType),
					DbHelper.MakeInParam("@sortid",			(DbType)SqlDbType.Int,		4,	attachmentinfo.Sortid),
					DbHelper.MakeInParam("@tid",			(DbType)SqlDbType.Int,		4,	attachmentinfo.Tid),
					DbHelper.MakeInParam("@postdatetime",	(DbType)SqlDbType.DateTime,	8,	DateTime.Parse(attachmentinfo.Postdatetime)),
					DbHelper.MakeInParam("@filename",		(DbType)SqlDbType.VarChar,	100,  attachmentinfo.Filename),
					DbHelper.MakeInParam("@description",	(DbType)SqlDbType.VarChar,	100,  attachmentinfo.Description),
					DbHelper.MakeInParam("@filetype",		(DbType)SqlDbType.VarChar,	50,   attachmentinfo.Filetype),
					DbHelper.MakeInParam("@filesize",		(DbType)SqlDbType.Int,		4,	attachmentinfo.Filesize),
					DbHelper.MakeInParam("@attachment",		(DbType)SqlDbType.VarChar,	100,  attachmentinfo.Attachment)
										};
            // Insertion goes through the prefixed "createattachment" stored procedure. Its scalar
            // result is converted with Utils.StrToInt, which falls back to -1.
            string sql = BaseConfigs.GetTablePrefix + "createattachment";
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.StoredProcedure, sql, parms), -1);
        }

        /// <summary>
        /// 更新附件信息
        /// </summary>
        /// <param name="aidlist"></param>
        /// <param name="tid"></param>
        /// <param name="sortid"></param>
        /// <param name="sorttype"></param>
        /// <returns></returns>
        public int UpdateAttachment(string aidlist, int tid, int sortid, int sorttype)
        {
            DbParameter[] parms ={
					DbHelper.MakeInParam("@tid",			(DbType)SqlDbType.Int,	4,	tid),
					DbHelper.MakeInParam("@sortid",			(DbType)SqlDbType.Int,	4,	sortid),
					DbHelper.MakeInParam("@sorttype",		(DbType)SqlDbType.Int,	4,	sorttype)
				};
            // Every attachment whose aid is in the list is given the same tid, sortid and
            // sorttype. The return value is the number that ExecuteNonQuery reports.
            string sql = string.Format("UPDATE [{0}attachments] SET [tid]=@tid,[sortid]=@sortid,[sorttype]=@sorttype WHERE [aid] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(aidlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);

        }

        /// <summary>
        /// 更新附件信息
        /// </summary>
        /// <param name="tidlist"></param>
        /// <param name="sortid"></param>
        /// <returns></returns>
        public int UpdateAttachmentSort(string tidlist, int sortid)
        {
            DbParameter parms = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            // Unlike UpdateAttachment, rows are selected here by their tid rather than their aid,
            // so every attachment under the listed tids gets the new sortid.
            string sql = string.Format("UPDATE [{0}attachments] SET [sortid]=@sortid WHERE [tid] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(tidlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="aid"></param>
        /// <returns></returns>
        public int DeleteAttachment(int aid)
        {
            DbParameter parms = DbHelper.MakeInParam("@aid", (DbType)SqlDbType.Int, 4, aid);
            string sql = string.Format("DELETE FROM [{0}attachments] WHERE [aid]=@aid", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 按列表删除附件
        /// </summary>
        /// <param name="aidList"></param>
        /// <returns></returns>
        public int DeleteAttachment(string aidList)
        {
            // This overload deletes by an aid list spliced into IN (...) after SafeIdList, whereas
            // the int overload binds a single aid as a parameter.
            string sql = string.Format("DELETE FROM [{0}attachments] WHERE [aid] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(aidList));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 获取附件的详细信息
        /// </summary>
        /// <param name="aid"></param>
        /// <returns></returns>
        public IDataReader GetAttachmentInfo(int aid)
        {
            DbParameter parms = DbHelper.MakeInParam("@aid", (DbType)SqlDbType.Int, 4, aid);
            string sql = string.Format("SELECT TOP 1 * FROM [{0}attachments] WHERE [aid]=@aid", BaseConfigs.GetTablePrefix);
            // A reader is returned, so the caller must close it to release the connection behind
            // it.
            return DbHelper.ExecuteReader(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 获取附件aid
        /// </summary>
        /// <param name="tid"></param>
        /// <returns></returns>
        public DataTable GetAttachmentAid(int tid)
        {
            DbParameter parms = DbHelper.MakeInParam("@tid", (DbType)SqlDbType.Int, 4, tid);
            string sql = string.Format("SELECT [aid],[filename] FROM [{0}attachments]  WHERE [tid]=@tid", BaseConfigs.GetTablePrefix);
            // Only the aid and filename columns are returned, one row per attachment of the given
            // tid. The table is empty when the tid has none.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0];
        }

        /// <summary>
        /// 获取某个信息的附件图片
        /// </summary>
        /// <param name="tid"></param>
        /// <returns></returns>
        public string GetFirstImageAttachByTid(int tid)
        {
            DbParameter parms = DbHelper.MakeInParam("@tid", (DbType)SqlDbType.Int, 4, tid);
            // Only rows whose filetype begins with "image" qualify, such as "image/png". Ordering
            // by aid picks the lowest-numbered one.
            string sql = string.Format("SELECT TOP 1 [aid],[filename] FROM [{0}attachments] WHERE [tid]=@tid AND LEFT([filetype], 5)='image' ORDER BY [aid]", BaseConfigs.GetTablePrefix);
            DataTable dt = DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0];
            // Column index 1 is filename. An empty string is returned when the tid has no image
            // attachment.
            return dt.Rows.Count > 0 ? dt.Rows[0][1].ToString() : "";
        }

        /// <summary>
        /// 获取附件总数
        /// </summary>
        /// <returns></returns>
        public int GetAttachmentCount(string condition)
        {
            // Here condition is a bare predicate with no leading WHERE, because this query adds
            // its own. A SearchAttachment result, which already starts with WHERE, would not fit
            // into this query.
            if (condition == "")
            {
                // An empty condition is replaced by "aid > 0", which matches every row with a
                // positive aid.
                condition = string.Format("[{0}attachments].[aid]>0", BaseConfigs.GetTablePrefix);
            }
            string sql = string.Format("SELECT COUNT([aid]) FROM [{0}attachments] WHERE {1}", BaseConfigs.GetTablePrefix, condition);
            // The COUNT scalar is converted with Utils.StrToInt, which falls back to 0.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql).ToString(), 0);
        }

        /// <summary>
        /// 获取附件总数列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetAttachmentList(int pagesize, int currentpage, string condition)
        {
            // As in GetAttachmentCount, an empty condition becomes "aid > 0" before it is handed
            // to the stored procedure.
            if (condition == "")
            {
                condition = string.Format("[{0}attachments].[aid]>0", BaseConfigs.GetTablePrefix);

            }
            // The stored procedure receives the page size, the current page and the condition
            // text, and the condition is bound with room for 5000 characters.
            DbParameter[] parms = {
					DbHelper.MakeInParam("@pagesize",		(DbType)SqlDbType.Int, 4,		pagesize),
					DbHelper.MakeInParam("@currentpage",	(DbType)SqlDbType.Int, 4,		currentpage),
					DbHelper.MakeInParam("@condition",		(DbType)SqlDbType.VarChar,	5000,   condition)
										};
            string sql = BaseConfigs.GetTablePrefix + "getattachmentlist";
            return DbHelper.ExecuteDataset(CommandType.StoredProcedure, sql, parms).Tables[0];
        }

        /// <summary>
        /// 搜索附件条件
        /// </summary>
        /// <param name="sortid"></param>
        /// <param name="poster"></param>
        /// <param name="filename"></param>
        /// <param name="filetype"></param>
        /// <param name="filesizemin"></param>
        /// <param name="filesizemax"></param>
        /// <param name="postdatetime"></param>
        /// <returns></returns>
        public string SearchAttachment(int sortid, string poster, string filename, string filetype, string filesizemin, string filesizemax, string postdatetime)
        {
            // Appending to the null string yields " WHERE [aid] > 0". Every filter after that is
            // added as " AND ...", so the result always starts with WHERE and suits the {1} slot
            // of GetAttachDataTable or AttachDataBind.
            string condition = null;
            condition += " WHERE [aid] > 0";

            if (sortid != 0)
            {
                // A sortid of 0 means no sort filter is applied.
                condition = condition + " AND [sortid]=" + sortid;
            }
            if (poster != "")
            {
                // The poster filter keeps attachments whose uid belongs to any user whose username
                // contains the text. The text is escaped by QuoteLikeText before it is placed
                // inside the literal.
                condition = condition + " AND [" + BaseConfigs.GetTablePrefix + "attachments].[uid] IN (SELECT [uid] FROM [" + BaseConfigs.GetTablePrefix + "users] WHERE [username] LIKE '%" + QuoteLikeText(poster) + "%')";
            }
            if (filename != "")
            {
                condition = condition + " AND [filename] LIKE '%" + QuoteLikeText(filename) + "%'";
            }
            if (filetype != "")
            {
                condition += " AND (";
                // Each non-blank comma-separated part adds a description LIKE term followed by "
                // OR ". For example, "jpg,gif" builds " AND ( [description] LIKE '%jpg%' OR
                // [description] LIKE '%gif%' OR ", and the next line trims that down.
                foreach (string s in filetype.Split(','))
                {
                    if (s.Trim() != "")
                        condition = condition + " [description] LIKE '%" + QuoteLikeText(s) + "%' OR ";
                }
                // Dropping the last three characters removes the final "OR ", leaving a space
                // before the closing bracket: "... LIKE '%gif%' )".
                condition = condition.Substring(0, condition.Length - 3) + ")";
            }
            if (filesizemin != "")
            {
                // Both size bounds are strict comparisons, so a size equal to either bound is
                // excluded. Text that is not a number falls back to 0 through Utils.StrToInt.
                condition = condition + " AND [filesize]>" + Utils.StrToInt(filesizemin, 0);
            }
            if (filesizemax != "")
            {
                condition = condition + " AND [filesize]<" + Utils.StrToInt(filesizemax, 0);
            }
            if (postdatetime != "")
            {
                // DATEDIFF counts day boundaries from the post date to now, so "7" keeps
                // attachments posted 7 or more days ago.
                condition = condition + " AND DATEDIFF(day,[" + BaseConfigs.GetTablePrefix + "attachments].[postdatetime],GETDATE())>=" + Utils.StrToInt(postdatetime, 0);
            }
            return condition;
        }

        /// <summary>
        /// 获取附件列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetAttachDataTable(string condition)
        {
            // The condition sits between the joins and ORDER BY, so it must be empty or start with
            // WHERE. Because the joins are LEFT joins, attachments with no matching sort or user
            // are kept, with sortname or username set to null. Rows come back newest aid first.
            string sql = string.Format("SELECT [{0}attachments].[aid],[{0}attachments].[sorttype],[{0}attachments].[attachment],[{0}attachments].[filename],[{0}attachments].[filesize],[{0}attachments].[uid],[{0}attachments].[tid],[{0}attachments].[postdatetime],[{0}sorts].[sortname],[{0}users].[username] FROM [{0}attachments] LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}attachments].[sortid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}attachments].[uid] {1} ORDER BY [{0}attachments].[aid] DESC", BaseConfigs.GetTablePrefix, condition);
            return DbHelper.ExecuteDataset(sql).Tables[0];
        }

        /// <summary>
        /// 附件绑定
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public string AttachDataBind(string condition)
        {
            // Builds the same query as GetAttachDataTable with the sortid column added, and
            // returns the SQL text instead of running it.
            string sql = string.Format("SELECT [{0}attachments].[aid],[{0}attachments].[sortid],[{0}attachments].[sorttype],[{0}attachments].[attachment],[{0}attachments].[filename],[{0}attachments].[filesize],[{0}attachments].[uid],[{0}attachments].[tid],[{0}attachments].[postdatetime],[{0}sorts].[sortname],[{0}users].[username] FROM [{0}attachments] LEFT JOIN [{0}sorts] ON [{0}sorts].[id]=[{0}attachments].[sortid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}attachments].[uid] {1} ORDER BY [{0}attachments].[aid] DESC", BaseConfigs.GetTablePrefix, condition);
            return sql;
        }

        /// <summary>
        /// 删除无用附件
        /// </summary>
        /// <returns></returns>
        public int CleanAttachment()
        {
            // Removes every attachment row whose sortid is 0, that is, every row not assigned to a
            // sort. The return value is the count that ExecuteNonQuery reports.
            string sql = string.Format("DELETE FROM [{0}attachments] WHERE [sortid]=0", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 更新新闻文章路径
        /// </summary>
        public void UpdateNewsAttachmentPath()
        {
            // The method opens its own connection and passes the transaction to every DbHelper
            // call, so all row rewrites commit together or not at all.
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            SqlTransaction trans = conn.BeginTransaction();
            try
            {
                // Every id and content pair is loaded into memory before any row is updated.
                DataTable dt = DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("SELECT [id],[content] FROM [{0}news] ORDER BY [id] DESC", BaseConfigs.GetTablePrefix)).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    // The stored content is rewritten by Utils.UpdateContentAtPath against the
                    // current web path, then written back to the same id. The new content is bound
                    // as an NText parameter, while the id is spliced in as text.
                    string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);
                    DbParameter parms = DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, content);
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, string.Format("UPDATE [{0}news] SET [content]=@content WHERE [id]={1}", BaseConfigs.GetTablePrefix, dr["id"].ToString()), parms);
                }
                // Commit runs only after every row has been updated.
                trans.Commit();
            }
            catch
            {
                // Any failure rolls back every update made in this call. The exception is not
                // rethrown, so the caller returns normally either way.
                trans.Rollback();
            }
            finally
            {
                trans.Dispose();
            }
            // The connection is closed after the transaction has been disposed, on both the commit
            // path and the rollback path.
            conn.Close();
        }
        /// <summary>
        /// 更新产品路径
        /// </summary>
        public void UpdateProductAttachmentPath()
        {
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            SqlTransaction trans = conn.BeginTransaction();
            try
            {
                // Follows the same steps as UpdateNewsAttachmentPath but on the products content
                // column. Here each UPDATE is run through ExecuteDataset inside the same
                // transaction.
                DataTable dt = DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("SELECT [id],[content] FROM [{0}products] ORDER BY [id] DESC", BaseConfigs.GetTablePrefix)).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);
                    DbParameter parms = DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, content);
                    DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("UPDATE [{0}products] SET [content]=@content WHERE [id]={1}", BaseConfigs.GetTablePrefix, dr["id"].ToString()), parms);
                }
                trans.Commit();
            }
            catch
            {
                trans.Rollback();
            }
            finally
            {
                trans.Dispose();
            }
            conn.Close();
        }
        /// <summary>
        /// 更新公共信息路径
        /// </summary>
        public void UpdateInstrAttachmentPath()
        {
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            SqlTransaction trans = conn.BeginTransaction();
            try
            {
                // The instr table is keyed by sortid rather than id, so both the SELECT and the
                // UPDATE match rows on sortid.
                DataTable dt = DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("SELECT [sortid],[content] FROM [{0}instr] ORDER BY [sortid] DESC", BaseConfigs.GetTablePrefix)).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);
                    DbParameter parms = DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, content);
                    DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("UPDATE [{0}instr] SET [content]=@content WHERE [sortid]={1}", BaseConfigs.GetTablePrefix, dr["sortid"].ToString()), parms);
                }
                trans.Commit();
            }
            catch
            {
                trans.Rollback();
            }
            finally
            {
                trans.Dispose();
            }
            conn.Close();
        }
        /// <summary>
        /// 更新广告路径
        /// </summary>
        public void UpdateAdvsAttachmentPath()
        {
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            SqlTransaction trans = conn.BeginTransaction();
            try
            {
                // For advertisements the rewritten column is "code", while the parameter keeps the
                // name @content.
                DataTable dt = DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("SELECT [id],[code] FROM [{0}advertisements] ORDER BY [id] DESC", BaseConfigs.GetTablePrefix)).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    string content = Utils.UpdateContentAtPath(dr["code"].ToString(), BaseConfigs.GetWebpath);
                    DbParameter parms = DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, content);
                    DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("UPDATE [{0}advertisements] SET [code]=@content WHERE [id]={1}", BaseConfigs.GetTablePrefix, dr["id"].ToString()), parms);
                }
                trans.Commit();
            }
            catch
            {
                trans.Rollback();
            }
            finally
            {
                trans.Dispose();
            }
            conn.Close();
        }
        /// <summary>
        /// 更新职位路径
        /// </summary>
        public void UpdateJobAttachmentPath()
        {
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            SqlTransaction trans = conn.BeginTransaction();
            try
            {
                // Follows the same steps for the jobs content column: all rows are rewritten
                // inside one transaction, and all of them are rolled back if any step fails.
                DataTable dt = DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("SELECT [id],[content] FROM [{0}jobs] ORDER BY [id] DESC", BaseConfigs.GetTablePrefix)).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    string content = Utils.UpdateContentAtPath(dr["content"].ToString(), BaseConfigs.GetWebpath);
                    DbParameter parms = DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, content);
                    DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("UPDATE [{0}jobs] SET [content]=@content WHERE [id]={1}", BaseConfigs.GetTablePrefix, dr["id"].ToString()), parms);
                }
                trans.Commit();
            }
            catch
            {
                trans.Rollback();
            }
            finally
            {
                trans.Dispose();
            }
            conn.Close();
        }
        /// <summary>
        /// 更新留言路径
        /// </summary>
        public void UpdateLiuyanAttachmentPath()
        {
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            SqlTransaction trans = conn.BeginTransaction();
            try
            {
                // For liuyans the rewritten column is "reply", and each row is matched back by its
                // id.
                DataTable dt = DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("SELECT [id],[reply] FROM [{0}liuyans] ORDER BY [id] DESC", BaseConfigs.GetTablePrefix)).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    string content = Utils.UpdateContentAtPath(dr["reply"].ToString(), BaseConfigs.GetWebpath);
                    DbParameter parms = DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, content);
                    DbHelper.ExecuteDataset(trans, CommandType.Text, string.Format("UPDATE [{0}liuyans] SET [reply]=@content WHERE [id]={1}", BaseConfigs.GetTablePrefix, dr["id"].ToString()), parms);
                }
                trans.Commit();
            }
            catch
            {
                trans.Rollback();
            }
            finally
            {
                trans.Dispose();
            }
            conn.Close();
        }

        /// <summary>
        /// 转义单引号以放入SQL字符串常量
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string QuoteLikeText(string text)
        {
            // Utils.RegEsc is applied first. Any single quote in its result is then doubled so the
            // text can sit inside a '...' SQL literal, so O'Neil becomes O''Neil. A null result is
            // returned unchanged.
            string escaped = Utils.RegEsc(text);
            return escaped == null ? escaped : escaped.Replace("'", "''");
        }


        #endregion

        #region Backup/Statistics

        /// <summary>
        /// 获取统计表的数据
        /// </summary>
        /// <returns></returns>
        public DataRow GetStatisticsRow()
        {
            string sql = string.Format("SELECT TOP 1 * FROM [{0}statistics]", BaseConfigs.GetTablePrefix);
            // Only the first row of the statistics table is returned, and the table must hold at
            // least one row, because Rows[0] on an empty table throws.
            return DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0];
        }

        /// <summary>
        /// 更新统计表中totalusers的设置
        /// </summary>
        /// <param name="dr"></param>
        public void SaveStatisticsRow(DataRow dr)
        {
            // The totalusers value is read back as text and parsed with int.Parse, so a null or
            // non-integer value throws before any SQL runs.
            DbParameter[] parms = 
				{				
					DbHelper.MakeInParam("@totalusers",	(DbType)SqlDbType.Int,	4,  int.Parse(dr["totalusers"].ToString()))
				};
            // The UPDATE has no WHERE clause, so it writes totalusers to every row of the
            // statistics table, and no other column of the DataRow is saved.
            string sql = string.Format("UPDATE [{0}statistics] SET [totalusers]=@totalusers", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        #endregion
    }
}
