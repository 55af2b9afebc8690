/*
 * Searches news by the keyword and searchtype query values, optionally within the inherited
 * sortid, and builds one page of results with pager links. The record count is fetched first
 * because it decides the page count and the page number used by the list query and the pager.
 */
using System.Text;
using System.Web;
using System.Web.UI;
using Focus.Common;
using Focus.Common.Generic;
using Focus.Factory;
using Focus.Entity;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
	public class newssearch : BasePage
	{
		public string searchtype;
		public string keyword;
		public SortInfo sortinfo = new SortInfo();
		public string pagenumbers = "";
		public int pageid;
		public int recordcount;
		public int pagecount;
		public List<NewsInfo> recordlist = new List<NewsInfo>();

		private string pageurl;

		protected override void ShowPage()
		{
			searchtype = FNTRequest.GetString("searchtype");
			keyword = FNTRequest.GetString("keyword");
			pageid = FNTRequest.GetInt("page", 1);
			// An empty keyword stops here, before any section lookup or query.
			if (keyword == "")
			{
				AddErrLine("请输入关键字。");
				return;
			}
			if (sortid != 0)
			{
				sortinfo = Sorts.GetSortInfo(sortid);
				if (sortinfo == null)
				{
					AddErrLine("该栏目不存在。");
					return;
				}
				pagenav = "站内搜索 >> 新闻搜索 >> " + sortinfo.Sortname;
				pagetitle = sortinfo.Sortname + " - 新闻搜索 - 站内搜索";
			}
			else
			{
				pagenav = "站内搜索 >> 新闻搜索 ";
				pagetitle = "新闻搜索 - 站内搜索";
			}
			recordcount = NewsFactory.GetSearchNewsRecordCount(searchtype, keyword, sortid);
			pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
			recordlist = NewsFactory.GetSearchNewsList(pagesize, pageid, searchtype, keyword, sortid);
			pageurl = Globals.CreateSearchUrl(pagename, sortid, searchtype, keyword);
			// The "page" argument matches the query name read into pageid, so pager links feed
			// back into this page.
			pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pageurl, 8, "page", null);
		}
	}
}
