/*
 * Records one visit and keeps the year, month, day and per-value tallies in step. Each method
 * forwards to DatabaseProvider.GetInstance(). UpdateVisitorCount logs the visitor first. It then
 * makes sure each aggregate row exists, adding it when its lookup gives 0, before incrementing it.
 * Add and update wrappers turn any exception into false, while query and list wrappers let
 * exceptions propagate. GetCounterStyleList reads only the file system, and GetCounterInfo reads a
 * single counter row.
 */
using System;
using System.Data;
using System.IO;
using Focus.Entity;
using Focus.Data;

namespace Focus.Factory
{
	/// <summary>
	/// 访问统计
	/// </summary>
	public class Counters
	{
        #region 访问统计
        /// <summary>
        /// 记录一次访问并更新各项统计
        /// </summary>
        /// <param name="_visitorinfo">访问者信息</param>
        public static void UpdateVisitorCount(VisitorInfo _visitorinfo)
        {
            // If storing the visitor fails, AddCountVisitor returns false and no aggregate is
            // touched, so the totals only count visits that were logged.
            if (!AddCountVisitor(_visitorinfo))
                return;

            // One DateTime.Now snapshot feeds every key below, so the year, month and day keys all
            // describe the same instant even near midnight.
            DateTime now = DateTime.Now;
            // Each part is formatted and then parsed: "MM" of month three gives "03" and then 3.
            // yyyyMM gives a six-digit number and yyyyMMdd an eight-digit one, both well within
            // int range. "HH" is the 24-hour clock, so hour runs from 0 to 23.
            int year = Convert.ToInt32(now.ToString("yyyy"));
            int month = Convert.ToInt32(now.ToString("MM"));
            int day = Convert.ToInt32(now.ToString("dd"));
            int hour = Convert.ToInt32(now.ToString("HH"));
            int yearmonth = Convert.ToInt32(now.ToString("yyyyMM"));
            int yearmonthday = Convert.ToInt32(now.ToString("yyyyMMdd"));

            // A lookup result of 0 is taken to mean the year row is missing, so it is created
            // first and UpdateCountYear then has a row to increment with the current month.
            if (GetCountYear(year) == 0)
                AddCountYear(year);
            UpdateCountYear(year, month);

            // Same create-then-increment pattern, keyed by yyyyMM and passing the day of the
            // month.
            if (GetCountMonth(yearmonth) == 0)
                AddCountMonth(yearmonth);
            UpdateCountMonth(yearmonth, day);

            // Same again, keyed by yyyyMMdd and passing the hour.
            if (GetCountDay(yearmonthday) == 0)
                AddCountDay(yearmonthday);
            UpdateCountDay(yearmonthday, hour);

            // These tallies are keyed by a string. The year string goes to countdate, and browser,
            // OS, IP, country and site go to their own tables, each via IncreaseCountBOLS.
            IncreaseCountBOLS("countdate", year.ToString());
            IncreaseCountBOLS("countbrowser", _visitorinfo.Browser);
            IncreaseCountBOLS("countos", _visitorinfo.Os);
            IncreaseCountBOLS("countip", _visitorinfo.Ip);
            IncreaseCountBOLS("countlocal", _visitorinfo.Country);
            IncreaseCountBOLS("countsite", _visitorinfo.Site);
        }

        /// <summary>
        /// 不存在则添加后再累加
        /// </summary>
        private static void IncreaseCountBOLS(string tablename, string values)
        {
            // A count of 0 means no row holds this value yet, so one is added before the
            // increment. Both steps report failure only through ignored bool results.
            if (GetCountBOLS(tablename, values) == 0)
                AddCountBOLS(tablename, values);
            UpdateCountBOLS(tablename, values);
        }

