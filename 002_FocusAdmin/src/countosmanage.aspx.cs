/*
 * Lists operating-system statistics (countos) page by page. It follows the same flow as the IP
 * statistics page without the location lookup. Each row gets a proportion column that scales its
 * count against the highest count, so the top entry shows 100.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Focus;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class countosmanage : AdminPage
    {
         public int MaxCount = 0;
         public int SumCount = 0;
         public int pageid;
         public int recordcount;
         public int pagecount;
         public string pagenumbers = "";
         public DataTable countdatalist = new DataTable();
         protected override void ShowPage()
         {
             pagetitle = "操作系统统计";
             pageid = FNTRequest.GetInt("page", 1);
             MaxCount = Counters.GetCountBOLSMaxCounts("countos");
             SumCount = Counters.GetSubCountBOLS("countos");
             recordcount = Counters.GetCountBOLS("countos");
             // Corrects an out-of-range page id before the list is fetched. For example, page 9
             // with only 3 pages is brought back into range, and pagecount receives the total
             // number of pages.
             pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
             countdatalist = Counters.GetCountBOLSList(pagesize, pageid, "countos");
             countdatalist.Columns.Add("proportion");
             foreach (DataRow dr in countdatalist.Rows)
             {
                 // Uses integer division, so counts 5 with MaxCount 8 gives 500 / 8 = "62". A zero
                 // maximum short-circuits to "0" instead of dividing.
                 dr["proportion"] = MaxCount == 0 ? MaxCount.ToString() : Convert.ToString(100 * Convert.ToInt32(dr["counts"].ToString()) / MaxCount);
             }
             pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pagename, 8, "page", null);
         }
    }
}
