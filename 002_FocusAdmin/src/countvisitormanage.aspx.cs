/*
 * Shows one page of the visitor log. The requested page number, defaulting to 1, is corrected by
 * Utils.CalculateCurrentPage against the total record count and pagesize, which also yields
 * pagecount. The matching rows and the page-number links are then fetched.
 */
using System.Data;
using System.Web;
using Focus.Web.UI.Pages;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
	public class countvisitormanage : AdminPage
	{
		public string pagenumbers="";
		public DataTable countdatalist = new DataTable();
		
		
		public int pageid;
		public int recordcount;
		public int pagecount;
		
		override protected void ShowPage()
		{
			pagetitle = "访问记录";

			pageid = FNTRequest.GetInt("page", 1);
			recordcount = Counters.GetVisitorCount();
			
			pageid = Utils.CalculateCurrentPage(recordcount,pagesize,pageid,out pagecount);
			
			countdatalist = Counters.GetVisitorList(pagesize, pageid);

			pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pagename, 8,"page",null);
		}

	}
}
