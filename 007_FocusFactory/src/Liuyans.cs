/*
 * Posts, fetches, counts and pages liuyan records through the DatabaseProvider singleton, mapping
 * IDataReader rows onto LiuyanInfo objects by column name. Counting and paging build their filter
 * with the same private method, so for the same sortid and typeid the count and the page use the
 * same condition. Numeric columns are read with int.Parse on the column's string form. Posting and
 * title lookup catch every exception and report failure as false or an empty string.
 */
using System.Data;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Data;

namespace Focus.Factory
{
    public class Liuyans
    {
        /// <summary>
        /// Returns true only when the provider call finishes without throwing. Any exception gives
        /// false, so callers cannot tell one cause of failure from another.
        /// </summary>
        public static bool PostLiuyan(LiuyanInfo _liuyaninfo)
        {
            try
            {
                DatabaseProvider.GetInstance().PostLiuyan(_liuyaninfo);
                return true;

            }
            catch
            {
                return false;
            }
        }

        public static LiuyanInfo GetLiuyanInfo(int id)
        {
            LiuyanInfo liuyaninfo = new LiuyanInfo();
            IDataReader reader = DatabaseProvider.GetInstance().GetLiuyanInfo(id);
            // Only the first row is used. When there is no row the result is null rather than an
            // empty LiuyanInfo, and the reader is closed on both branches.
            if (reader.Read())
            {
                liuyaninfo.Id = int.Parse(reader["id"].ToString());
                liuyaninfo.Sortid = int.Parse(reader["sortid"].ToString());
                liuyaninfo.Typeid = int.Parse(reader["typeid"].ToString());
                liuyaninfo.UserName = reader["username"].ToString();
                liuyaninfo.Name = reader["name"].ToString();
                liuyaninfo.Phone = reader["phone"].ToString();
                liuyaninfo.Title = reader["title"].ToString();
                liuyaninfo.Postdatetime = reader["postdatetime"].ToString();
                liuyaninfo.Content = reader["content"].ToString();
                liuyaninfo.Replydatetime = reader["replydatetime"].ToString();
                liuyaninfo.Reply = reader["reply"].ToString();
                liuyaninfo.Ip = reader["ip"].ToString();
                liuyaninfo.State = int.Parse(reader["state"].ToString());
                reader.Close();
                return liuyaninfo;
            }
            else
            {
                reader.Close();
                return null;
            }
        }

        public static string GetLiuyanTitle(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetLiuyanTitle(id);
            }
            catch
            {
                // An empty string stands for both a failed lookup and any exception.
                return "";
            }
        }

        /// <summary>
        /// The first term is always present, so every later filter can be appended with AND.
        /// Example: with sortid 5 on a sort whose Properties is not 1 and typeid 2, the result is
        /// the id term AND sortid=5 AND typeid=2.
        /// </summary>
        private static string GetLiuyanCondition(int sortid, int typeid)
        {
            string condition = string.Format("[{0}liuyans].[id]>0", BaseConfigs.GetTablePrefix);
            // A sortid of 0 applies no sort filter, and typeid is then ignored.
            if (sortid != 0)
            {
                SortInfo sortinfo = new SortInfo();
                sortinfo = Sorts.GetSortInfo(sortid);

                if (sortinfo != null)
                {
                    // A sort whose Properties is 1 matches its child sort ids with IN and ignores
                    // typeid. An empty child list adds no filter.
                    if (sortinfo.Properties == 1)
                    {
                        string childid = Sorts.GetChildSort(sortid);
                        if (childid != "")
                        {
                            condition += string.Format(" AND [{0}liuyans].[sortid] IN({1})", BaseConfigs.GetTablePrefix, childid);
                        }
                    }
                    else
                    {
                        condition += string.Format(" AND [{0}liuyans].[sortid]={1}", BaseConfigs.GetTablePrefix, sortid);
                        if (typeid != 0)
                        {
                            condition += string.Format(" AND [{0}liuyans].[typeid]={1}", BaseConfigs.GetTablePrefix, typeid);
                        }
                    }
                }
            }
            return condition;
        }

        /// <summary>
        /// Both the count and the list use GetLiuyanCondition, so the total matches the paged rows.
        /// </summary>
        public static int GetLiuyanRecordCount(int sortid, int typeid)
        {
            string condition = GetLiuyanCondition(sortid, typeid);
            return DatabaseProvider.GetInstance().GetLiuyanRecordCount(condition);
        }

        public static Common.Generic.List<LiuyanInfo> GetLiuyanList(int pagesize, int currentpage, int sortid, int typeid)
        {
            string condition = GetLiuyanCondition(sortid, typeid);
            IDataReader reader = DatabaseProvider.GetInstance().GetLiuyanList(pagesize, currentpage, condition);
            Common.Generic.List<LiuyanInfo> lsitliuyan = new Common.Generic.List<LiuyanInfo>();
            // A null reader yields an empty list, not null.
            if (reader != null)
            {
                while (reader.Read())
                {
                    LiuyanInfo liuyaninfo = LoadSingleLiuyanInfo(reader);
                    lsitliuyan.Add(liuyaninfo);
                }
                reader.Close();
            }

            return lsitliuyan;
        }

        /// <summary>
        /// Maps the row the reader is currently on without advancing it. GetLiuyanList calls Read
        /// before each call and closes the reader afterwards.
        /// </summary>
        private static LiuyanInfo LoadSingleLiuyanInfo(IDataReader reader)
        {
            LiuyanInfo liuyaninfo = new LiuyanInfo();
            liuyaninfo.Id = int.Parse(reader["id"].ToString());
            liuyaninfo.Sortid = int.Parse(reader["sortid"].ToString());
            liuyaninfo.Typeid = int.Parse(reader["typeid"].ToString());
            liuyaninfo.UserName = reader["username"].ToString();
            liuyaninfo.Name = reader["name"].ToString();
            liuyaninfo.Phone = reader["phone"].ToString();
            liuyaninfo.Title = reader["title"].ToString();
            liuyaninfo.Postdatetime = reader["postdatetime"].ToString();
            liuyaninfo.Content = reader["content"].ToString();
            liuyaninfo.Replydatetime = reader["replydatetime"].ToString();
            liuyaninfo.Reply = reader["reply"].ToString();
            liuyaninfo.Ip = reader["ip"].ToString();

            return liuyaninfo;
        }
    }
}