        /// <summary>
        /// 获取计数器样式列表
        /// </summary>
        /// <param name="counterpath">计数器样式目录</param>
        /// <returns>列表</returns>
        public static DataTable GetCounterStyleList(string counterpath)
        {
            // Builds the table in memory. Nothing here touches the database.
            DataTable dt = new DataTable();
            dt.Columns.Add("id", Type.GetType("System.Int16"));
            dt.Columns.Add("directory", Type.GetType("System.String"));
            try
            {
                DirectoryInfo dirinfo = new DirectoryInfo(counterpath);
                // Ids start at 1 and follow the order GetDirectories returns. The string id is
                // converted to the Int16 column type on assignment, so more than 32767
                // subdirectories could not be stored.
                int id = 1;
                foreach (DirectoryInfo dir in dirinfo.GetDirectories())
                {
                    if (dir == null) continue;
                    DataRow row = dt.NewRow();
                    row["id"] = id.ToString();
                    row["directory"] = dir.Name;
                    dt.Rows.Add(row);
                    id++;
                }
                // AcceptChanges marks the added rows as unchanged, so the table reads like loaded
                // data rather than pending inserts.
                dt.AcceptChanges();
            }
            catch
            {
                // Any failure in the block, such as a missing folder or denied access, is replaced
                // by this fixed message. The original exception is not kept as the inner
                // exception.
                throw new Exception("请检查BMS系统目录下images/counter文件夹的用户权限！");
            }
            return dt;
        }

