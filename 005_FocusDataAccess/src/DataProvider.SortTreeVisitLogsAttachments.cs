/*
 * Reads and writes an OLE DB (Access/Jet) database through DbHelper for four areas: the section
 * tree in the sorts table, the admin visit log, database maintenance (compact, backup, restore,
 * raw SQL) and attachment types and records. Every table name is built from
 * Config.BaseConfigs.GetTablePrefix plus a fixed name. Some methods only return SQL text or WHERE
 * fragments for callers to run or pass on: GetSortTree, DelVisitLogCondition, SearchVisitLog and
 * GetAttchTypeSql. Fragments from DelVisitLogCondition and SearchVisitLog are meant for the
 * condition overloads of DeleteVisitLogs, GetVisitLogList and GetVisitLogCount. Paging avoids
 * OFFSET by taking TOP rows below the smallest id of earlier pages, and comma-separated id lists
 * are checked by IsIdList before they go into IN clauses.
 */
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using Focus.DataBase;
using Focus.Common;
using Focus.Data.Access;
using Focus.Entity;


namespace Focus.Data.Access
{
    public partial class DataProvider : IDataProvider
    {

        /// <summary>
        /// 获得所有栏目
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetSortTable()
        {
            // The sorts table is joined to itself under the alias temptb so each row carries its
            // parent's sortname as parentname. Both joins are LEFT joins, so top-level sections
            // whose parentid matches no row, and sections with no matching sorttype, still appear
            // with null columns.
            string sqlcomm = string.Format("SELECT [{0}sorts].*, [temptb].[sortname] AS [parentname],[{0}sorttype].[typename],[{0}sorttype].[managepage],[{0}sorttype].[listpage],[{0}sorttype].[viewpage] FROM ([{0}sorts] LEFT JOIN [{0}sorts] AS [temptb] ON [temptb].[id]=[{0}sorts].[parentid]) LEFT JOIN [{0}sorttype] ON [{0}sorttype].[id]=[{0}sorts].[typeid]  ORDER BY [{0}sorts].[displayorder] ASC", Config.BaseConfigs.GetTablePrefix);
            // DbHelper returns a DataSet; the single SELECT fills only the first table.
            return DbHelper.ExecuteDataset(CommandType.Text, sqlcomm).Tables[0];
        }

        /// <summary>
        /// 获得栏目类型树的SQL语句
        /// </summary>
        /// <returns></returns>
        public string GetSortTree()
        {
            // Only builds the query; the caller runs it. It selects just id, sortname and
            // parentid, which is enough to link each node to its parent.
            string sqlComm = string.Format("SELECT [id],[sortname],[parentid] FROM [{0}sorts] ORDER BY [displayorder] ASC",Config.BaseConfigs.GetTablePrefix);
            return sqlComm;
        }

        /// <summary>
        /// 获得指定条件栏目类型树的SQL语句
        /// </summary>
        /// <returns></returns>
        public string GetSortTree(string condition)
        {
            // Only the empty string is replaced, so that the WHERE clause still has an expression.
            // A null condition is not replaced and is formatted as empty text.
            if (condition == "")
            {
                condition = "[id]>0";
            }
            // The condition is inserted verbatim as SQL, so the caller must pass a complete
            // boolean expression over sorts columns.
            string sqlComm = string.Format("SELECT [id],[sortname],[parentid] FROM [{0}sorts] WHERE {1} ORDER BY [displayorder] ASC",Config.BaseConfigs.GetTablePrefix, condition);
            return sqlComm;
        }

