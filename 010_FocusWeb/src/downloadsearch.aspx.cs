/*
 * Searches downloads by keyword and search type, either across all categories or within one, and
 * shows the matches page by page. An empty keyword stops with an error before any query runs. A
 * category id that matches no category stops before anything is counted.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Config;

namespace Focus.Web
{
    public class downloadsearch : Focus.Web.UI.Pages.BasePage
    {
        public string searchtype;

        public string keyword;

        public int pageid;

        public int recordcount;

        public int pagecount;

        public SortInfo sortinfo = new SortInfo();

        public string pagenumbers = "";

        public DataTable recordlist = new DataTable();

        private string pageurl;

        protected override void ShowPage()
        {
            searchtype = FNTRequest.GetString("searchtype");
            keyword = FNTRequest.GetString("keyword");
            pageid = FNTRequest.GetInt("page", 1);
            if (keyword == "")
            {
                this.AddErrLine("请输入关键字。");
            }
            else
            {
                // A sortid of 0 means search every category, so no category lookup is done and the
                // breadcrumb and title are generic.
                if (sortid != 0)
                {
                    sortinfo = Sorts.GetSortInfo(sortid);
                    if (sortinfo == null)
                    {
                        this.AddErrLine("该栏目不存在。");
                        // Returns early so no search runs against a missing category.
                        return;
                    }

                    pagenav = "站内搜索 >> 下载搜索 >> " + sortinfo.Sortname;
                    pagetitle = sortinfo.Sortname + " - 下载搜索 - 站内搜索";
                }
                else
                {
                    pagenav = "站内搜索 >> 下载搜索 ";
                    pagetitle = "下载搜索 - 站内搜索";
                }
                // Unlike the category list pages, pagesize is not taken from a category here, so
                // the base page's value drives both the count-based page calculation and the list
                // query.
                recordcount = DownLoads.GetSearchDownLoadRecordCount(searchtype, keyword, sortid);
                pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
                recordlist = DownLoads.GetSearchDownloadList(pagesize, pageid, searchtype, keyword, sortid);
                // The link base URL encodes sortid, searchtype and keyword so that each page link
                // repeats the same search.
                pageurl = Globals.CreateSearchUrl(pagename, sortid, searchtype, keyword);
                pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pageurl, 8, "page", null);
            }
        }
    }
}
