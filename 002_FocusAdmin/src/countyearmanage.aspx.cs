/*
 * Shows one year's visit counts month by month, with each month's share of the busiest month as a
 * percentage. It also gives links to the previous, current and next year. The year comes from the
 * query string and defaults to the current year. When Counters reports no data for that year, the
 * month table keeps its columns but gets no rows.
 */
using System;
using System.Data;

using Focus.Data;
using Focus.Common;
using Focus.Config;
using Focus.Factory;
using Focus.Entity;
using Focus.Cache;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class countyearmanage : AdminPage
    {
        public int Cyear = 0;
        public int MaxCount = 0;
        public int SumCount = 0;
        public int countyear = 0;
        public DataTable countyearlist = new DataTable();
        public DataTable countdatalist = null;

        public string pagenumbers = "";
        protected override void ShowPage()
        {

            pagetitle = "月访问量";
            Cyear = FNTRequest.GetInt("year", 0);

            if (Cyear == 0)
            {
                Cyear = Convert.ToInt32(Convert.ToDateTime(DateTime.Now).ToString("yyyy"));
            }
            countdatalist = new DataTable();
            countdatalist.Columns.Add("month");
            countdatalist.Columns.Add("counts");
            countdatalist.Columns.Add("proportion");
            // A result of zero or less skips the list fetch, so countyearlist stays an empty
            // table.
            countyear = Counters.GetCountYear(Cyear);
            if (countyear > 0)
            {
                countyearlist = Counters.GetCountYearList(Cyear);
                MaxCount = 0;
                // Columns 1 to 12 of the first row hold the month counts. The loop sums them and
                // finds the largest, which later scales the percentages.
                for (int i = 1; i <= 12; i++)
                {
                    SumCount += Convert.ToInt32(countyearlist.Rows[0][i].ToString());
                    if (Convert.ToInt32(countyearlist.Rows[0][i].ToString()) > MaxCount)
                    {
                        MaxCount = Convert.ToInt32(countyearlist.Rows[0][i].ToString());
                    }
                }
                for (int i = 1; i <= 12; i++)
                {
                    DataRow dr = countdatalist.NewRow();
                    dr["month"] = i.ToString("00");
                    dr["counts"] = countyearlist.Rows[0][i].ToString();
                    // Integer percentage of the busiest month: 50 visits against a maximum of 200
                    // gives 100 * 50 / 200 = 25. When every month is 0 it writes "0" instead of
                    // dividing by zero.
                    dr["proportion"] = (MaxCount == 0) ? MaxCount.ToString() : Convert.ToString(100 * Convert.ToInt32(countyearlist.Rows[0][i].ToString()) / MaxCount);
                    countdatalist.Rows.Add(dr);
                }
            }


            // The previous and next links are Cyear minus and plus one, with no bounds, so any
            // year can be requested.
            pagenumbers = "<a href=\"countyearmanage.aspx?year=" + Convert.ToString(Cyear - 1) + "\">上一年</a>  <a href=\"countyearmanage.aspx?year=" + Convert.ToDateTime(DateTime.Now).ToString("yyyy") + "\">当前年</a>  <a href=\"countyearmanage.aspx?year=" + Convert.ToString(Cyear + 1) + "\">下一年</a> ";
        }
    }
}
