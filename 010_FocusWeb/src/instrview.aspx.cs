/*
 * Shows a section's instruction record, keyed by the inherited sortid rather than a query id. The
 * section must exist and pass the group check before the record is fetched. The title starts as
 * the section name and is replaced by the record's Title when that is not empty.
 */
using System.Web;
using System.Web.UI;
using Focus.Common;
using Focus.Factory;
using Focus.Entity;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
    public class instrview : BasePage
    {
        public SortInfo sortinfo = new SortInfo();
        public InstrInfo instrinfo = new InstrInfo();

        protected override void ShowPage()
        {
            sortinfo = Sorts.GetSortInfo(sortid);
            if (sortinfo == null)
            {
                AddErrLine("您所查看的栏目可能已被删除或者不存在!");
                return;
            }
            pagenav = sortinfo.Pathlist;
            pagetitle = sortinfo.Sortname;
            // As on the other pages, an empty Groupflag means open and group id 2 bypasses the
            // test.
            if (sortinfo.Groupflag != "" && usergroupid != 2)
            {
                if (!Utils.InArray(usergroupid.ToString(), sortinfo.Groupflag))
                {
                    AddErrLine(config.Viewflagmessage);
                    return;
                }
            }
            instrinfo = Instrs.GetInstrInfo(sortid);
            if (instrinfo == null)
            {
                AddErrLine("您所查看的页面可能已被删除或者不存在!");
                return;
            }
            if (instrinfo.Title != "")
            {
                pagetitle = instrinfo.Title;
            }
        }
    }
}
