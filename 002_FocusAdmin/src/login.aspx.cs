/*
 * Handles sign-in to the admin back office: it restores the remember-me choices from cookies,
 * stops at once unless Logintype is 0 or 1, and on a post checks the username, password and
 * verification code in that order. Valid credentials then pass group checks, which founders skip,
 * before the login cookie, the online-user row, the remember-me cookies and an optional visit log
 * are written and the user is sent to default.aspx. Bad credentials are optionally logged and
 * shown an error.
 */
using System;
using System.Web;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Cache;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class login : AdminPage
    {
		/// <summary>
		/// Form defaults that ShowPage replaces from cookies: remember the username on, remember
		/// the password off.
		/// </summary>
		public int is_saveusername=1;
		public int is_savepassword=0;
		public int expires=43200;

        protected override void ShowPage()
        {
			pagetitle = config.Webtitle + " - " + "用户登录后台管理系统(Focus BMS V"+ focusver+")"+(isregister?"":"(软件未注册)");
			is_saveusername=Utils.StrToInt(Utils.GetCookie("is_saveusername"),1);
			is_savepassword=Utils.StrToInt(Utils.GetCookie("is_savepassword"),0);
			expires=Utils.StrToInt(Utils.GetCookie("expires"),43200);

			if(config.Logintype!=0 && config.Logintype!=1)
			{
				AddErrLine("对不起，系统不允许这种方式登录后台。");
				SetShowClose(true);
				ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
				return;                
			}
			
			//用户已经登录
			if (userid > 0)
			{
				AddMsgLine("您已经登录，无须重复登录。");
				SetUrl("default.aspx");
				SetShowClose(true);
				SetMetaRefresh(3);
				ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
				// Setting ispost sends a user who is already signed in into the post branch below,
				// even without a submitted form.
				ispost = true;
			}

			if(ispost)
			{
				//用户名为空
				if (FNTRequest.GetString("username").Equals(""))
				{
					AddErrLine("用户名不能为空。");
					SetShowClose(true);
					SetMetaRefresh(3);
					ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
					return;
				}

				//密码为空
				if (FNTRequest.GetString("password").Equals(""))
				{
					AddErrLine("密码不能为空。");
					SetShowClose(true);
					SetMetaRefresh(3);
					ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
					return;
				}

				//验证码为空
				if (FNTRequest.GetString("verify").Equals(""))
				{
					AddErrLine("验证码不能为空。");
					SetShowClose(true);
					SetMetaRefresh(3);
					ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
					return;
				}

				//验证码错误
				if (string.Compare(Utils.TakeServerCookie("CheckCode"), FNTRequest.GetString("verify"), true) != 0)
				{
					AddErrLine("验证码错误。");
					SetShowClose(true);
					SetMetaRefresh(3);
					ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
					return;					
				}

				int uid = -1;
				int groupid = -1;
				//检查用户是否可以登录
				uid = Users.CheckPassword(FNTRequest.GetString("username"), FNTRequest.GetString("password"), true, out groupid);
				UserGroupInfo _groupinfo = UserGroups.GetUserGroupInfo(groupid);
				if (uid > 0)
				{
					//用户被管理员屏蔽
					if (!IsFounderUid(uid) && _groupinfo.Groupid == 3)
					{
						AddErrLine("对不起，您的帐户已被管理员屏蔽，请与管理员联系。");
						SetShowClose(true);
						SetMetaRefresh(3);
						ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
						return;
					}

					//用户还未验证
					if (!IsFounderUid(uid) && _groupinfo.Groupid == 5)
					{
						// This rejection sets a URL and returns without calling ShowMessage,
						// unlike the other error paths.
						SetUrl("index.aspx");
						AddErrLine("对不起，您的帐户还未开通。");
						return;
					}

					//用户没有登录后台权限
					if (!IsFounderUid(uid) && _groupinfo.AllowAdmin != 1)
					{
						AddErrLine("对不起，您的帐户没有登录后台管理系统的权限。");
						SetShowClose(true);
						SetMetaRefresh(3);
						ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
						return;
					}


					//写登录信息
					Logins.WriteUserCookie(uid, 0, config.Passwordkey);

					//更新在线状态表
					OnlineUsers.DeleteRowsByIP(ip);
					OnlineUsers.CreateUser(uid, config.Onlinetimeout);

					// Missing checkboxes read as 0, which turns the option off. The three
					// preference cookies get the fixed lifetime 5256000, while the saved
					// credentials use the chosen expires value.
					is_saveusername=FNTRequest.GetInt("is_saveusername",0);
					is_savepassword=FNTRequest.GetInt("is_savepassword",0);
					expires=Utils.StrToInt(FNTRequest.GetString("expires"),43200);
					Utils.WriteCookie("is_saveusername", is_saveusername.ToString(), 5256000);
					Utils.WriteCookie("is_savepassword", is_savepassword.ToString(), 5256000);
					Utils.WriteCookie("expires", expires.ToString(), 5256000);
					if(is_saveusername==1)
					{
						Utils.WriteCookie("saveusername", Utils.UrlEncode(FNTRequest.GetString("username")), expires);
					}
					else
					{
						// An empty value replaces any username saved before.
						Utils.WriteCookie("saveusername", "", 5256000);
					}
					if(is_savepassword==1)
					{
						// The password is stored as SetCookiePassword returns it with the
						// Passwordkey, not as it was typed.
						Utils.WriteCookie("savepassword", Logins.SetCookiePassword(FNTRequest.GetString("password"), config.Passwordkey), expires);
					}
					else
					{
						Utils.WriteCookie("savepassword", "", 5256000);
					}

					//写入后台管理日志
					if (config.Adminvistlog == 1)
					{
						AdminVistLogs.InsertLog(uid, FNTRequest.GetString("username"), groupid, _groupinfo.Groupname, ip, "用户后台登录", "后台登录,用户: " + FNTRequest.GetString("username"), StateType.Success);
					}

					Context.Response.Redirect("default.aspx");
				}
				else
				{
					//写入后台管理日志
					if (config.Adminvistlog == 1)
					{
						// Failed attempts are logged with the uid and groupid that CheckPassword
						// returned.
						AdminVistLogs.InsertLog(uid, FNTRequest.GetString("username"), groupid, usergroupinfo.Groupname, ip, "用户后台登录", "后台登录,用户: " + FNTRequest.GetString("username"), StateType.Failed);
					}

					SetShowClose(true);
					SetMetaRefresh(5);
					// A failed login waits 5 seconds before refreshing, where the other errors
					// wait 3.
					ShowMessage("用户名或密码错误！", MessageBoxType.MsgboxType1);
				}
			}
        }
    }
}
