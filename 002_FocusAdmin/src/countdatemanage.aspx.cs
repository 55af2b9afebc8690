/*
 * Builds one page of the per-date visit counts from the "countdate" counter data. It reads the
 * highest single count, the total and the record count, then works out the current page and
 * pagecount. It fetches that page's rows and adds a "proportion" column scaled against the
 * maximum. Finally it renders page-number links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Data;
using Focus.Factory;
using Focus.Cache;
using Focus.Web.UI;
using Focus.Web.UI.WebControls;
using Focus.Control;

namespace Focus.Admin
{
	public class countdatemanage : Focus.Web.UI.Pages.AdminPage
	{
		public int pageid;
		public int recordcount;
		public int pagecount;
		public int MaxCount=0;
		public int SumCount=0;
		public string pagenumbers="";
		public DataTable countdatalist=new DataTable();
		protected override  void ShowPage()
		{
			pagetitle = "年访问量";
			pageid = FNTRequest.GetInt("page", 1);
			MaxCount=Counters.GetCountBOLSMaxCounts("countdate");
			SumCount=Counters.GetSubCountBOLS("countdate");
			recordcount		=Counters.GetCountBOLS("countdate");
			// Utils.CalculateCurrentPage takes the requested page and also outputs pagecount,
			// which the pager call below depends on.
			pageid=Utils.CalculateCurrentPage(recordcount,pagesize,pageid,out pagecount);  
			countdatalist=Counters.GetCountBOLSList(pagesize,pageid,"countdate");

			countdatalist.Columns.Add("proportion");
			foreach(DataRow drow in countdatalist.Rows)
			{
				// Integer percent of the largest count, truncated: counts 50 with MaxCount 200
				// gives 100*50/200 = 25. When MaxCount is 0 the value is "0", which avoids
				// dividing by zero.
				drow["proportion"]=MaxCount==0?MaxCount.ToString():Convert.ToString(100*Convert.ToInt32(drow["counts"].ToString())/MaxCount);
			}
			// Shows up to 8 page links, using "page" as the query key.
			pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pagename, 8, "page",null);
		}
	}
}
