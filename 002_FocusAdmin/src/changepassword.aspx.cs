/*
 * Admin page that changes the logged-in user's password when Button1 is clicked. The three text
 * boxes are validated in turn, and the old password is checked through Users.CheckPassword. The
 * new password is then written with Users.UpdateUserPassword. Only if that update succeeds are the
 * cookie and online-user record refreshed and the page reloaded. Otherwise an alert is shown, and
 * a visit-log entry is recorded either way when config.Adminvistlog is 1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Cache;
using Focus.Web.UI;
using Focus.Web.UI.WebControls;
using Focus.Control;

namespace Focus.Admin
{
	public class changepassword : Focus.Web.UI.Pages.AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Focus.Control.TextBox oldpassword;
		protected Focus.Control.TextBox newpassword1;
		protected Focus.Control.TextBox newpassword2;
		protected Focus.Control.Button Button1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			if (CheckCookie())
			{
				// Checks run in order and stop at the first failure: empty old password, empty new
				// password, mismatched confirmation, then a CheckPassword result of -1.
				if (oldpassword.Text=="")
					Alert("请输入旧密码");
				else if (newpassword1.Text=="")
					Alert("新密码不能为空");
				else if (newpassword2.Text!=newpassword1.Text)
					Alert("两次输入密码不相同");
				else if (Users.CheckPassword(userid,oldpassword.Text,true) == -1)
					Alert("旧密码错误"); 
				else if(Users.UpdateUserPassword(userid, newpassword1.Text))/*数据库执行成功*/
				{
					// Both the cookie and the online-user record store the MD5 of the new
					// password, not the plain text.
					Logins.WriteCookie("password", Logins.SetCookiePassword(Utils.MD5(newpassword1.Text),config.Passwordkey));
					OnlineUsers.UpdatePassword(olid,Utils.MD5(newpassword1.Text));

					if(config.Adminvistlog == 1){
					  AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "更新密码", "更新系统登录密码", StateType.Succeed);
					}
					// Reloads changepassword.aspx through a startup script after a successful
					// change.
					RegisterStartupScript("PAGE", Utils.Location("changepassword.aspx"));
				}
				else
				{
					if(config.Adminvistlog == 1){
					  AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "更新密码", "更新系统登录密码", StateType.Failed);
					}
					Alert("无法更新数据库,请检查输入是否正确");
				}
			}
		}
	}
}
