/*
 * Edits an existing job record. ShowPage checks the requested sortid and then the job's own sortid
 * against the admin's sorts. Page_Load fills the form from the job on first load. Button1_Click
 * writes the posted values back and links attachments before returning to the job list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Data;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    /// <summary>
    /// jobedit 的摘要说明。
    /// </summary> 
    public class jobedit : AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected Focus.Control.TextBox jobname;
        protected Focus.Control.DropDownList typeid;
        protected Focus.Control.TextBox address;
        protected Focus.Control.TextBox income;
        protected Focus.Control.TextBox rcount;
        protected Focus.Control.TextBox indatetime;
        protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
        protected System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected Focus.Control.RadioButtonList status;
        protected Focus.Control.Button Button1;

        /// <summary>
        /// Read from the request in ShowPage and used for the type list, the attachment link and
        /// the redirect.
        /// </summary>
        public int sortid;
        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            if (!this.isfounder && !Utils.InArray(sortid.ToString(), this.usergroupinfo.AdminSorts))
            {
                this.AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
            // This second check means a job from a sort the admin may not manage cannot be reached
            // by passing an allowed sortid; a missing job skips the check.
            Focus.Entity.JobInfo currentjob = Factory.Jobs.GetJobInfo(FNTRequest.GetInt("id", 0));
            if (currentjob != null && !this.isfounder && !Utils.InArray(currentjob.Sortid.ToString(), this.usergroupinfo.AdminSorts))
            {
                this.AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Focus.Entity.JobInfo jobinfo = new Focus.Entity.JobInfo();
                jobinfo = Factory.Jobs.GetJobInfo(FNTRequest.GetInt("id", 0));

                // The label names the job's own sort, while the type list below is loaded for the
                // request sortid.
                Label1.Text = "[" + DatabaseProvider.GetInstance().GetSortName(jobinfo.Sortid) + "]";
                jobname.Text = jobinfo.Jobname;
                // The job's current type id is passed along with the list.
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid),jobinfo.Typeid.ToString()); 
                address.Text = jobinfo.Address;
                income.Text = jobinfo.Income;
                rcount.Text = jobinfo.Rcount;
                indatetime.Text = jobinfo.Indatetime;
                Content.Value = jobinfo.Content;
                attachments.Value = jobinfo.Attachments;
                this.status.SelectedValue = jobinfo.State.ToString();
                // Same rule as when adding: a non-founder whose AllowState is not 1 sees the state
                // but cannot change it.
                if (!this.isfounder && this.usergroupinfo.AllowState != 1)
                    this.status.Enabled = false;
            }

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // A fresh entity is filled from the form, and its Id comes from the query string
            // rather than from the loaded job.
            Focus.Entity.JobInfo jobinfo = new Focus.Entity.JobInfo();
            jobinfo.Typeid = Utils.StrToInt(this.typeid.SelectedValue, 0);
            jobinfo.Jobname = jobname.Text;
            jobinfo.Address = this.address.Text;
            jobinfo.Income = this.income.Text;
            jobinfo.Rcount = rcount.Text;
            jobinfo.Indatetime = this.indatetime.Text;
            jobinfo.Content = Content.Value;
            jobinfo.Attachments = attachments.Value;
            jobinfo.State = Utils.StrToInt(this.status.SelectedValue, 0);
            jobinfo.Id = FNTRequest.GetInt("id", 0);

            try
            {
                // The update runs before the attachment link, so a failure in UpdateAttachment
                // leaves the job updated and still shows the alert.
                DatabaseProvider.GetInstance().UpdateJob(jobinfo);
                Factory.Attachments.UpdateAttachment(attachments.Value, jobinfo.Id, sortid, 3);
                // Redirects by client script to the job list for the same sortid.
                RegisterStartupScript("PAGE", "window.location.href='jobmanage.aspx?sortid=" + sortid.ToString() + "';");
            }
            catch
            {
                Alert("无法更新数据库,请检查输入是否正确");
            }
        }
    }
}
