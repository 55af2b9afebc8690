/*
 * Reads single job postings, job names and attachment lists through the database provider, and
 * builds the filter for paged lists of approved postings. GetJobInfo returns null when no row
 * matches. The name and attachment lookups return an empty string on an exception.
 */
using System;
using System.Data;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 招聘信息管理
    /// </summary>
    public class Jobs
    {
        /// <summary>
        /// 读取招聘信息
        /// </summary>
        /// <returns>招聘信息，不存在返回 null</returns>
        public static JobInfo GetJobInfo(int id)
        {
            using (IDataReader reader = DatabaseProvider.GetInstance().GetJobInfo(id))
            {
                // Only the first row is read; integers go through StrToInt with 0 as the fallback,
                // and everything else is kept as strings.
                if (reader.Read())
                {
                    JobInfo jobinfo = new JobInfo();
                    jobinfo.Id = Utils.StrToInt(reader["id"].ToString(), 0);
                    jobinfo.Uid = Utils.StrToInt(reader["uid"].ToString(), 0);
                    jobinfo.Sortid = Utils.StrToInt(reader["sortid"].ToString(), 0);
                    jobinfo.Typeid = Utils.StrToInt(reader["typeid"].ToString(), 0);
                    jobinfo.Jobname = reader["jobname"].ToString();
                    jobinfo.Address = reader["address"].ToString();
                    jobinfo.Income = reader["income"].ToString();
                    jobinfo.Rcount = reader["rcount"].ToString();
                    jobinfo.Indatetime = reader["indatetime"].ToString();
                    jobinfo.Content = reader["content"].ToString();
                    jobinfo.Postdatetime = reader["postdatetime"].ToString();
                    jobinfo.Attachments = reader["attachments"].ToString();
                    jobinfo.State = Utils.StrToInt(reader["state"].ToString(), 0);
                    return jobinfo;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取招聘信息附件
        /// </summary>
        public static string GetJobAttachments(int id)
        {
            try
            {
                // A caught exception yields an empty string, the same result as a posting whose
                // attachment value is empty.
                return DatabaseProvider.GetInstance().GetJobAttachments(id);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取职位名称
        /// </summary>
        public static string GetJobname(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetJobname(id);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 分页获取某栏目已审核的招聘信息
        /// </summary>
        /// <param name="sortid">栏目ID，0 为全部</param>
        public static DataTable GetJobList(int pagesize, int currentpage, int sortid)
        {
            // Only rows with state 1 are listed. The table name carries the prefix from
            // BaseConfigs.
            string condition = "[" + BaseConfigs.GetTablePrefix + "jobs].[state]=1";
            if (sortid != 0)
            {
                // sortid is an int, so only its digits enter the condition text.
                condition += " AND [" + BaseConfigs.GetTablePrefix + "jobs].[sortid]=" + sortid;
            }
            // A page size below 1 falls back to 10 and a page number below 1 to the first page, so
            // arguments (0, -3) become (10, 1).
            return DatabaseProvider.GetInstance().GetJobList(pagesize < 1 ? 10 : pagesize, currentpage < 1 ? 1 : currentpage, condition);
        }
    }
}
