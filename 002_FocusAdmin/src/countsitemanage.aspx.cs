/*
 * Shows one page of visit channel statistics read from the countsite counters, with each row's
 * size relative to the largest count. ShowPage fetches the maximum, the sum and the row total,
 * then recomputes the current page from that total. It loads that page, adds a proportion column
 * and builds the page links.
 */
namespace  Focus.Admin
{
	using System;
	using System.Data;
	using Focus.Config;
	using Focus.Entity;
	using Focus.Factory;
	using Focus.Common;
	using Focus.Web.UI.Pages;
		
	//访问渠道统计
	public class countsitemanage : AdminPage
	{
		public int MaxCount=0;
		public int SumCount=0;
		public int pageid;
		public int recordcount;
		public int pagecount;
		public string pagenumbers = "";
		public DataTable countdatalist = new DataTable();
		protected override void ShowPage()
		{
			
			pagetitle = "访问渠道统计";
			pageid = FNTRequest.GetInt("page",1);
			MaxCount=Counters.GetCountBOLSMaxCounts("countsite");
			SumCount=Counters.GetSubCountBOLS("countsite");
			recordcount = Counters.GetCountBOLS("countsite");
			pageid = Utils.CalculateCurrentPage(recordcount,pagesize,pageid,out pagecount);
			countdatalist=Counters.GetCountBOLSList(pagesize,pageid,"countsite");
			countdatalist.Columns.Add("proportion");
			foreach(DataRow row in countdatalist.Rows)
			{
				// Integer percent of MaxCount: counts 45 with MaxCount 60 gives 4500/60 = 75; a
				// zero MaxCount stores "0" and skips the division.
				row["proportion"] = (MaxCount==0?MaxCount.ToString():Convert.ToString((100 * Convert.ToInt32(row["counts"].ToString()))/MaxCount));
			}
			pagenumbers = Utils.GetWebPageNumbers(pageid,pagecount,pagename,8,"page",null);
		}
	}
}
