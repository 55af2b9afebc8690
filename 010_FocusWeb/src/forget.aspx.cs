/*
 * Handles the password-reset form post: after a cross-site check it requires a username and email,
 * confirms the user exists, checks the captcha when enabled, and matches the email's account to
 * the name before setting a random new password and mailing it. Each failed check adds an error
 * line and returns, so the password changes only after every check passes.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Focus.Factory;
using Focus.Common;
using Focus.Entity;
using Focus.Web.UI.Pages;
using Focus.Config;

namespace Focus.Web
{
	public class forget : BasePage
	{
		protected override void ShowPage()
		{
			if (ispost)
			{
				//防止夸站提交
				if (Utils.IsCrossSitePost())
				{
					AddErrLine("您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。");
					return;
				}

				string username = FNTRequest.GetString("username");
				string email = FNTRequest.GetString("email");

				if (username.Equals(""))
				{
					SetUrl("forget.aspx");
					AddErrLine("用户名不能为空");
					return;
				}
				if (email.Equals(""))
				{
					SetUrl("forget.aspx");
					AddErrLine("注册时的邮箱不能为空");
					return;
				}
				if (!Users.Exists(username))
				{
					SetUrl("forget.aspx");
					AddErrLine("此用户不存在。");
					return;
				}
				if (isseccode)
				{
					if (FNTRequest.GetString("verify").Equals(""))
					{
						AddErrLine("验证码不能为空");
						return;
					}
					// The typed code is compared with the server-side CheckCode cookie, and the
					// true argument makes the match ignore case.
					if (string.Compare(Utils.TakeServerCookie("CheckCode"), FNTRequest.GetString("verify"), true) != 0)
					{
						AddErrLine("验证码错误");
						return;
					}
				}

				UserInfo userinfo = Users.GetUserInfo(Users.FindUserEmail(email));
				// A null lookup and an email that belongs to another user give the same error, and
				// the name match ignores case.
				if (userinfo == null || string.Compare(userinfo.Username, username, true) != 0)
				{
					SetUrl("forget.aspx");
					AddErrLine("注册时的邮箱不正确。");
					return;
				}

				string newPsw = Logins.CreateAuthStr(6, false);
				Users.UpdateUserPassword(userinfo.Uid, newPsw);
				SendEmail(username, email, newPsw);

				SetUrl("index.aspx");
				AddMsgLine("新的密码已发送到您的邮箱，请查收。");
			}
		}
		private void SendEmail(string username, string email, string newpsw)
		{
			Emails.SendPswMail(username, email, newpsw);
		}
	}
}
