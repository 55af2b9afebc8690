/*
 * Shows one job application and its job to an admin. ShowPage requires a login and loads the
 * application by id, reporting when it has been deleted. It then loads the job and checks the
 * job's sort against the admin's sorts.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Entity;
using Focus.Web.UI.Pages;
using Focus.Common;
using Focus.Factory;

namespace Focus.Admin
{
    /// <summary>
    /// jobacceptview 的摘要说明。
    /// </summary>
    public class jobacceptview : AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Default instances keep the page's fields non-null when ShowPage returns early.
        /// </summary>
        public JobInfo jobinfo = new JobInfo();
        public JobAcceptInfo jobacceptinfo = new JobAcceptInfo();
        public int id;

        protected override void ShowPage()
        {
            id = FNTRequest.GetInt("id", 0);

            if (userid == -1)
            {
                AddErrLine("您尚未登录。");
                return;
            }

            jobacceptinfo = JobAccepts.GetJobAcceptInfo(id);

            if (jobacceptinfo == null)
            {
                AddErrLine("此应聘信息已被删除！");
                return;
            }

            pagetitle = "应聘信息";
            jobinfo = Jobs.GetJobInfo(jobacceptinfo.Jobid);

            // The check uses the sort of the job itself, not a value from the request.
            if (!this.isfounder && !Utils.InArray(jobinfo.Sortid.ToString(), this.usergroupinfo.AdminSorts))
            {
                this.AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
        }

    }
}
