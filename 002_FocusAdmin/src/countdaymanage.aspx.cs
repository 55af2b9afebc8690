/*
 * Builds the hour-by-hour visit report for one day. ShowPage takes year, month and day from the
 * query string, falls back to today when any of them is missing or zero, and packs them into a
 * yyyyMMdd integer. It asks Counters for that day's count and, when the count is positive, for its
 * single row of hourly totals. The totals become a 24-row table holding each hour's count and its
 * percentage of the busiest hour. The same date drives the previous, today and next-day links
 * stored in pagenumbers.
 */
using System;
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
	public class countdaymanage : AdminPage
	{
		public int Cday = 0;
		public int Cmonth = 0;
		public int Cyear = 0;
		public int MaxCount = 0;
		public int SumCount = 0;
		public int countday = 0;
		/// <summary>
		/// Days per month, indexed by month number; entry 0 only pads the list so that months 1 to
		/// 12 index it directly.
		/// </summary>
		public string[] LastdayArray;
		public int Lastday ;
		public DataTable countdaylist = new DataTable() ;
		public DataTable countdatalist;
		public string pagenumbers = "";
		
		override protected void ShowPage()
		{
			
			pagetitle = "分时访问";

			Cyear = FNTRequest.GetInt("year", 0);
			Cmonth = FNTRequest.GetInt("month", 0);
			Cday = FNTRequest.GetInt("day", 0);
			// Any missing part discards the whole requested date, so year=2024 with no month shows
			// today rather than a day of 2024.
			if (Cmonth==0 || Cyear ==0 || Cday ==0)
			{
				Cyear = Convert.ToInt32(Convert.ToDateTime(System.DateTime.Now).ToString("yyyy"));
				Cmonth = Convert.ToInt32(Convert.ToDateTime(System.DateTime.Now).ToString("MM"));
				Cday = Convert.ToInt32(Convert.ToDateTime(System.DateTime.Now).ToString("dd"));
			}
			
			countdatalist = new System.Data.DataTable();
			countdatalist.Columns.Add("hour");
			countdatalist.Columns.Add("counts");
			countdatalist.Columns.Add("proportion");
			
			// Example: 2024, 3 and 5 become "20240305" and then the integer 20240305.
			int date = Convert.ToInt32(Cyear.ToString("0000")+Cmonth.ToString("00")+Cday.ToString("00"));
			countday = Counters.GetCountDay(date);

			string lastdays ;

			// Any year divisible by 4 gets a 29-day February.
			if (Cyear%4 ==0)
			{
				lastdays ="31,31,29,31,30,31,30,31,31,30,31,30,31";
				LastdayArray = lastdays.Split(',');
			}
			else
			{
				lastdays ="31,31,28,31,30,31,30,31,31,30,31,30,31";
				LastdayArray = lastdays.Split(',');
			}
			Lastday = Convert.ToInt32(LastdayArray[Cmonth]);
			// With a count of zero, both hourly tables stay empty and SumCount and MaxCount stay
			// 0.
			if (countday>0)
			{ 
				countdaylist = Counters.GetCountDayList(date);
				MaxCount =0;

				for (int i=0;i<24;i++)
				{	
					// Column 0 of the row is skipped; columns 1 to 24 hold hours 00 to 23.
					SumCount +=Convert.ToInt32(countdaylist.Rows[0][i+1].ToString());

					if (Convert.ToInt32(countdaylist.Rows[0][i+1].ToString())>MaxCount)
					{
						MaxCount = Convert.ToInt32(countdaylist.Rows[0][i+1].ToString());
					}
				}
				for (int i=0;i<24;i++)
				{
					DataRow dr = countdatalist.NewRow();
					dr["hour"] = i.ToString("00");
					dr["counts"] = countdaylist.Rows[0][i+1].ToString();
					// Integer percentage of the peak hour: 30 visits against a peak of 120 gives
					// 100*30/120 = 25, and the peak hour itself gives 100.
					dr["proportion"] = MaxCount==0?MaxCount.ToString():Convert.ToString(100*Convert.ToInt32(countdaylist.Rows[0][i+1].ToString())/MaxCount);
					countdatalist.Rows.Add(dr);
				}				
			}			 
			int lastday = 0;
			int lastmonth = 0;
			int lastyear = 0;
			lastday = Cday-1;
			lastmonth = Cmonth;
			lastyear = Cyear;
			// Stepping back from the 1st: March 1 goes to the last day of February, and January 1
			// wraps to December 31 of the previous year.
			if (lastday < 1)
			{
				lastmonth = lastmonth - 1;
				if (lastmonth < 1)
				{
					lastmonth = lastmonth + 12;
					lastyear = lastyear - 1;
				}
				lastday = Convert.ToInt32(LastdayArray[lastmonth]);
			}
			int nextday = 0;
			int nextmonth = 0;
			int nextyear = 0;
			nextday = Cday+1;
			nextmonth = Cmonth;
			nextyear = Cyear;
			// Lastday is the length of the requested month, so December 31 rolls over to January 1
			// of the next year.
			if (nextday > Lastday)
			{
				nextmonth = nextmonth +1;
				if (nextmonth > 12)
				{
					nextmonth = 1;
					nextyear = nextyear +1;
				}
				nextday = 1;			
			}
			// The middle link uses the current clock, not the requested date.
			pagenumbers = "<a href=\"countdaymanage.aspx?year="+lastyear+"&month="+lastmonth+"&day="+lastday+"\">上一天</a>  <a href=\"countdaymanage.aspx?year="+Convert.ToDateTime(System.DateTime.Now).ToString("yyyy")+"&month="+Convert.ToDateTime(System.DateTime.Now).ToString("MM")+"&day="+Convert.ToDateTime(System.DateTime.Now).ToString("dd")+"\">当前天</a>  <a href=\"countdaymanage.aspx?year="+nextyear+"&month="+nextmonth+"&day="+nextday+"\">下一天</a> ";
			
		}

	}
}
