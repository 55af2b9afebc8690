/*
 * Reads one job application row from the database provider into a JobAcceptInfo, returning null
 * when no row matches the id. It also submits a new application through the same provider,
 * reporting the outcome as a bool.
 */
using System;
using System.Data;
using Focus.Common;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 应聘信息管理
    /// </summary>
    public class JobAccepts
    {
        /// <summary>
        /// 读取应聘信息
        /// </summary>
        /// <returns>应聘信息，不存在返回 null</returns>
        public static JobAcceptInfo GetJobAcceptInfo(int id)
        {
            using (IDataReader reader = DatabaseProvider.GetInstance().GetJobAcceptInfo(id))
            {
                // Only the first row is used. The using block disposes the reader both on the
                // return inside it and when no row exists.
                if (reader.Read())
                {
                    JobAcceptInfo info = new JobAcceptInfo();
                    // Numeric columns go through Utils.StrToInt with 0 as the fallback, so a NULL
                    // or non-numeric value becomes 0 instead of throwing. The other columns, dates
                    // included, are kept in their string form.
                    info.Jobid = Utils.StrToInt(reader["jobid"].ToString(), 0);
                    info.Sortid = Utils.StrToInt(reader["sortid"].ToString(), 0);
                    info.Name = reader["name"].ToString();
                    info.Sex = Utils.StrToInt(reader["sex"].ToString(), 0);
                    info.Marry = reader["marry"].ToString();
                    info.Birthday = reader["birthday"].ToString();
                    info.Stature = reader["stature"].ToString();
                    info.School = reader["school"].ToString();
                    info.Studydegree = reader["studydegree"].ToString();
                    info.Specialty = reader["specialty"].ToString();
                    info.Gradyear = reader["gradyear"].ToString();
                    info.Residence = reader["residence"].ToString();
                    info.Edulevel = reader["edulevel"].ToString();
                    info.Experience = reader["experience"].ToString();
                    info.Phone = reader["phone"].ToString();
                    info.Mobile = reader["mobile"].ToString();
                    info.Email = reader["email"].ToString();
                    info.Address = reader["address"].ToString();
                    info.Postcode = reader["postcode"].ToString();
                    info.Postdatetime = reader["postdatetime"].ToString();
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// 提交应聘信息
        /// </summary>
        public static bool PostJobAcceptInfo(JobAcceptInfo _jobacceptinfo)
        {
            // Any exception from the provider is reported only as false, and the exception itself
            // is discarded, so callers cannot learn the cause.
            try
            {
                DatabaseProvider.GetInstance().PostJobAcceptInfo(_jobacceptinfo);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
