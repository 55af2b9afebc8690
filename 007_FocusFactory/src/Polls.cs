/*
 * Stores and tallies polls whose option names and vote counts are kept as parallel
 * newline-separated lists. The voting overload of UpdatePoll loads the poll with LoadPollInfo,
 * checks the end time, and rebuilds a counts array from both lists with SplitLines. It then adds
 * the chosen options and writes the new counts and the extended voter list back in one provider
 * call. GetPollItemList and GetPollCount split the same two lists from the GetPoll table, so an
 * option's line position is its id, and its count sits on the same line of itemvaluelist.
 */
using System;
using System.Data;
using System.Text;
using Focus.Common;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 投票管理。选项名称与票数分别以换行分隔存放在 itemnamelist / itemvaluelist，
    /// 投过票的用户名以换行分隔存放在 usernamelist；前台以选项序号（从 1 开始）投票。
    /// </summary>
    public class Polls
    {
        /// <summary>
        /// 添加投票
        /// </summary>
        /// <returns>新投票的ID，失败返回 -1</returns>
        public static int CreatePoll(PollInfo _pollinfo)
        {
            try
            {
                return DatabaseProvider.GetInstance().CreatePoll(_pollinfo);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 更新投票
        /// </summary>
        public static bool UpdatePoll(PollInfo _pollinfo)
        {
            try
            {
                return DatabaseProvider.GetInstance().UpdatePoll(_pollinfo);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 投票：所选各项票数加一，并记下投票的用户名
        /// </summary>
        /// <param name="id">投票ID</param>
        /// <param name="voteItem">所选选项序号，多选时逗号分隔（单选投票只取第一项）</param>
        /// <param name="username">投票人</param>
        /// <returns>0 成功；-1 投票不存在或未选有效选项；-2 投票已截止；-4 更新失败</returns>
        public static int UpdatePoll(int id, string voteItem, string username)
        {
            PollInfo pollinfo;
            string usernamelist;
            using (IDataReader reader = DatabaseProvider.GetInstance().GetPollInfo(id))
            {
                // A missing poll returns -1, the same code as an empty or invalid selection.
                if (!reader.Read())
                {
                    return -1;
                }
                pollinfo = LoadPollInfo(reader);
                // The voter list is not part of PollInfo, so it is read here while the reader is
                // still open.
                usernamelist = reader["usernamelist"].ToString().Trim();
            }

            DateTime enddatetime;
            // Only an end time that parses and is already past closes the poll; an empty or
            // unparsable value never blocks voting.
            if (DateTime.TryParse(pollinfo.EndDatetime, out enddatetime) && enddatetime < DateTime.Now)
            {
                return -2;
            }

            string[] names = SplitLines(pollinfo.ItemNamelist);
            string[] values = SplitLines(pollinfo.ItemValuelist);
            // The counts follow the number of names: missing values become 0 and extra values are
            // dropped. Example: names A, B, C with values 5 and 2 give [5, 2, 0].
            int[] counts = new int[names.Length];
            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = i < values.Length ? Utils.StrToInt(values[i], 0) : 0;
            }

            bool voted = false;
            // A null selection is treated as empty. Entries that are not numbers parse as 0 and
            // are skipped, like numbers out of range.
            foreach (string item in (voteItem ?? "").Split(','))
            {
                int index = Utils.StrToInt(item.Trim(), 0);
                if (index < 1 || index > counts.Length)
                {
                    continue;
                }
                counts[index - 1]++;
                voted = true;
                // For Polltype 0 the loop stops at the first valid option, so on a three-option
                // poll "9,2,3" counts only option 2. Other poll types count every valid entry,
                // duplicates included: "2,2" adds two votes to option 2.
                if (pollinfo.Polltype == 0)
                {
                    break;
                }
            }
            if (!voted)
            {
                return -1;
            }

            // Counts are written back joined with CRLF, one per option, so [5, 3, 1] becomes
            // "5\r\n3\r\n1".
            StringBuilder newvalues = new StringBuilder();
            for (int i = 0; i < counts.Length; i++)
            {
                if (i > 0)
                {
                    newvalues.Append("\r\n");
                }
                newvalues.Append(counts[i]);
            }
            // A null or blank username is stored as a fixed name, and each vote appends one line
            // to the voter list.
            string voter = (username == null || username.Trim() == "") ? "游客" : username.Trim();
            usernamelist = usernamelist == "" ? voter : usernamelist + "\r\n" + voter;
            return DatabaseProvider.GetInstance().UpdatePoll(id, usernamelist, newvalues);
        }

        /// <summary>
        /// 读取投票信息
        /// </summary>
        /// <returns>投票信息，不存在返回 null</returns>
        public static PollInfo GetPollInfo(int id)
        {
            using (IDataReader reader = DatabaseProvider.GetInstance().GetPollInfo(id))
            {
                if (reader.Read())
                {
                    return LoadPollInfo(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// 读取投票（id, title, polltype, itemcount, itemnamelist, itemvaluelist, enddatetime）
        /// </summary>
        public static DataTable GetPoll(int id)
        {
            return DatabaseProvider.GetInstance().GetPoll(id);
        }

        /// <summary>
        /// 投票的选项列表：itemid（从 1 开始）、itemname、itemvalue（票数）
        /// </summary>
        public static DataTable GetPollItemList(int id)
        {
            // The columns are added before the poll is looked up, so a missing poll still returns
            // an empty table with all three columns.
            DataTable dt = new DataTable();
            dt.Columns.Add("itemid", typeof(int));
            dt.Columns.Add("itemname", typeof(string));
            dt.Columns.Add("itemvalue", typeof(int));
            DataTable poll = GetPoll(id);
            // Only the first row of the GetPoll result is used.
            if (poll.Rows.Count == 0)
            {
                return dt;
            }
            string[] names = SplitLines(poll.Rows[0]["itemnamelist"].ToString());
            string[] values = SplitLines(poll.Rows[0]["itemvaluelist"].ToString());
            for (int i = 0; i < names.Length; i++)
            {
                DataRow row = dt.NewRow();
                row["itemid"] = i + 1;
                row["itemname"] = names[i];
                row["itemvalue"] = i < values.Length ? Utils.StrToInt(values[i], 0) : 0;
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// 投票的总票数
        /// </summary>
        public static int GetPollCount(int id)
        {
            int count = 0;
            foreach (DataRow row in GetPollItemList(id).Rows)
            {
                // The cast works because GetPollItemList declares itemvalue as int and always
                // stores an int in it.
                count += (int)row["itemvalue"];
            }
            return count;
        }

        /// <summary>
        /// 某栏目下已审核的投票
        /// </summary>
        public static DataTable GetPollList(int sortid)
        {
            return DatabaseProvider.GetInstance().GetPollList(sortid);
        }

        /// <summary>
        /// 某栏目下已审核的前 pagesize 个投票
        /// </summary>
        /// <param name="options">0 不含已截止的投票，1 包含</param>
        public static DataTable GetPollList(int pagesize, int sortid, int options)
        {
            string condition = "";
            if (options == 0)
            {
                // With options 0, polls whose end time is before now are excluded. The time is
                // written as yyyy-MM-dd HH:mm:ss text, and any other options value adds no
                // condition.
                condition = "[enddatetime]>='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            return DatabaseProvider.GetInstance().GetPollList(pagesize < 1 ? 10 : pagesize, sortid, condition);
        }

        private static string[] SplitLines(string text)
        {
            if (text == null || text.Trim() == "")
            {
                return new string[0];
            }
            // The outer Trim drops a trailing newline, so no empty last item appears. An empty
            // line in the middle stays as an empty entry and keeps its position.
            string[] lines = text.Trim().Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim();
            }
            return lines;
        }

        /// <summary>
        /// Shared by GetPollInfo and the voting UpdatePoll, so both map the columns the same way;
        /// numeric columns fall back to 0.
        /// </summary>
        private static PollInfo LoadPollInfo(IDataReader reader)
        {
            PollInfo pollinfo = new PollInfo();
            pollinfo.Id = Utils.StrToInt(reader["id"].ToString(), 0);
            pollinfo.Sortid = Utils.StrToInt(reader["sortid"].ToString(), 0);
            pollinfo.Typeid = Utils.StrToInt(reader["typeid"].ToString(), 0);
            pollinfo.Uid = Utils.StrToInt(reader["uid"].ToString(), 0);
            pollinfo.Title = reader["title"].ToString();
            pollinfo.Polltype = Utils.StrToInt(reader["polltype"].ToString(), 0);
            pollinfo.Itemcount = Utils.StrToInt(reader["itemcount"].ToString(), 0);
            pollinfo.ItemNamelist = reader["itemnamelist"].ToString();
            pollinfo.ItemValuelist = reader["itemvaluelist"].ToString();
            pollinfo.PostDatetime = reader["postdatetime"].ToString();
            pollinfo.EndDatetime = reader["enddatetime"].ToString();
            pollinfo.IsRec = Utils.StrToInt(reader["isrec"].ToString(), 0);
            pollinfo.IsIndex = Utils.StrToInt(reader["isindex"].ToString(), 0);
            pollinfo.State = Utils.StrToInt(reader["state"].ToString(), 0);
            return pollinfo;
        }
    }
}
