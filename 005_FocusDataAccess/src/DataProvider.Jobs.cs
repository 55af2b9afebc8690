/*
 * Stores and reads job postings in the prefixed jobs table and applications in the prefixed
 * jobaccepts table, all through DbHelper with OLE DB parameter types. Inserts, updates and
 * single-row lookups bind their values as parameters. Deletes take a comma-separated id list and
 * pass it through SanitizeIdList, which keeps only the items that parse as integers.
 * GetJobRecordCount and the condition overload of GetJobList put caller-supplied condition text
 * straight into the SQL. The BindStr methods return SQL text without running it, and every table
 * name gets BaseConfigs.GetTablePrefix in front of it.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Focus.DataBase;
using Focus.Config;
using Focus.Entity;

namespace Focus.Data.Access
{
    public partial class DataProvider:IDataProvider
    {
    //招聘
        public int PostJob(Focus.Entity.JobInfo _jobinfo)
        {
            // OLE DB binds parameters by position, not by name, so this array must stay in the
            // same order as the placeholders in the VALUES list below. Content is VarWChar with
            // size 0, so it is not held to the 50-character size the short text fields use.
            DbParameter[] parameters = {
					DbHelper.MakeInParam("@uid",(DbType)OleDbType.Integer,4,_jobinfo.Uid),
					DbHelper.MakeInParam("@sortid",(DbType)OleDbType.Integer,4,_jobinfo.Sortid),
					DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,_jobinfo.Typeid),
					DbHelper.MakeInParam("@jobname",(DbType)OleDbType.VarChar,50,_jobinfo.Jobname),
					DbHelper.MakeInParam("@address",(DbType)OleDbType.VarChar,50,_jobinfo.Address),
					DbHelper.MakeInParam("@income",(DbType)OleDbType.VarChar,50,_jobinfo.Income),
					DbHelper.MakeInParam("@rcount",(DbType)OleDbType.VarChar,50,_jobinfo.Rcount),
					DbHelper.MakeInParam("@indatetime",(DbType)OleDbType.VarChar,50,_jobinfo.Indatetime),
					DbHelper.MakeInParam("@content",(DbType)OleDbType.VarWChar,0,_jobinfo.Content),
					DbHelper.MakeInParam("@postdatetime",(DbType)OleDbType.DBTimeStamp,8,_jobinfo.Postdatetime),
					DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255,_jobinfo.Attachments),
					DbHelper.MakeInParam("@state",(DbType)OleDbType.Integer,4,_jobinfo.State)};
            // The column list leaves out [id], so the inserted row gets its id from the table
            // itself, not from _jobinfo.Id.
            string sqlcmd=string.Format(@"INSERT INTO [{0}jobs] ([uid],[sortid],[typeid],[jobname],[address],[income],[rcount],[indatetime],[content],[postdatetime],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@jobname,@address,@income,@rcount,@indatetime,@content,@postdatetime,@attachments,@state)",BaseConfigs.GetTablePrefix);
			// adminid starts at -1 and is then overwritten through the out argument of this
			// DbHelper overload. Whatever that argument holds is what PostJob returns.
			int adminid=-1;
			DbHelper.ExecuteNonQuery(out adminid,CommandType.Text,sqlcmd,parameters);
			return  adminid;
        }

		/// <summary>
		/// Only the editable fields are rewritten. Uid, sortid and postdatetime keep the values
		/// they were given at insert.
		/// </summary>
		public void UpdateJob(Focus.Entity.JobInfo _jobinfo)
        {
            // @id comes last because the WHERE clause follows the SET list, and binding is by
            // position.
            DbParameter[] parameters = {
					DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,_jobinfo.Typeid),
					DbHelper.MakeInParam("@jobname",(DbType)OleDbType.VarChar,50,_jobinfo.Jobname),
					DbHelper.MakeInParam("@address",(DbType)OleDbType.VarChar,50,_jobinfo.Address),
					DbHelper.MakeInParam("@income",(DbType)OleDbType.VarChar,50,_jobinfo.Income),
					DbHelper.MakeInParam("@rcount",(DbType)OleDbType.VarChar,50,_jobinfo.Rcount),
					DbHelper.MakeInParam("@indatetime",(DbType)OleDbType.VarChar,50,_jobinfo.Indatetime),
					DbHelper.MakeInParam("@content",(DbType)OleDbType.VarWChar,0,_jobinfo.Content),
					DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255,_jobinfo.Attachments),
					DbHelper.MakeInParam("@state",(DbType)OleDbType.Integer,4,_jobinfo.State),
					DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,_jobinfo.Id)};
            string sqlcmd=string.Format(@"UPDATE [{0}jobs] SET [typeid]=@typeid,[jobname]=@jobname,[address]=@address,[income]=@income,[rcount]=@rcount,[indatetime]=@indatetime,[content]=@content,[attachments]=@attachments,[state]=@state WHERE [id]=@id",BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlcmd,parameters);
        }

        public void DeleteJobs(string idlist)
        {
            // Example: "3, x,7" becomes "3,7". A null, empty or all-junk list becomes "", and the
            // method then returns without running a query, so the statement never gets an empty
            // IN().
            string safeidlist = SanitizeIdList(idlist);
            if (safeidlist == "")
            {
                return;
            }
            string sqlcmd = string.Format(@"DELETE FROM [{0}jobs] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, safeidlist);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlcmd);
        }

        /// <summary>
        /// Returns the reader itself, positioned before the row. The caller reads the single
        /// matching row, if there is one.
        /// </summary>
        public IDataReader GetJobInfo(int id)
        {
            DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlcmd = string.Format(@"SELECT TOP 1 * FROM [{0}jobs] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, sqlcmd, param);
        }

        public string GetJobSortid(int id)
        {
            DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlcmd = string.Format(@"SELECT TOP 1 [sortid] FROM [{0}jobs] WHERE  [id]=@id", BaseConfigs.GetTablePrefix);
			// Rows[0] throws IndexOutOfRangeException when no job has this id. The sortid value is
			// returned as its string form.
			return  DbHelper.ExecuteDataset(CommandType.Text,sqlcmd,param).Tables[0].Rows[0][0].ToString();
        }


        /// <summary>
        /// The caller's condition is put into the WHERE clause as written, so it must be a valid
        /// SQL predicate against the jobs table.
        /// </summary>
        public int GetJobRecordCount(string condition)//获取记录总数
        {
            if (condition == "")
            {
                // Only an empty string is replaced here. It becomes "[prefixjobs].[id]>0", so the
                // statement still has a predicate after WHERE.
                condition = "[" + BaseConfigs.GetTablePrefix + "jobs].[id]>0";
            }
            string sqlcmd = string.Format(@"SELECT COUNT([id]) FROM [{0}jobs] WHERE {1}", BaseConfigs.GetTablePrefix, condition);
            // The COUNT value goes through ToString before Convert.ToInt32 turns it into the
            // returned int.
            return System.Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sqlcmd).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Pages run newest first by id. Example: pagesize 10 and currentpage 3 give pageindex 20.
        /// The inner query takes the top 20 matching ids in descending order, and its min is the
        /// 20th-highest id. The outer query then takes the next 10 matching rows below that id,
        /// which are rows 21 to 30.
        /// </summary>
        public DataTable GetJobList(int pagesize, int currentpage, string condition)
        {
            int pageindex = (currentpage - 1) * pagesize;//获取起始页面
            string sqlcmd;//查询语句
            // On page 1 pageindex is 0, so the inner TOP would select no ids. This branch instead
            // takes the first pagesize rows directly.
            if (currentpage == 1)
            {
                // The select list leaves out attachments and state. Unlike GetJobRecordCount, an
                // empty condition is not replaced here.
                sqlcmd = @"SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs]  WHERE " + condition + "  Order by [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            else
            {
                // The condition appears twice, in the inner query and the outer query. This keeps
                // the skipped rows and the returned rows in the same filtered set; if the inner
                // copy were removed, unfiltered rows would shift the page boundary.
                sqlcmd = @"SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE [" + BaseConfigs.GetTablePrefix + "jobs].[id] < (SELECT min([id])  FROM (SELECT TOP " + pageindex + " [id] FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE " + condition + " ORDER BY [id] DESC) AS tblTmp ) AND " + condition + " ORDER BY [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            return DbHelper.ExecuteDataset(CommandType.Text, sqlcmd).Tables[0];
        }

        /// <summary>
        /// Same paging as the overload above, but over the whole table with no filter.
        /// </summary>
        public DataTable GetJobList(int pagesize, int currentpage)
        {
            int pageindex = (currentpage - 1) * pagesize;//获取起始页面
            string sqlcmd;//查询语句
            if (currentpage == 1)
            {
                sqlcmd = @"SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs]  Order by [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            else
            {
                // The inner query skips the first pageindex ids of the whole table. Example:
                // pagesize 5 and page 2 skip the 5 highest ids and return the next 5.
                sqlcmd = @"SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE [" + BaseConfigs.GetTablePrefix + "jobs].[id] < (SELECT min([id])  FROM (SELECT TOP " + pageindex + " [id] FROM [" + BaseConfigs.GetTablePrefix + "jobs] ORDER BY [id] DESC) AS tblTmp ) ORDER BY [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            return DbHelper.ExecuteDataset(CommandType.Text, sqlcmd).Tables[0];
        }

		public string GetJobname(int id)
        {
            DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlcmd = string.Format(@"SELECT TOP 1 [jobname] FROM [{0}jobs] WHERE  [id]=@id", BaseConfigs.GetTablePrefix);
			// Throws when no row has this id, in the same way as GetJobSortid.
			return  DbHelper.ExecuteDataset(CommandType.Text,sqlcmd,param).Tables[0].Rows[0][0].ToString();
        }

		public string GetJobAttachments(int id)
        {
			DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlcmd = string.Format(@"SELECT TOP 1 [attachments] FROM [{0}jobs] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
			// Returns the stored attachments text as a string. An id with no matching row throws
			// at Rows[0].
			return  DbHelper.ExecuteDataset(CommandType.Text,sqlcmd,param).Tables[0].Rows[0][0].ToString();
        }
		/// <summary>
		/// Builds the query text for jobs in one sort and returns it without running it. The LEFT
		/// JOIN keeps jobs whose typeid has no infotype row; for those jobs typename comes back
		/// null. Because sortid is an int, only its decimal digits and sign enter the text.
		/// </summary>
		public string JobBindStr(int sortid)
        {
			string sqlstr=@"SELECT [{0}jobs].*,[{0}infotype].[typename] FROM [{0}jobs] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}jobs].[typeid] WHERE [{0}jobs].[sortid]={1}";
            string sqlcmd = string.Format(sqlstr,BaseConfigs.GetTablePrefix,sortid.ToString());
            return  sqlcmd;
        }

        public void PostJobAcceptInfo(Focus.Entity.JobAcceptInfo _jobacceptinfo)
        {
            // The order of this array matches the INSERT column list, as positional binding
            // requires. Edulevel and experience are VarWChar with size 0, like job content.
            DbParameter[] parameters = {
					DbHelper.MakeInParam("@jobid",(DbType)OleDbType.Integer,4,_jobacceptinfo.Jobid),
					DbHelper.MakeInParam("@name",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Name),
					DbHelper.MakeInParam("@sex",(DbType)OleDbType.Integer,4,_jobacceptinfo.Sex),
					DbHelper.MakeInParam("@marry",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Marry),
					DbHelper.MakeInParam("@birthday",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Birthday),
					DbHelper.MakeInParam("@stature",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Stature),
					DbHelper.MakeInParam("@school",(DbType)OleDbType.VarChar,50,_jobacceptinfo.School),
					DbHelper.MakeInParam("@studydegree",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Studydegree),
					DbHelper.MakeInParam("@specialty",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Specialty),
					DbHelper.MakeInParam("@gradyear",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Gradyear),
					DbHelper.MakeInParam("@residence",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Residence),
					DbHelper.MakeInParam("@edulevel",(DbType)OleDbType.VarWChar,0,_jobacceptinfo.Edulevel),
					DbHelper.MakeInParam("@experience",(DbType)OleDbType.VarWChar,0,_jobacceptinfo.Experience),
					DbHelper.MakeInParam("@phone",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Phone),
					DbHelper.MakeInParam("@mobile",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Mobile),
					DbHelper.MakeInParam("@email",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Email),
					DbHelper.MakeInParam("@address",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Address),
					DbHelper.MakeInParam("@postcode",(DbType)OleDbType.VarChar,50,_jobacceptinfo.Postcode),
					DbHelper.MakeInParam("@postdatetime",(DbType)OleDbType.DBTimeStamp,8,_jobacceptinfo.Postdatetime)
					};
			// This statement asks for no generated id, and the method returns nothing.
			string sqlcmd=string.Format(@"INSERT INTO [{0}jobaccepts] ([jobid],[name],[sex],[marry],[birthday],[stature],[school],[studydegree],[specialty],[gradyear],[residence],[edulevel],[experience],[phone],[mobile],[email],[address],[postcode],[postdatetime]) VALUES (@jobid,@name,@sex,@marry,@birthday,@stature,@school,@studydegree,@specialty,@gradyear,@residence,@edulevel,@experience,@phone,@mobile,@email,@address,@postcode,@postdatetime)",BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlcmd,parameters);
        }

        public void DeleteJobAcceptInfo(string idlist)
        {
            // Uses the same id-list filtering and empty-list early return as DeleteJobs.
            string safeidlist = SanitizeIdList(idlist);
            if (safeidlist == "")
            {
                return;
            }
            string sqlcmd = string.Format(@"DELETE FROM [{0}jobaccepts] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, safeidlist);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlcmd);
        }
        
		/// <summary>
		/// Returns the open reader for one application row, like GetJobInfo.
		/// </summary>
		public IDataReader GetJobAcceptInfo(int id)
        {
			 DbParameter param = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sqlcmd = string.Format(@"SELECT TOP 1 * FROM [{0}jobaccepts] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
			return DbHelper.ExecuteReader(CommandType.Text,sqlcmd,param);
        }
		
        /// <summary>
        /// Returns query text for the applications to one job, newest first. The int jobid is
        /// formatted straight into the text.
        /// </summary>
        public string JobAcceptBindStr(int jobid)
        {
            string sqlcmd = string.Format(@"SELECT [{0}jobaccepts].* FROM [{0}jobaccepts] WHERE [jobid]={1} ORDER BY [{0}jobaccepts].[id] DESC",BaseConfigs.GetTablePrefix,jobid.ToString());
            return sqlcmd;
        }

        /// <summary>
        /// Returns query text for every application across all jobs, newest first.
        /// </summary>
        public string JobAcceptBindStr()
        {
            string sqlcmd = string.Format(@"SELECT [{0}jobaccepts].* FROM [{0}jobaccepts] ORDER BY [{0}jobaccepts].[id] DESC",BaseConfigs.GetTablePrefix);
            return sqlcmd;
        }

        /// <summary>
        /// Splits on commas, trims each item and keeps only the items that int.TryParse accepts,
        /// written back in normal form. Example: " 4, abc,,07" becomes "4,7". Duplicates stay, so
        /// "5,5" remains "5,5". Null gives "".
        /// </summary>
        private static string SanitizeIdList(string idlist)
        {
            List<string> ids = new List<string>();
            if (idlist != null)
            {
                foreach (string item in idlist.Split(','))
                {
                    int id;
                    if (int.TryParse(item.Trim(), out id))
                    {
                        ids.Add(id.ToString());
                    }
                }
            }
            return string.Join(",", ids);
        }
    }
}
