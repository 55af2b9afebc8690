/*
 * Shows one page of browser usage counts for the "countbrowser" statistic, giving each row's share
 * of the most-used browser's count. ShowPage reads the requested page, the top count, the total
 * and the row count. It then adjusts the page number with the row count and pagesize, loads that
 * page's rows and builds the page-number links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Config;

using Focus.Entity;
using Focus.Data;

using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class countbrowsermanage : AdminPage
    {
        public int pageid;
        public int recordcount;
        public int pagecount;
        public int MaxCount = 0;
        public int SumCount = 0;
        public string pagenumbers = "";
        public DataTable countdatalist = new DataTable();
        protected override void ShowPage()
        {
            pagetitle = "浏览器统计";
            pageid = FNTRequest.GetInt("page", 1);
            MaxCount = Factory.Counters.GetCountBOLSMaxCounts("countbrowser");
            SumCount = Factory.Counters.GetSubCountBOLS("countbrowser");
            recordcount = Factory.Counters.GetCountBOLS("countbrowser");
            // The row count has to be known first; this call returns the page number to use and
            // sets pagecount, which the page links below rely on.
            pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
            countdatalist = Factory.Counters.GetCountBOLSList(pagesize, pageid, "countbrowser");
            countdatalist.Columns.Add("proportion");
            foreach (DataRow row in countdatalist.Rows)//计算每个浏览器相对最大值的百分比
            {
                // Integer share of the top count: counts 37 with MaxCount 150 gives 3700 / 150 =
                // 24. When MaxCount is 0 the code writes "0" and never divides.
                row ["proportion"] = MaxCount == 0 ? MaxCount.ToString() : Convert.ToString(100 * Convert.ToInt32(row["counts"].ToString()) / MaxCount);
            }
           pagenumbers =Utils.GetWebPageNumbers(pageid, pagecount, pagename, 8, "page", null);

        }
    }

}
