/*
 * Lists the downloads of one category page by page, taking page size, breadcrumb and title from
 * that category's own settings.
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
    public class downloadlist : Focus.Web.UI.Pages.BasePage
    {
        public int typeid;

        public int pageid;

        public int recordcount;

        public int pagecount;

        public SortInfo sortinfo = new SortInfo();

        public string pagenumbers = "";

        public DataTable recordlist = new DataTable();

        protected override void ShowPage()
        {
            // The page number comes from the page query value and defaults to 1; sortid is
            // inherited from BasePage.
            pageid = FNTRequest.GetInt("page", 1);
            sortinfo = Sorts.GetSortInfo(sortid);
            if (sortinfo == null)
            {
                this.AddErrLine("该栏目不存在。");
            }
            else
            {
                pagesize = sortinfo.Pagesize;
                pagenav = sortinfo.Pathlist;
                pagetitle = sortinfo.Sortname;
                recordcount = DownLoads.GetDownLoadRecordCount(sortid);
                // The record count is fetched first because the current page is recalculated from
                // it and the page size, which also yields pagecount for the page links.
                pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
                recordlist = DownLoads.GetDownLoadList(pagesize, pageid, sortid);
                // Links reuse sortid and the same page query key that this method reads at its
                // start.
                pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pagename + "?sortid=" + sortid.ToString(), 8, "page", null);
            }
        }
    }
}
