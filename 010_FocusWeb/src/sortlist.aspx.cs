/*
 * Loads the section given by the inherited sortid and uses its name as the page title, or adds an
 * error line when no such section exists.
 */
using System.Web;
using System.Web.UI;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
    public class sortlist : BasePage
    {
        public SortInfo sortinfo = new SortInfo();
        public int c_sortid = 0;

        protected override void ShowPage()
        {
            sortinfo = Sorts.GetSortInfo(sortid);
            if (sortinfo == null)
            {
                AddErrLine("该栏目不存在。");
                return;
            }
            pagetitle = sortinfo.Sortname;
        }
    }
}