        /// <summary>
        /// 获得当栏目的父ID
        /// </summary>
        /// <param name="id">栏目id</param>
        /// <returns></returns>
        public int GetSortParentidById(int id)
        {
            // Size 4 matches a 32-bit integer; the same pattern is used for every integer
            // parameter below.
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlComm = string.Format("SELECT TOP 1 [parentid] FROM [{0}sorts] WHERE [id]=@id", Config.BaseConfigs.GetTablePrefix);
            // The first column of the first row is converted to int, giving the parent id of the
            // section.
            return System.Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, sqlComm, inParam));

        }

        /// <summary>
        /// 获得栏目信息
        /// </summary>
        /// <param name="id">栏目id</param>
        /// <returns></returns>
        public System.Data.DataRow GetSort(int id)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlComm = string.Format("SELECT TOP 1 * FROM [{0}sorts] WHERE [id]=@id",Config.BaseConfigs.GetTablePrefix);
            // DataRowCollection throws IndexOutOfRangeException on Rows[0] when no section has
            // this id, so callers should pass an existing id.
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0].Rows[0];

        }

        /// <summary>
        /// 获得最大首页显示排序ID
        /// </summary>
        /// <returns></returns>
        public int GetSortMaxDisplayOrder()
        {
            string sqlComm = string.Format("SELECT MAX(displayorder) FROM [{0}sorts]",Config.BaseConfigs.GetTablePrefix);
            // Returns one more than the current largest displayorder, so a new section can be
            // placed last: with a maximum of 7 the result is 8. Utils.StrToInt is given 0 as its
            // fallback value.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sqlComm).Tables[0].Rows[0][0], 0) + 1;
        }

        /// <summary>
        /// 获得分类最大前台显示排序ID
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetSortMaxDisplayOrder(int parentid)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@parentid", (DbType)OleDbType.Integer, 4, parentid);
            // Unlike the overload without arguments, this returns the raw one-cell table and adds
            // nothing. When the parent has no children, SQL MAX over no rows yields NULL, so the
            // cell holds DBNull.
            string sqlComm = string.Format("SELECT MAX([displayorder]) FROM [{0}sorts]  WHERE [parentid]=@parentid",Config.BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0];

        }

        /// <summary>
        /// 获得指定分类的栏目ID列表
        /// </summary>
        /// <param name="parentid">栏目父ID</param>
        /// <returns>指定分类的栏目ID列表</returns>
        public System.Data.DataTable GetIdInSortByParentid(int parentid)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@parentid", (DbType)OleDbType.Integer, 4, parentid);
            // Child ids come back in display order, the same order the tree queries use.
            string sqlComm = string.Format("SELECT [id] FROM [{0}sorts] WHERE [parentid]=@parentid ORDER BY [displayorder] ASC", Config.BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0];
        }

        /// <summary>
        /// 获得路径。
        /// </summary>
        /// <param name="id">栏目ID.</param>
        /// <returns>路径.</returns>
        public string GetPathList(int id)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            // Throws on Rows[0] when the id does not exist. A NULL pathlist becomes an empty
            // string through DBNull.ToString.
            string sqlComm = string.Format("SELECT TOP 1 [pathlist] FROM [{0}sorts] WHERE  [id]=@id",Config.BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0].Rows[0][0].ToString();
        }


        /// <summary>
        /// 获得栏目发布扩展，主要是是否需要附件的属性
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns></returns>
        public string GetSortAttachments(int id)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            // Returns the raw attachments column of the section as text; the same missing-row and
            // NULL behaviour as GetPathList applies.
            string sqlComm = string.Format("SELECT TOP 1 [attachments] FROM [{0}sorts] WHERE [id]=@id",Config.BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0].Rows[0][0].ToString();

        }

        /// <summary>
        /// 指定的栏目是否系统栏目
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns></returns>
        public bool IsSystemSort(int id)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            // True only when a row with this id exists and its system column equals 1. A missing
            // id and a non-system section both give false.
            string sqlComm = string.Format("SELECT TOP 1 * FROM [{0}sorts] WHERE [system]=1 AND [id]=@id", Config.BaseConfigs.GetTablePrefix);
            return (DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0].Rows.Count > 0);
        }

        /// <summary>
        /// 添加访问日志
        /// </summary>
        /// <param name="uid">管理员id</param>
        /// <param name="username">管理员名称</param>
        /// <param name="groupid">管理员组id</param>
        /// <param name="grouptitle">管理员组名称</param>
        /// <param name="ip">管理员登录Ip</param>
        /// <param name="actions">执行动作</param>
        /// <param name="others">详细信息</param>
        /// <param name="state">状态</param>
        public void AddVisitLog(int uid, string username, int groupid, string grouptitle, string ip, string actions, string others, string state)
        {
            // OleDb binds parameters by position, not by name, so this array must stay in the same
            // order as the VALUES list below. The VarChar sizes are 50, 50, 15, 100, 200 and 30.
            // The ip size of 15 fits a dotted IPv4 address such as 255.255.255.255.
            System.Data.Common.DbParameter[] inParams = {
                                  DbHelper.MakeInParam("@uid", (DbType)OleDbType.Integer, 4, uid),
                                  DbHelper.MakeInParam("@username", (System.Data.DbType)OleDbType.VarChar, 50, username),
                                  DbHelper.MakeInParam("@groupid", (DbType)OleDbType.Integer, 4, groupid),
                                  DbHelper.MakeInParam("@grouptitle", (System.Data.DbType)OleDbType.VarChar, 50, grouptitle),
                                  DbHelper.MakeInParam("@ip", (System.Data.DbType)OleDbType.VarChar, 15, ip),
                                  DbHelper.MakeInParam("@actions", (System.Data.DbType)OleDbType.VarChar, 100, actions),
                                  DbHelper.MakeInParam("@others", (System.Data.DbType)OleDbType.VarChar, 200, others),
                                  DbHelper.MakeInParam("@state", (System.Data.DbType)OleDbType.VarChar, 30, state)					
                                                             };
            // postdatetime is not in the column list; SearchVisitLog and DelVisitLogCondition
            // later filter on it.
            string sqlComm = string.Format("INSERT INTO [{0}adminvisitlog] ([uid],[username],[groupid],[grouptitle],[ip],[actions],[others],[state]) VALUES (@uid,@username,@groupid,@grouptitle,@ip,@actions,@others,@state)",Config.BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm, inParams);
        }

        /// <summary>
        /// 删除所有访问日志
        /// </summary>
        public void DeleteVisitLogs()
        {
            // No WHERE clause, so every row in the log table is removed.
            string sqlComm = string.Format("DELETE FROM [{0}adminvisitlog]",Config.BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm);
        }

        /// <summary>
        /// 删除指定条件访问日志
        /// </summary>
        public void DeleteVisitLogs(string condition)
        {
            // The condition is appended verbatim after WHERE. It is normally the fragment from
            // DelVisitLogCondition, which can be null, so callers check for null before calling.
            string sqlComm = string.Format("DELETE FROM [{0}adminvisitlog] WHERE {1}",Config.BaseConfigs.GetTablePrefix, condition);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm);
        }

        /// <summary>
        /// 删除访问日志的SQL条件语句
        /// </summary>
        /// <param name="deletemod">删除模式{chkall、deleteNum、deleteFrom}</param>
        /// <param name="visitid">管理员访问ID列表，仅模式=chkall有效，用","分开</param>
        /// <param name="deletenum">删除几天前的，仅模式=deleteNum有效</param>
        /// <param name="deletefrom">删除时间段，仅模式=deleteFrom有效</param>
        /// <returns></returns>
        public string DelVisitLogCondition(string deletemod, string visitid, string deletenum, string deletefrom)
        {
            // Stays null when deletemod matches none of the three cases or when the input for the
            // chosen mode fails its check. Callers treat null as nothing to delete.
            string sqlComm = null;
            System.DateTime deletefromDate;
            switch (deletemod)
            {
                case "chkall":
                    // The id list must pass IsIdList, so only digits, commas and spaces reach the
                    // IN list. For example, "3, 7,12" gives " [visitid] IN(3, 7,12)".
                    if (visitid != "" && IsIdList(visitid))
                        sqlComm = " [visitid] IN(" + visitid + ")";
                    break;
                case "deleteNum":
                    // Keeps the newest N entries and deletes the rest: with deletenum "100", every
                    // row whose visitid is not among the 100 highest visitids matches.
                    if (deletenum != "" && Utils.IsNumeric(deletenum))
                    {
                        sqlComm = " [visitid] NOT IN (SELECT TOP "
                          + deletenum + " [visitid] FROM [" + Config.BaseConfigs.GetTablePrefix + "adminvisitlog] ORDER BY [visitid] DESC)";
                    }
                    break;
                case "deleteFrom":
                    // TryParse only validates the text. The original string, not the parsed value,
                    // is placed between # marks, which is how Jet SQL writes date literals, so
                    // entries before that moment match.
                    if (deletefrom != "" && System.DateTime.TryParse(deletefrom, out deletefromDate))
                        sqlComm = " [postdatetime]<#" + deletefrom + "#";
                    break;
            }
            return sqlComm;
        }

        /// <summary>
        /// 获得访问日志列表
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="currentpage">当前页</param>
        /// <returns></returns>
        public System.Data.DataTable GetVisitLogList(int pagesize, int currentpage)
        {
            // Number of rows on the earlier pages: with pagesize 20 and currentpage 3, startIndex
            // is 40. currentpage is expected to be 1 or more.
            int startIndex = (currentpage - 1) * pagesize;
            string sqlComm = "";
            // The first page needs no skipping, so a plain TOP over the newest ids is enough.
            if (currentpage == 1)
            {
                sqlComm = string.Format("SELECT TOP {1} * FROM [{0}adminvisitlog] ORDER BY [visitid] DESC", Config.BaseConfigs.GetTablePrefix, pagesize.ToString());
                return DbHelper.ExecuteDataset(CommandType.Text, sqlComm).Tables[0];
            }
            else
            {
                // Jet has no OFFSET. The inner TOP 40 takes the 40 newest visitids, MIN gives the
                // smallest of them, and the outer TOP 20 returns the next 20 rows with a lower
                // visitid. This relies on visitid being unique and growing with each insert.
                sqlComm = string.Format("SELECT TOP {1} * FROM [{0}adminvisitlog] WHERE [visitid] < (SELECT MIN([visitid]) FROM (SELECT TOP {2} [visitid] FROM [{0}adminvisitlog] ORDER BY [visitid] DESC) AS tblTmp ) ORDER BY [visitid] DESC", Config.BaseConfigs.GetTablePrefix, pagesize.ToString(), startIndex.ToString());
                return DbHelper.ExecuteDataset(CommandType.Text, sqlComm).Tables[0];
            }
        }

        /// <summary>
        /// 获得访问日志列表
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="currentpage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public System.Data.DataTable GetVisitLogList(int pagesize, int currentpage, string condition)
        {
            // Same paging as the overload above, with condition applied to every query.
            int startIndex = (currentpage - 1) * pagesize;
            string sqlComm = "";
            if (currentpage == 1)
            {
                sqlComm = string.Format("SELECT TOP {1} * FROM [{0}adminvisitlog] WHERE {2} ORDER BY [visitid] DESC", Config.BaseConfigs.GetTablePrefix, pagesize.ToString(), condition);
                return DbHelper.ExecuteDataset(CommandType.Text, sqlComm).Tables[0];
            }
            // {3} appears twice, so that both the skipped rows and the returned rows come from the
            // same filtered set. Otherwise a page could be skipped or repeated.
            sqlComm = "SELECT TOP {1} * FROM [{0}adminvisitlog] " +
                              " WHERE [visitid] < (SELECT MIN([visitid])" +
                              "  FROM (SELECT TOP {2} [visitid] FROM [{0}adminvisitlog] WHERE {3} ORDER BY [visitid] DESC) AS tblTmp ) AND {3} ORDER BY [visitid] DESC";
            // pagesize + "" and startIndex + "" turn the numbers into text for string.Format,
            // matching ToString in the other overload.
            object[] myObjArray = { Config.BaseConfigs.GetTablePrefix, pagesize + "", startIndex + "", condition };
            sqlComm = string.Format(sqlComm, myObjArray);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm).Tables[0];
        }

        /// <summary>
        /// 获得访问日志总数
        /// </summary>
        /// <returns></returns>
        public int GetVisitLogCount()
        {
            string sqlComm = string.Format("SELECT COUNT(visitid) FROM [{0}adminvisitlog]", Config.BaseConfigs.GetTablePrefix);
            // COUNT returns a single cell, which is converted through its string form.
            return System.Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sqlComm).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 获得访问日志总数
        /// </summary>
        /// <returns></returns>
        public int GetVisitLogCount(string condition)
        {
            // Unlike GetAttachmentCount, an empty condition is not replaced, so callers must pass
            // a non-empty expression such as the one from SearchVisitLog.
            return System.Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, "SELECT COUNT(visitid) FROM [" + Config.BaseConfigs.GetTablePrefix + "adminvisitlog] WHERE " + condition).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 组织搜索访问日志的Sql语句
        /// </summary>
        /// <param name="postdatetimeStart">时间起</param>
        /// <param name="postdatetimeEnd">时间止</param>
        /// <param name="Username">用户名称</param>
        /// <param name="others">详细信息</param>
        /// <returns></returns>
        public string SearchVisitLog(System.DateTime postdatetimeStart, System.DateTime postdatetimeEnd, string Username, string others)
        {
            string sqlComm = null;
            // null plus a string yields " [visitid]>0". This base condition lets each later clause
            // start with " And".
            sqlComm = sqlComm + " [visitid]>0";

            if (postdatetimeStart.ToString() != "")
                sqlComm = sqlComm + " And [postdatetime]>=#" + postdatetimeStart + "#";

            if (postdatetimeEnd.ToString() != "")
            {
                // One day is added to the end date, so when the end is given as a midnight date,
                // entries from the whole of that day are included.
                sqlComm = sqlComm + " And [postdatetime]<=#" + postdatetimeEnd.AddDays(1).ToString() + "#";
            }
            if (others != "")
            {
                // The text goes through Utils.RegEsc, then each single quote is doubled so it
                // stays inside the quoted SQL literal. The LIKE with % on both sides matches the
                // text anywhere in others.
                sqlComm = sqlComm + " And [others] LIKE '%" + Utils.RegEsc(others).Replace("'", "''") + "%'";
            }
            if (Username != "")
            {
                sqlComm = sqlComm + " And (";
                // The names are split on commas, and each non-blank name becomes its own LIKE
                // test, joined with OR. For example, "ann,bob" gives " And ( [username] like
                // '%ann%' OR  [username] like '%bob%' )".
                string[] tempusernameArr = Username.Split(',');
                foreach (string tempusername in tempusernameArr)
                {
                    if (tempusername.Trim() != "")
                        sqlComm = sqlComm + " [username] like '%" + Utils.RegEsc(tempusername).Replace("'", "''") + "%' OR ";
                }
                // Each appended test ends in "OR ", so trimming three characters removes the last
                // OR before the closing parenthesis is added.
                sqlComm = sqlComm.Substring(0, sqlComm.Length - 3) + ")";
            }
            return sqlComm;
        }



        /// <summary>
        /// 压缩数据库Access
        /// </summary>
        public void ShrinkDataBase()
        {
            // Physical path of the live database file, from the web root plus the configured
            // database path.
            string accessDataBasePath = Utils.GetMapPath(Config.BaseConfigs.GetWebpath + Config.BaseConfigs.GetDbPath);
            // The compacted copy is first written to this temporary folder.
            string dbFilePath = Utils.GetMapPath(Config.BaseConfigs.GetWebpath + "cache/temp/");
            if (!System.IO.File.Exists(accessDataBasePath))
            {
                throw new System.Exception("目标数据库不存在,无法压缩");
            }
            else
            {
                if (!System.IO.Directory.Exists(dbFilePath))
                    Utils.CreateDir(dbFilePath);
                // Compacting cannot write to a destination file that already exists, so any copy
                // left from an earlier run is deleted first.
                if (System.IO.File.Exists(dbFilePath + System.IO.Path.GetFileName(accessDataBasePath)))
                {
                    System.IO.File.Delete(dbFilePath + System.IO.Path.GetFileName(accessDataBasePath));
                }
                // The destination is given as a Jet 4.0 connection string pointing at the
                // temporary copy, which keeps the original file name.
                string mstrDestName = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbFilePath + System.IO.Path.GetFileName(accessDataBasePath);
                JRO.JetEngineClass jro = new JRO.JetEngineClass();
                // Reads the live database through its configured connection string and writes the
                // compacted result to the temporary file.
                jro.CompactDatabase(Config.BaseConfigs.GetDBConnectString, mstrDestName);
                // The compacted copy overwrites the original and is then deleted, so only the
                // original path remains. The copy must come before the delete.
                System.IO.File.Copy(dbFilePath + System.IO.Path.GetFileName(accessDataBasePath), accessDataBasePath, true);
                System.IO.File.Delete(dbFilePath + System.IO.Path.GetFileName(accessDataBasePath));
            }
        }

        /// <summary>
        /// 清空数据库Access
        /// </summary>
        public void ClearDBLog()
        {
        }

        /// <summary>
        /// 执行SQL
        /// </summary>
        /// <param name="sql">SQL语句</param>
        public string RunSql(string sql)
        {
            string resultstr = string.Empty;
            // An empty sql returns an empty string and opens no connection.
            if (sql != "")
            {
                System.Data.OleDb.OleDbConnection dbConn;
                dbConn = new System.Data.OleDb.OleDbConnection(Focus.DataBase.DbHelper.ConnectionString);
                dbConn.Open();
                // The input may hold several statements separated by the literal marker <SQL>.
                // Each one runs in its own transaction, so a failing statement does not stop the
                // ones after it.
                string[] sqlArr = Utils.SplitString(sql, "<SQL>");
                foreach (string sqlstr in sqlArr)
                {
                    //这里加事务
                    using (System.Data.OleDb.OleDbTransaction Transaction = dbConn.BeginTransaction())
                    {
                        try
                        {
                            Focus.DataBase.DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr);
                            Transaction.Commit();//提交
                        }
                        catch (System.Exception ex)
                        {
                            Transaction.Rollback();//回滚
                            // The error text is cleaned so it stays on one line: single quotes
                            // become spaces, backslashes become slashes, and line breaks are
                            // written as escaped text. Each failure ends in <br>, so an empty
                            // result means every statement succeeded.
                            string tempstr = ex.Message.Replace("'", " ");
                            tempstr = tempstr.Replace(@"\", "/");
                            tempstr = tempstr.Replace("\r\n", @"\r\n");
                            tempstr = tempstr.Replace("\r", @"\r");
                            tempstr = tempstr.Replace("\n", @"\n");
                            resultstr = resultstr + tempstr + "<br>";
                        }
                    }
                }
                dbConn.Close();
            }
            return resultstr;
        }

        /// <summary>
        /// 获取数据库剩余空间
        /// <para>适用于虚拟主机</para>
        /// </summary>
        public long GetDbSpace()
        {

            // Webspace is read as megabytes and converted to bytes: a value of 100 gives
            // 104857600.
            long webspace = long.Parse(Config.GeneralConfigs.GetConfig().Webspace.ToString()) * 1024 * 1024;
            if (webspace > 0)
            {
                // Remaining space is the quota minus the size of the web folder plus the database
                // file. With a 100 MB quota and a 60 MB folder that includes a 10 MB database,
                // this gives 50 MB, so the database does not count against the quota.
                return webspace - Utils.DirSize(Config.BaseConfigs.GetWebpath) + Utils.GetFileSize(Config.BaseConfigs.GetWebpath + Config.BaseConfigs.GetDbPath);
            }
            else
            {
                // -1 means no quota is set, because Webspace is 0 or less.
                return -1;
            }
        }

        /// <summary>
        /// 获得数据库文件大小
        /// </summary>
        /// <returns></returns>
        public long GetDbSize()
        {
            // Same path as GetDbSpace uses for the database file; the size comes from
            // Utils.GetFileSize.
            return Utils.GetFileSize(Config.BaseConfigs.GetWebpath + Config.BaseConfigs.GetDbPath);
        }

        /// <summary>
        /// 恢复数据库（Access）
        /// </summary>
        /// <param name="backupfile">备份文件名</param>
        public string RestoreDatabase(string backupfile)
        {

            // Backups are read from the backup folder under the web root, the same folder
            // BackUpDatabase writes to.
            string backuppath = Utils.GetMapPath(Config.BaseConfigs.GetWebpath + "backup/");
            string databasepath = System.IO.Path.GetDirectoryName(Utils.GetMapPath(Config.BaseConfigs.GetWebpath + Config.BaseConfigs.GetDbPath));
            // IsPathInFolder rejects names such as ..\other that resolve outside the backup
            // folder. Those names, and files that do not exist, both return the same message
            // without touching the database.
            if (!IsPathInFolder(backuppath + backupfile, backuppath) || !System.IO.File.Exists(backuppath + backupfile))
            {
                return "备份文件已不存在。";
            }
            try
            {
                if (!System.IO.Directory.Exists(databasepath))
                    Utils.CreateDir(databasepath);
                Zips zp = new Zips();
                // Extracts the archive into the folder that holds the database file.
                zp.UnZipFile(backuppath + backupfile, databasepath);
            }
            catch (System.Exception ex)
            {
                // The same cleaning as in BackUpDatabase: quotes become spaces, line feeds become
                // spaces and backslashes become slashes. The caller gets this message, and an
                // empty string on success.
                string tempstr = ex.Message.Replace("'", " ");
                tempstr = tempstr.Replace("\n", " ");
                tempstr = tempstr.Replace(@"\", "/");
                return tempstr;
            }
            return string.Empty;

        }

        /// <summary>
        /// 备份数据库（Access）
        /// 将数据库文件压缩为带时间戳的zip备份文件，保存到备份路径下。
        /// </summary>
        public string BackUpDatabase()
        {
            string backuppath = Utils.GetMapPath(Config.BaseConfigs.GetWebpath + "backup/");
            string databasepath = Utils.GetMapPath(Config.BaseConfigs.GetWebpath + Config.BaseConfigs.GetDbPath);
            if (!System.IO.File.Exists(databasepath))
            {
                return "数据库文件已不存在。";
            }
            try
            {

                if (!System.IO.Directory.Exists(backuppath))
                    Utils.CreateDir(backuppath);
                // Name pattern: the database file name without extension, an underscore, a
                // 14-digit local timestamp (year to second), then .zip.config. Two backups made in
                // the same second get the same name.
                string backupfilename = System.IO.Path.GetFileNameWithoutExtension(databasepath) + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".zip.config";
                Zips zp = new Zips();
                // Compresses the live database file into the backup folder.
                zp.ZipFileMain(databasepath, backuppath + backupfilename);
            }
            catch (System.Exception ex)
            {
                string tempstr = ex.Message.Replace("'", " ");
                tempstr = tempstr.Replace("\n", " ");
                tempstr = tempstr.Replace(@"\", "/");
                return tempstr;
            }
            return string.Empty;
        }


        /// <summary>
        /// 添加附件类型
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="maxsize"></param>
        /// <param name="type"></param>
        public void AddAttchType(string extension, string maxsize, string type)
        {
            // maxsize arrives as a string but is declared as an Integer parameter, so it must hold
            // a whole number in text form. The array order matches the VALUES order, because OleDb
            // binds parameters by position.
            System.Data.Common.DbParameter[] inParams = {
				DbHelper.MakeInParam("@extension", (System.Data.DbType)OleDbType.VarChar, 256, extension),
                DbHelper.MakeInParam("@maxsize", (DbType)OleDbType.Integer, 4, maxsize),
                DbHelper.MakeInParam("@type", (System.Data.DbType)OleDbType.VarChar, 20, type)
                                                        };
            string sqlComm = string.Format("INSERT INTO [{0}attachtypes] ([extension],[maxsize],[type]) VALUES (@extension,@maxsize,@type)",Config.BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm, inParams);
        }


        /// <summary>
        /// 修改附件类型
        /// </summary>
        /// <param name="extension">附件类型名称</param>
        /// <param name="maxsize">大小</param>
        /// <param name="id">ID</param>
        public void UpdateAttchType(string extension, string maxsize, int id)
        {
            // Position matters here too: @extension and @maxsize fill the SET list, and @id comes
            // last for the WHERE clause.
            System.Data.Common.DbParameter[] inParams = {
				DbHelper.MakeInParam("@extension", (System.Data.DbType)OleDbType.VarChar, 256, extension),
                DbHelper.MakeInParam("@maxsize", (DbType)OleDbType.Integer, 4, maxsize),
                DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id)
                                                        };
            // type is not changed; only extension and maxsize are updated.
            string sqlComm = string.Format("UPDATE [{0}attachtypes] SET [extension]=@extension ,[maxsize]=@maxsize WHERE [id]=@id",Config.BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm, inParams);
        }


        /// <summary>
        /// 删除附件类型
        /// </summary>
        /// <param name="attchtypeidlist">附件类型ID列表</param>
        public void DeleteAttchType(string attchtypeidlist)
        {
            // A list that fails IsIdList (empty, null, or containing anything besides digits,
            // commas and spaces) is silently ignored.
            if (!IsIdList(attchtypeidlist))
                return;
            string sqlComm = string.Format("DELETE FROM [{0}attachtypes] WHERE [id] IN ({1})",Config.BaseConfigs.GetTablePrefix, attchtypeidlist);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm);
        }

        /// <summary>
        /// 获得附件类型
        /// </summary>
        public System.Data.DataTable GetAttachmentType()
        {
            // Starts as an empty table without columns, which is what callers get when DbHelper
            // returns no DataSet.
            DataTable atttb = new DataTable();
            string sqlComm = string.Format("SELECT [id],[extension],[maxsize],[type] FROM [{0}attachtypes]",Config.BaseConfigs.GetTablePrefix);
            DataSet ds = DbHelper.ExecuteDataset(CommandType.Text, sqlComm);
            if (ds != null)
            {
                atttb = ds.Tables[0];
            }
            return atttb;
        }

        /// <summary>
        /// 检查是否存在此附件类型
        /// </summary>
        public bool IsExistExtensionInAttachtypes(string extensionname, string type)
        {
            System.Data.Common.DbParameter[] inParams = {
				DbHelper.MakeInParam("@extension", (System.Data.DbType)OleDbType.VarChar, 256, extensionname),
                DbHelper.MakeInParam("@type", (System.Data.DbType)OleDbType.VarChar, 20, type)
                                                        };
            // Both extension and type must match, so the same extension under a different type
            // counts as not existing.
            string sqlComm = string.Format("SELECT TOP 1 * FROM [{0}attachtypes] WHERE [extension]=@extension AND [type]=@type",Config.BaseConfigs.GetTablePrefix);
            return (DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParams).Tables[0].Rows.Count > 0);
        }

        /// <summary>
        /// 获得附件类型SQL
        /// </summary>
        /// <returns></returns>
        public string GetAttchTypeSql()
        {
            // Only builds the query; rows come back in ascending id order.
            string sqlComm = string.Format("SELECT * FROM [{0}attachtypes] ORDER BY [id] ASC",Config.BaseConfigs.GetTablePrefix);
            return sqlComm;
        }


        /// <summary>
        /// 创建一条附件记录
        /// </summary>
        public int CreateAttachment(AttachmentInfo attachmentinfo)
        {
            // Postdatetime is stored as a string and parsed with DateTime.Parse, which throws
            // FormatException when the text is not a valid date. The array order matches the
            // column list, because OleDb binds by position.
            System.Data.Common.DbParameter[] inParams = {
				DbHelper.MakeInParam("@uid", (DbType)OleDbType.Integer, 4, attachmentinfo.Uid),
                DbHelper.MakeInParam("@sorttype", (DbType)OleDbType.Integer, 4, attachmentinfo.SortType),
                                                    DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, attachmentinfo.Sortid),
                                                    DbHelper.MakeInParam("@tid", (DbType)OleDbType.Integer, 4, attachmentinfo.Tid),
				                                    DbHelper.MakeInParam("@postdatetime", (System.Data.DbType)OleDbType.DBTimeStamp, 8, (System.DateTime.Parse(attachmentinfo.Postdatetime))),
                                                    DbHelper.MakeInParam("@filename", (System.Data.DbType)OleDbType.VarChar, 100, attachmentinfo.Filename),
                                                    DbHelper.MakeInParam("@description", (System.Data.DbType)OleDbType.VarChar, 100, attachmentinfo.Description),
                                                    DbHelper.MakeInParam("@filetype", (System.Data.DbType)OleDbType.VarChar, 50, attachmentinfo.Filetype),
                                                    DbHelper.MakeInParam("@filesize", (DbType)OleDbType.Integer, 4, attachmentinfo.Filesize),
                                                    DbHelper.MakeInParam("@attachment", (System.Data.DbType)OleDbType.VarChar, 100, attachmentinfo.Attachment)
                                                        };
            string sqlComm = string.Format("INSERT INTO [{0}attachments]([uid],[sorttype],[sortid],[tid],[postdatetime],[filename],[description],[filetype],[filesize],[attachment]) VALUES (@uid,@sorttype,@sortid,@tid,@postdatetime,@filename,@description,@filetype,@filesize,@attachment)",Config.BaseConfigs.GetTablePrefix);
            // -1 is only the starting value; DbHelper sets returnid through the out argument.
            int returnid = -1;
            DbHelper.ExecuteNonQuery(out returnid, CommandType.Text, sqlComm, inParams);
            return returnid;
        }


        /// <summary>
        /// 更新附件所属ID
        /// </summary>
        /// <param name="aidlist">附件的ID列表</param>
        /// <param name="tid">所属ID</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="sorttype">类型</param>
        public int UpdateAttachment(string aidlist, int tid, int sortid, int sorttype)
        {
            // An invalid list returns 0 without touching the database. Otherwise the result is
            // whatever DbHelper.ExecuteNonQuery returns.
            if (!IsIdList(aidlist))
                return 0;
            // The order tid, sortid, sorttype matches the SET list, because OleDb binds by
            // position. The aid list is inserted as text only after IsIdList has accepted it.
            System.Data.Common.DbParameter[] inParams = {
				DbHelper.MakeInParam("@tid", (DbType)OleDbType.Integer, 4, tid),
                                                    DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid),
												    DbHelper.MakeInParam("@sorttype", (DbType)OleDbType.Integer, 4, sorttype)	
                                                        };
            string sqlComm = string.Format("UPDATE [{0}attachments] SET [tid]=@tid,[sortid]=@sortid,[sorttype]=@sorttype WHERE [aid] IN({1})",Config.BaseConfigs.GetTablePrefix, aidlist);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm, inParams);
        }


        /// <summary>
        /// 更新附件所属栏目ID
        /// </summary>
        /// <param name="tidlist">所属ID列表</param>
        /// <param name="sortid">栏目ID</param>
        public int UpdateAttachmentSort(string tidlist, int sortid)
        {
            // Filters by owner tid rather than aid, so every attachment of each listed owner moves
            // to the new section. An invalid list returns 0.
            if (!IsIdList(tidlist))
                return 0;
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
            string sqlComm = string.Format("UPDATE [{0}attachments] SET [sortid]=@sortid WHERE [tid] IN({1})",Config.BaseConfigs.GetTablePrefix, tidlist);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm, inParam);
        }

        /// <summary>
        /// 删除附件记录
        /// </summary>
        /// <param name="aid">附件ID</param>
        public int DeleteAttachment(int aid)
        {
            // Removes only the database row; nothing here touches the stored file.
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@aid", (DbType)OleDbType.Integer, 4, aid);
            string sqlComm = string.Format("DELETE FROM [{0}attachments] WHERE [aid]=@aid",Config.BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm, inParam);
        }

        /// <summary>
        /// 删除附件记录
        /// </summary>
        /// <param name="aidList">附件ID列表</param>
        public int DeleteAttachment(string aidList)
        {
            // An invalid list returns 0 without running the delete.
            if (!IsIdList(aidList))
                return 0;
            string sqlComm = string.Format("DELETE FROM [{0}attachments] WHERE [aid] IN ({1})",Config.BaseConfigs.GetTablePrefix, aidList);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlComm);
        }

        /// <summary>
        /// 获得附件的信息
        /// </summary>
        /// <param name="aid">附件ID</param>
        /// <returns></returns>
        public System.Data.IDataReader GetAttachmentInfo(int aid)
        {
            // Returns an open IDataReader, not a filled table. The caller owns it and should
            // dispose it after reading the single row.
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@aid", (DbType)OleDbType.Integer, 4, aid);
            string sqlComm = string.Format("SELECT TOP 1 * FROM [{0}attachments] WHERE [aid]=@aid",Config.BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, sqlComm, inParam);
        }


        /// <summary>
        /// 获得附件附件
        /// </summary>
        /// <param name="tid">所属ID</param>
        /// <returns></returns>
        public System.Data.DataTable GetAttachmentAid(int tid)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@tid", (DbType)OleDbType.Integer, 4, tid);
            // Returns aid and filename for every attachment owned by tid, in no set order.
            string sqlComm = string.Format("SELECT [aid],[filename] FROM [{0}attachments]  WHERE [tid]=@tid",Config.BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0];
        }

        /// <summary>
        /// 根据一个ID获得第一个附件
        /// </summary>
        /// <param name="tid">附件ID</param>
        /// <returns></returns>
        public string GetFirstImageAttachByTid(int tid)
        {
            System.Data.Common.DbParameter inParam = DbHelper.MakeInParam("@tid", (DbType)OleDbType.Integer, 4, tid);
            // LEFT(filetype, 5)='image' matches types such as image/png. ORDER BY aid with TOP 1
            // picks the image with the lowest aid.
            string sqlComm = string.Format("SELECT TOP 1 [aid],[filename] FROM [{0}attachments] WHERE [tid]=@tid AND LEFT([filetype], 5)='image' ORDER BY [aid]",Config.BaseConfigs.GetTablePrefix);
            DataTable imagetb = DbHelper.ExecuteDataset(CommandType.Text, sqlComm, inParam).Tables[0];
            // Column 1 is filename. The method returns an empty string when the owner has no image
            // attachment.
            return imagetb.Rows.Count > 0 ? imagetb.Rows[0][1].ToString() : string.Empty;
        }

        /// <summary>
        /// 获得附件总数
        /// </summary>
        public int GetAttachmentCount(string condition)
        {
            if (condition == "")
            {
                // The default condition names the table, so it works the same way as callers'
                // conditions that qualify columns with the table name.
                condition = string.Format("[{0}attachments].[aid]>0",Config.BaseConfigs.GetTablePrefix);
            }
            string sqlComm = string.Format("SELECT COUNT([aid]) FROM [{0}attachments] WHERE {1}",Config.BaseConfigs.GetTablePrefix, condition);
            // The scalar result is passed through its string form to Utils.StrToInt, with 0 as the
            // fallback.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sqlComm).ToString(), 0);
        }

        /// <summary>
        /// 获得附件列表
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="currentpage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public System.Data.DataTable GetAttachmentList(int pagesize, int currentpage, string condition)
        {
            // Same paging scheme as GetVisitLogList, keyed on aid. With pagesize 10 and
            // currentpage 2, the newest 10 matching aids are skipped.
            int startIndex = (currentpage - 1) * pagesize;
            string sqlComm;
            if (condition == "")
            {
                condition = string.Format("[{0}attachments].[aid]>0",Config.BaseConfigs.GetTablePrefix);
            }
            if (currentpage == 1)
            {
                sqlComm = string.Format("SELECT TOP {1}  [{0}attachments].*  FROM [{0}attachments] WHERE  {2}  ORDER BY [{0}attachments].[aid] DESC",Config.BaseConfigs.GetTablePrefix, pagesize.ToString(), condition);

            }
            else
            {
                // The condition appears both inside the subquery and in the outer WHERE, so
                // skipping and returning work on the same filtered rows.
                sqlComm = "SELECT TOP {1}  [{0}attachments].*  FROM [{0}attachments] WHERE [{0}attachments].[aid] < (SELECT min([aid])" +
                        " FROM (SELECT TOP {2} [aid] FROM [{0}attachments] WHERE {3}  ORDER BY [aid] DESC) AS tblTmp ) AND {3} ORDER BY [{0}attachments].[aid] DESC";

                object[] myObjArray = { Config.BaseConfigs.GetTablePrefix, pagesize + "", startIndex + "", condition };
                sqlComm = string.Format(sqlComm, myObjArray);
            }
            return DbHelper.ExecuteDataset(CommandType.Text, sqlComm).Tables[0];
        }

        /// <summary>
        /// 检查是否为以逗号分隔的数字ID列表
        /// </summary>
        private static bool IsIdList(string idlist)
        {
            // Accepts one or more digit groups separated by commas, with spaces allowed around
            // each number. "1, 2 ,3" passes, while "1,,2", "1,a", "-1" and a trailing comma fail.
            // Null and empty are rejected before the regex runs.
            return !string.IsNullOrEmpty(idlist) && Regex.IsMatch(idlist, @"^\s*\d+\s*(,\s*\d+\s*)*$");
        }

        /// <summary>
        /// 检查路径是否位于指定目录之内
        /// </summary>
        private static bool IsPathInFolder(string path, string folder)
        {
            try
            {
                // The folder is made absolute and given exactly one trailing separator, so a
                // folder named backup does not also match paths under backup2.
                string fullFolder = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                // GetFullPath resolves .. segments before the prefix test, and the comparison
                // ignores case.
                return System.IO.Path.GetFullPath(path).StartsWith(fullFolder, System.StringComparison.OrdinalIgnoreCase);
            }
            catch (System.Exception)
            {
                // Paths that GetFullPath cannot resolve, for example ones with invalid characters,
                // are treated as outside the folder.
                return false;
            }
        }

    }
}
