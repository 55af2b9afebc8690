/*
 * Shows one job application and the job it was made for, only to signed-in users allowed to see
 * it. Founders see every record; other users see only records whose Sortid is listed in their
 * group's AdminSorts.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Web
{
    public class jobacceptview : Focus.Web.UI.Pages.BasePage
    {
        public int id;

        /// <summary>
        /// Stays an empty JobInfo unless every check passes, because only the last branch replaces
        /// it.
        /// </summary>
        public JobInfo jobinfo = new JobInfo();

        public JobAcceptInfo jobacceptinfo = new JobAcceptInfo();

        protected override void ShowPage()
        {
            id = FNTRequest.GetInt("id", 0);
            if (userid == -1)
            {
                this.AddErrLine("您尚未登录。");
            }
            else
            {
                jobacceptinfo = JobAccepts.GetJobAcceptInfo(id);
                if (jobacceptinfo == null)
                {
                    this.AddErrLine("此应聘信息已被删除！");
                }
                else if (!isfounder && !Utils.InArray(jobacceptinfo.Sortid.ToString(), usergroupinfo.AdminSorts))
                {
                    this.AddErrLine("对不起，您没有权限。");
                }
                else
                {
                    pagetitle = "应聘信息";
                    pagenav = "应聘信息";
                    jobinfo = Jobs.GetJobInfo(jobacceptinfo.Jobid);
                }
            }
        }
    }
}