        /// <summary>
        /// 更新新一天的计数器
        /// </summary>
        /// <param name="today">今日访问数</param>
        /// <returns>是/否</returns>
        public static bool UpdateNewCounter(int today)
        {
            // Returns true only if the provider call completes without throwing. Any exception is
            // swallowed and reported as false.
            try
            {
                DatabaseProvider.GetInstance().UpdateNewCounter(today);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新计数器
        /// </summary>
        /// <returns>是/否</returns>
        public static bool UpdateCounter()
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateCounter();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新计数器
        /// </summary>
        /// <param name="today">今日访问数</param>
        /// <returns>是/否</returns>
        public static bool UpdateCounter(int today)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateCounter(today);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取计数器信息
        /// </summary>
        /// <returns>计数器实体</returns>
        public static CounterInfo GetCounterInfo()
        {
            CounterInfo info = new CounterInfo();
            // The reader is fetched before the try, so a failure here leaves nothing to close.
            // Once inside the try, the finally closes it on every path.
            IDataReader reader = DatabaseProvider.GetInstance().GetCounterInfo();
            try
            {
            // Only the first row is read, and any further rows are ignored.
            if (reader.Read())
            {
                // Each value goes through ToString and then int.Parse, so an empty or non-numeric
                // column throws FormatException out to the caller.
                info.Counter = int.Parse(reader["counter"].ToString());
                info.Yesterday = int.Parse(reader["yesterday"].ToString());
                info.Today = int.Parse(reader["today"].ToString());
                // Dates are reformatted to yyyy-MM-dd strings. A null or non-date column throws
                // here; the reader is still closed.
                info.Oto = Convert.ToDateTime(reader["oto"].ToString()).ToString("yyyy-MM-dd");
                info.Tops = int.Parse(reader["tops"].ToString());
                info.Topdate = Convert.ToDateTime(reader["topdate"].ToString()).ToString("yyyy-MM-dd");
                info.Daynum = int.Parse(reader["daynum"].ToString());
            }
            else
            {
                // No row yields all-zero counts and empty date strings, not null.
                info.Counter = 0;
                info.Yesterday = 0;
                info.Today = 0;
                info.Oto = "";
                info.Tops = 0;
                info.Topdate = "";
                info.Daynum = 0;
            }
            }
            finally
            {
                reader.Close();
            }
            return info;
        }
        #endregion

        #region 统计查询
        /// <summary>
        /// Query wrappers do not catch exceptions, so database errors reach the caller.
        /// UpdateVisitorCount reads 0 as "row absent".
        /// </summary>
        public static int GetCountYear(int countyear)
        {
            return DatabaseProvider.GetInstance().GetCountYear(countyear);
        }

        public static int GetCountMonth(int countmonth)
        {
            return DatabaseProvider.GetInstance().GetCountMonth(countmonth);
        }

        public static int GetCountDay(int countday)
        {
            return DatabaseProvider.GetInstance().GetCountDay(countday);
        }

        public static int GetCountBOLS(string tablename, string values)
        {
            return DatabaseProvider.GetInstance().GetCountBOLS(tablename, values);
        }

        public static int GetCountBOLS(string tablename)
        {
            return DatabaseProvider.GetInstance().GetCountBOLS(tablename);
        }

        public static int GetCountBOLSMaxCounts(string tablename)
        {
            return DatabaseProvider.GetInstance().GetCountBOLSMaxCounts(tablename);
        }

        public static int GetSubCountBOLS(string tablename)
        {
            return DatabaseProvider.GetInstance().GetSubCountBOLS(tablename);
        }
        #endregion

        #region 统计添加
        /// <summary>
        /// Acts as the gate for UpdateVisitorCount: false stops every later counter step.
        /// </summary>
        public static bool AddCountVisitor(VisitorInfo _visitorinfo)
        {
            try
            {
                DatabaseProvider.GetInstance().AddCountVisitor(_visitorinfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Add wrappers swallow exceptions and return false. UpdateVisitorCount ignores this result
        /// and goes straight on to the update.
        /// </summary>
        public static bool AddCountYear(int countyear)
        {
            try
            {
                DatabaseProvider.GetInstance().AddCountYear(countyear);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool AddCountMonth(int countmonth)
        {
            try
            {
                DatabaseProvider.GetInstance().AddCountMonth(countmonth);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool AddCountDay(int countday)
        {
            try
            {
                DatabaseProvider.GetInstance().AddCountDay(countday);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool AddCountBOLS(string tablename, string values)
        {
            try
            {
                DatabaseProvider.GetInstance().AddCountBOLS(tablename, values);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 统计更新
        /// <summary>
        /// The second argument is the current month here, the day for UpdateCountMonth and the hour
        /// for UpdateCountDay, as UpdateVisitorCount passes them.
        /// </summary>
        public static bool UpdateCountYear(int countyear, int countM)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateCountYear(countyear, countM);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool UpdateCountMonth(int countmonth, int countD)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateCountMonth(countmonth, countD);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool UpdateCountDay(int countday, int countH)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateCountDay(countday, countH);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Increments the row for this string value in the given table, once IncreaseCountBOLS has
        /// made sure the row exists.
        /// </summary>
        public static bool UpdateCountBOLS(string tablename, string values)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateCountBOLS(tablename, values);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 统计列表
        /// <summary>
        /// List wrappers pass their keys straight through. The key formats match those built in
        /// UpdateVisitorCount: yyyyMMdd for days, yyyyMM for months, yyyy for years.
        /// </summary>
        public static DataTable GetCountDayList(int countday)
        {
            return DatabaseProvider.GetInstance().GetCountDayList(countday);
        }

        public static DataTable GetCountMonthList(int countmonth)
        {
            return DatabaseProvider.GetInstance().GetCountMonthList(countmonth);
        }

        public static DataTable GetCountYearList(int countyear)
        {
            return DatabaseProvider.GetInstance().GetCountYearList(countyear);
        }

        /// <summary>
        /// Paging values are forwarded unchanged, so how pagesize and currentpage are interpreted
        /// depends entirely on the provider.
        /// </summary>
        public static DataTable GetCountBOLSList(int pagesize, int currentpage, string tablename)
        {
            return DatabaseProvider.GetInstance().GetCountBOLSList(pagesize, currentpage, tablename);
        }

        public static int GetVisitorCount()
        {
            return DatabaseProvider.GetInstance().GetVisitorCount();
        }

        public static DataTable GetVisitorList(int pagesize, int currentpage)
        {
            return DatabaseProvider.GetInstance().GetVisitorList(pagesize, currentpage);
        }
        #endregion
	}
}
