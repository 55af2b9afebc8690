/*
 * Adds a job opening to the sort given by "sortid". ShowPage reads the sort and blocks users who
 * may not manage it. Page_Load prepares the sort label, the default review status and the type
 * list. Button1_Click builds a JobInfo from the form, stores it through PostJob and uses the
 * returned id to link attachments, write the admin log and redirect to the job list.
 */
using System;
using System.Data;
using Focus.Common;
using Focus.Entity;
using Focus.Data;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// jobadd 的摘要说明。
	/// </summary>
	public class jobadd : AdminPage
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

        public int sortid = 0;

		#region 显示页面
		protected override void ShowPage()
		{
			sortid=FNTRequest.GetInt("sortid",0);
			if(!this.isfounder && !Utils.InArray(sortid.ToString(),this.usergroupinfo.AdminSorts))
			{
				AddMsgLine("对不起，您没有权限。");
				this.SetShowClose(false);
				this.ShowMessage(this.msgbox_text, 0);
			}
		}
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				this.Label1.Text = "["+DatabaseProvider.GetInstance().GetSortName(sortid)+"]";
				
				// New jobs start with the site's configured default news state; groups without
				// AllowState 1 cannot change it.
				this.status.SelectedValue=this.config.Newsstate.ToString();
				if(!this.isfounder && this.usergroupinfo.AllowState != 1)
				{
					this.status.Enabled = false;
				}

				// Loads the types of this sort with no preselected value, because no record exists
				// yet.
				this.typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid));
			}
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
            JobInfo job = new JobInfo();
            job.Uid = this.userid;
            // Uses the sortid field that ShowPage filled, so the job lands in the sort that passed
            // the permission check.
            job.Sortid = sortid;
            job.Typeid = Utils.StrToInt(this.typeid.SelectedValue, 0);
            job.Jobname = this.jobname.Text;
            job.Address = this.address.Text;
            job.Income = this.income.Text;
            job.Rcount = this.rcount.Text;
            job.Indatetime = this.indatetime.Text;
            job.Content = this.Content.Value;
            // The post time is taken from the server clock when the job is saved.
            job.Postdatetime = Utils.GetDateTime();
            job.Attachments = this.attachments.Value;
            job.State = Utils.StrToInt(this.status.SelectedValue, 0);
            // PostJob returns the new job's id; any value of 0 or less counts as failure.
            int createid = DatabaseProvider.GetInstance().PostJob(job);
            if (createid > 0)
            {
                // Attachments are bound to the new id under category 3 once the row exists.
                Attachments.UpdateAttachment(this.attachments.Value, createid, sortid, 3);
                // The admin log is written only when Adminvistlog is set to 1 in the config.
                if (this.config.Adminvistlog == 1)
                {
                    AdminVistLogs.InsertLog(this.userid, this.username, this.usergroupid, this.grouptitle, this.ip, "添加招聘职位", "添加招聘职位,名称为: " + this.jobname.Text);
                }
                RegisterStartupScript("PAGE", "window.location.href='jobmanage.aspx?sortid=" + sortid.ToString() + "';");
            }
            else
            {
                Alert("无法更新数据库,请检查输入是否正确");
            }
		}
	}
}
