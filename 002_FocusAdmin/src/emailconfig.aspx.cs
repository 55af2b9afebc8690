/*
 * Lets the founder view and change the system mail settings and send a test message. ShowPage
 * shows a no-permission message to anyone who is not the founder. Page_Load fills the SMTP host,
 * sender, user name and password boxes from EmailConfigs on the first request only, so a postback
 * keeps what was typed. Both button handlers first require CheckCookie, and they write an admin
 * visit log entry only when config.Adminvistlog is 1.
 */
using System;
using System.Web;
using Focus.Web.UI.Pages;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
	public class emailconfig : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected Focus.Control.TextBox smtp;
		protected Focus.Control.TextBox sysemail;
		protected Focus.Control.TextBox userName;
		protected Focus.Control.TextBox _password; 
		protected Focus.Control.Button SaveEmailInfo;
		protected Focus.Control.TextBox testEmail;
		protected Focus.Control.Button sendTestEmail;
		override protected void ShowPage()
		{
			if (!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text, 0);
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				EmailConfigInfo eci = EmailConfigs.GetConfig();
				smtp.Text = eci.Smtp;
				sysemail.Text = eci.Sysemail;
				userName.Text = eci.Username;
				_password.Text = eci.Password;	
			}
		}

		protected void SaveEmailInfo_Click(object sender, System.EventArgs e)
		{
			if (!CheckCookie())
			{
				return;
			}

			// The stored config is reloaded and only these four fields are overwritten, so its
			// other settings survive the save.
			EmailConfigInfo eci = EmailConfigs.GetConfig();

			eci.Smtp = smtp.Text;
			eci.Sysemail = sysemail.Text;
			eci.Username = userName.Text;
			eci.Password = _password.Text;

			// Emails.ReSetISmtpMail runs only after a successful save; success then reloads the
			// page, while failure only alerts.
			if (EmailConfigs.SaveConfig(eci))
			{
				Emails.ReSetISmtpMail();
				if (config.Adminvistlog == 1)
				{
					AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "修改系统邮箱设置", "修改系统邮箱为："+sysemail.Text, StateType.Succeed);
				}
				RegisterStartupScript("PAGE", "window.location.href='emailconfig.aspx';");
			}
			else
			{
				if (config.Adminvistlog == 1)
				{
					AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "修改系统邮箱设置", "修改系统邮箱为："+sysemail.Text, StateType.Failed);
				}
				Alert("配置失败，请检查输入是否正确。");
			}
		}

		protected void sendTestEmail_Click(object sender, System.EventArgs e)
		{
			if (!CheckCookie())
			{
				return;
			}
			// Only an exactly empty box is rejected here; any other text is passed on as the
			// recipient.
			if (testEmail.Text != "")
			{
				
				Emails.FocusSmtpMailToUser(testEmail.Text, "视点方配(Focus BMS)测试邮件", "这是一封视点方配(Focus BMS)邮箱设置页面发送的测试邮件!");
				if (config.Adminvistlog == 1)
				{
					AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "测试发送邮件", "发送的测试邮件至："+testEmail.Text, StateType.Succeed);
				}
				RegisterStartupScript("PAGE", "window.location.href='emailconfig.aspx';");
			}
			else
			{
				// This script string carries its own script tags, unlike the redirect scripts
				// above.
				RegisterStartupScript("","<script>alert('请输入测试发送EMAIL地址!');</script>");
			}

		}
	}
}
