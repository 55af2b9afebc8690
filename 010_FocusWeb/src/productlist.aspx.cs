/*
 * Lists the products of one category page by page, optionally narrowed to one product type given
 * by the typeid query value. Page size, breadcrumb and title come from the category's settings.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Common.Generic;
using Focus.Entity;
using Focus.Factory;
using Focus.Config;

namespace Focus.Web
{
    public class productlist : Focus.Web.UI.Pages.BasePage
    {
        public int typeid;

        public int pageid;

        public int recordcount;

        public int pagecount;

        public SortInfo sortinfo = new SortInfo();

        public string pagenumbers = "";

        public List<ProductInfo> recordlist = new List<ProductInfo>();

        protected override void ShowPage()
        {
            typeid = FNTRequest.GetInt("typeid", 0);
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

                // A typeid of 0, the default when absent, means all types; a nonzero type appends
                // its name to both the breadcrumb and the title.
                if (typeid != 0)
                {
                    pagenav = pagenav + " >> " + GetTypeName(typeid);
                    pagetitle = pagetitle + " - " + GetTypeName(typeid);
                }

                // The count and the list are both filtered by sortid and typeid, so the
                // recalculated page and pagecount match the rows returned.
                recordcount = global::Focus.Factory.Products.GetProductRecordCount(sortid, typeid);
                pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
                recordlist = global::Focus.Factory.Products.GetProductList(pagesize, pageid, sortid, typeid, 0);
                // Links carry sortid and typeid so paging keeps the same type filter.
                pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pagename + "?sortid=" + sortid.ToString() + "&typeid=" + typeid.ToString(), 8, "page", null);
            }
        }
    }
}
