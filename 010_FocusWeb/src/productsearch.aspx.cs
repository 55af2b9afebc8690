/*
 * Runs a product search from the keyword, searchtype and optional sortid, and returns one page of
 * ProductInfo rows plus pager HTML. The total count comes first, since Utils.CalculateCurrentPage
 * uses it with pagesize to produce pagecount and the page index that the list query and the pager
 * then share.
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
	public class productsearch : BasePage
	{
		public string searchtype;
		public string keyword;
		public SortInfo sortinfo = new SortInfo();
		public string pagenumbers = "";
		public int pageid;
		public int recordcount;
		public int pagecount;
		public List<ProductInfo> recordlist = new List<ProductInfo>();

		private string pageurl;

		protected override void ShowPage()
		{
			searchtype = FNTRequest.GetString("searchtype");
			keyword = FNTRequest.GetString("keyword");
			pageid = FNTRequest.GetInt("page", 1);
			if (keyword == "")
			{
				AddErrLine("请输入关键字。");
				return;
			}
			// A sortid of 0 skips the section lookup and uses generic title and navigation text.
			if (sortid != 0)
			{
				sortinfo = Sorts.GetSortInfo(sortid);
				if (sortinfo == null)
				{
					AddErrLine("该栏目不存在。");
					return;
				}
				pagenav = "站内搜索 >> 商品搜索 >> " + sortinfo.Sortname;
				pagetitle = sortinfo.Sortname + " - 商品搜索 - 站内搜索";
			}
			else
			{
				pagenav = "站内搜索 >> 商品搜索 ";
				pagetitle = "商品搜索 - 站内搜索";
			}
			recordcount = Products.GetSearchProductRecordCount(searchtype, keyword, sortid);
			pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
			recordlist = Products.GetSearchProductList(pagesize, pageid, searchtype, keyword, sortid);
			// The pager base URL is built from the same sortid, searchtype and keyword as the
			// query.
			pageurl = Globals.CreateSearchUrl(pagename, sortid, searchtype, keyword);
			pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pageurl, 8, "page", null);
		}
	}
}
