/*
 * Lists every category's visit count, unpaged, from DatabaseProvider's sort table. A "proportion"
 * column is added to each row as a percentage of the highest category count.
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
	public class countsortmanage : Focus.Web.UI.Pages.AdminPage
	{
		public int MaxCount=0;
		public int SumCount=0;
		public DataTable countdatalist=new DataTable();
		protected override  void ShowPage()
		{
			pagetitle = "栏目统计";
			MaxCount=Sorts.GetSortMaxCounts();
			SumCount=Sorts.GetSumSortCounts();
			countdatalist=DatabaseProvider.GetInstance().GetSortTable();

			countdatalist.Columns.Add("proportion");
			foreach(DataRow drow in countdatalist.Rows)
			{
				// Same integer scaling as the date list: counts 30 with MaxCount 120 gives 25. A
				// MaxCount of 0 yields "0".
				drow["proportion"]=MaxCount==0?MaxCount.ToString():Convert.ToString(100*Convert.ToInt32(drow["counts"].ToString())/MaxCount);
			}
		}
	}
}
