/*
 * Builds a daily visit report for one month. ShowPage takes the year and month from the query,
 * falling back to the current month. It looks up that month's counter row by a yyyyMM key, then
 * sums and finds the maximum across the day columns. It fills countdatalist with one row per day:
 * weekday, count and percentage of the busiest day. It also builds previous, current and next
 * month links in pagenumbers.
 */
namespace Focus.Admin
{
    using System;
    using System.Data;
    using Focus.Common;
    using Focus.Entity.Enum;
    using Focus.Factory;
    using Focus.Web.UI.Pages;

    /// <summary>
    /// countmonthmanage 的摘要说明。
    /// </summary>
    public class countmonthmanage : AdminPage
    {
        public int Cmonth = 0;
        public int Cyear = 0;
        public string[] LastdayArray;
        public int Lastday;
        public int MaxCount = 0;
        public string pagenumbers = "";
        public int SumCount = 0;
        public int countmonth = 0;
        public DataTable countmonthlist = new DataTable();
        public DataTable countdatalist;

        protected override void ShowPage()
        {
            this.pagetitle = "日访问量";
            this.Cyear = FNTRequest.GetInt("year", 0);
            this.Cmonth = FNTRequest.GetInt("month", 0);
            // If either value is missing or zero, both switch to the current year and month, so a
            // lone month parameter is ignored.
            if ((this.Cmonth == 0) || (this.Cyear == 0))
            {
                this.Cyear = Convert.ToInt32(Convert.ToDateTime(DateTime.Now).ToString("yyyy"));
                this.Cmonth = Convert.ToInt32(Convert.ToDateTime(DateTime.Now).ToString("MM"));
            }
            this.countdatalist = new DataTable();
            this.countdatalist.Columns.Add("day");
            this.countdatalist.Columns.Add("week");
            this.countdatalist.Columns.Add("counts");
            this.countdatalist.Columns.Add("proportion");
            // The key is the year followed by a two-digit month: 2024 and 3 give 202403.
            int index = Convert.ToInt32(this.Cyear.ToString("0000") + this.Cmonth.ToString("00"));
            this.countmonth = Counters.GetCountMonth(index);
            // The first entry is padding, so months 1 to 12 index the array directly. February
            // gets 29 days when the year divides by 4.
            if ((this.Cyear % 4) == 0)
            {
                string s = "31,31,29,31,30,31,30,31,31,30,31,30,31";
                this.LastdayArray = s.Split(',');
            }
            else
            {
                string monthdays = "31,31,28,31,30,31,30,31,31,30,31,30,31";
                this.LastdayArray = monthdays.Split(',');
            }
            // Cmonth has to be 1 to 12 here, since other values fall outside the 13-entry array.
            this.Lastday = Convert.ToInt32(this.LastdayArray[this.Cmonth]);
            // With no data for the month, countdatalist keeps only its columns and SumCount and
            // MaxCount stay 0.
            if (this.countmonth > 0)
            {
                this.countmonthlist = Counters.GetCountMonthList(index);
                // The first row's columns 1 through Lastday hold the day counts. Column 0 is not
                // read as a day.
                for (int i = 1; i < (this.Lastday + 1); i++)
                {
                    this.SumCount += Convert.ToInt32(this.countmonthlist.Rows[0][i].ToString());
                    if (Convert.ToInt32(this.countmonthlist.Rows[0][i].ToString()) > this.MaxCount)
                    {
                        this.MaxCount = Convert.ToInt32(this.countmonthlist.Rows[0][i].ToString());
                    }
                }
                for (int j = 1; j < (this.Lastday + 1); j++)
                {
                    DataRow row = this.countdatalist.NewRow();
                    row["day"] = j.ToString("00");
                    // Builds a yyyy-MM-dd string to get the weekday, then maps the English day
                    // name to its Chinese character.
                    row["week"] = GetDayOfWeek(Convert.ToDateTime(this.Cyear.ToString("0000") + "-" + this.Cmonth.ToString("00") + "-" + j.ToString("00")).DayOfWeek.ToString());
                    row["counts"] = this.countmonthlist.Rows[0][j].ToString();
                    // Integer percentage of the busiest day: counts 37 with MaxCount 80 give 3700
                    // / 80 = 46. When MaxCount is 0 the text is "0" and no division takes place.
                    row["proportion"] = (this.MaxCount == 0) ? this.MaxCount.ToString() : Convert.ToString((int) ((100 * Convert.ToInt32(this.countmonthlist.Rows[0][j].ToString())) / this.MaxCount));
                    this.countdatalist.Rows.Add(row);
                }
            }
            int prevmonth = 0;
            int prevyear = 0;
            prevmonth = this.Cmonth - 1;
            prevyear = this.Cyear;
            // January steps back to December of the year before, so 2024/1 gives 2023/12. The
            // next-month block below does the same for December.
            if (prevmonth < 1)
            {
                prevmonth += 12;
                prevyear--;
            }
            int nextmonth = 0;
            int nextyear = 0;
            nextmonth = this.Cmonth + 1;
            nextyear = this.Cyear;
            if (nextmonth > 12)
            {
                nextmonth = 1;
                nextyear++;
            }
            this.pagenumbers = "<a href=\"countmonthmanage.aspx?year=" + prevyear.ToString() + "&month=" + prevmonth.ToString() + "\">上一月</a>  <a href=\"countmonthmanage.aspx?year=" + Convert.ToDateTime(DateTime.Now).ToString("yyyy") + "&month=" + Convert.ToDateTime(DateTime.Now).ToString("MM") + "\">当前月</a>  <a href=\"countmonthmanage.aspx?year=" + nextyear.ToString() + "&month=" + nextmonth.ToString() + "\">下一月</a> ";
        }

        /// <summary>
        /// Maps DayOfWeek names to the matching Chinese weekday character. Any other text returns
        /// an empty string.
        /// </summary>
        private static string GetDayOfWeek(string weekday)
        {
            string result = "";
            switch (weekday)
            {
                case "Monday":
                    return "一";

                case "Tuesday":
                    return "二";

                case "Wednesday":
                    return "三";

                case "Thursday":
                    return "四";

                case "Friday":
                    return "五";

                case "Saturday":
                    return "六";

                case "Sunday":
                    return "日";
            }
            return result;
        }
    }
}
