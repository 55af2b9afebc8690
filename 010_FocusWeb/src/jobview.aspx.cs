/*
 * Shows one job posting picked by the id query value. Checks run in order, and each failure adds
 * an error line and returns: the job exists, its State is 1, its section exists, and the viewer's
 * group is allowed. The section counter is updated only after all of them pass and only when
 * Counterbreak is 1.
 */
using System.Web;
using System.Web.UI;
using Focus.Common;
using Focus.Factory;
using Focus.Entity;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
    public class jobview : BasePage
    {
        public int id = 0;
        public SortInfo sortinfo = new SortInfo();
        public JobInfo jobinfo = new JobInfo();

        protected override void ShowPage()
        {
            id = FNTRequest.GetInt("id", 0);
            jobinfo = Jobs.GetJobInfo(id);
            if (jobinfo == null)
            {
                AddErrLine("您所查看的页面可能已被删除或者不存在!");
                return;
            }
            if (jobinfo.State != 1)
            {
                AddErrLine("此新闻信息未经审核！");
                return;
            }
            // Overrides the inherited sortid with the job's section before loading it.
            sortid = jobinfo.Sortid;
            sortinfo = Sorts.GetSortInfo(sortid);
            if (sortinfo == null)
            {
                AddErrLine("没有此栏目内容。");
                return;
            }
            pagetitle = jobinfo.Jobname;
            pagenav = sortinfo.Pathlist;
            if (sortinfo.Groupflag != "" && usergroupid != 2)
            {
                if (!Utils.InArray(usergroupid.ToString(), sortinfo.Groupflag))
                {
                    AddErrLine(config.Viewflagmessage);
                    return;
                }
            }
            if (config.Counterbreak == 1)
            {
                Sorts.UpdateSortCounts(sortid, 1);
            }
        }
    }
}
