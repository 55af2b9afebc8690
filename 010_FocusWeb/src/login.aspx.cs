/*
 * Signs a user in from the posted login form and records the session. ShowPage first restores the
 * remember-me choices from cookies and sets the default return page. On a post it checks the
 * request origin, the required fields and the optional captcha before calling Users.CheckPassword.
 * A successful check writes the login cookie, replaces this IP's online-user rows, optionally logs
 * the visit, saves the preference and remember cookies, and then redirects. Each rejection adds an
 * error line and writes no login cookie.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Factory;
using Focus.Config;
using Focus.Entity;

namespace Focus.Web
{
    public class login : Focus.Web.UI.Pages.BasePage
    {
        /// <summary>
        /// Return address from the url query value; when it is non-empty it takes priority over
        /// config.Loginback after a successful login.
        /// </summary>
        public string url = "";

        public int is_saveusername = 1;

        public int is_savepassword = 0;

        public int expires = 43200;

        /// <summary>
        /// When 1, the posted remember-me choices are read and stored. Any other value forces
        /// is_saveusername to 1 and leaves is_savepassword and expires at their cookie values.
        /// </summary>
        public int r = 1;

        protected override void ShowPage()
        {
            pagenav = "用户登录";
            pagetitle = "用户登录";
            url = FNTRequest.GetString("url");
            r = FNTRequest.GetInt("r", 1);
            // Missing or non-numeric cookie values fall back to the same defaults as the field
            // initializers, so a first visit starts with username saving on and password saving
            // off.
            is_saveusername = Utils.StrToInt(Utils.GetCookie("is_saveusername"), 1);
            is_savepassword = Utils.StrToInt(Utils.GetCookie("is_savepassword"), 0);
            expires = Utils.StrToInt(Utils.GetCookie("expires"), 43200);
            // SetUrl gets config.Loginback, or index.aspx when that is empty; the redirects
            // further down build their own addresses.
            if (config.Loginback != "")
            {
                this.SetUrl(config.Loginback);
            }
            else
            {
                this.SetUrl("index.aspx");
            }

            // A signed-in user (userid other than -1) gets only a notice, and the method returns
            // before any form data is read.
            if (userid != -1)
            {
                AddMsgLine("您已经登录，无须重复登录");
                ispost = true;
                return;
            }

            if (ispost)
            {
                if (Utils.IsCrossSitePost())
                {
                    this.AddErrLine("您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。");
                }
                else
                {
                    // The checks run in the order username, password, captcha, and each failure
                    // returns at once, so only the first problem is reported.
                    if (FNTRequest.GetString("username").Equals(""))
                    {
                        this.AddErrLine("用户名不能为空");
                        return;
                    }

                    if (FNTRequest.GetString("password").Equals(""))
                    {
                        this.AddErrLine("密码不能为空");
                        return;
                    }

                    if (isseccode)
                    {
                        if (FNTRequest.GetString("verify").Equals(""))
                        {
                            this.AddErrLine("验证码不能为空");
                            return;
                        }

                        if (string.Compare(Utils.TakeServerCookie("CheckCode"), FNTRequest.GetString("verify"), true) != 0)
                        {
                            this.AddErrLine("验证码错误");
                            return;
                        }
                    }

                    int result = -1;
                    int groupid = 4;
                    // The result is treated as the user id, with -1 meaning the check failed. The
                    // out parameter always replaces the initial groupid of 4 before it is used.
                    result = Users.CheckPassword(FNTRequest.GetString("username"), FNTRequest.GetString("password"), true, out groupid);
                    UserGroupInfo user_groupinfo = UserGroups.GetUserGroupInfo(groupid);
                    if (result != -1)
                    {
                        // Founder accounts skip both group checks. Other accounts are refused in
                        // group 3 (blocked, per the message) and group 5 (not yet activated).
                        if (!base.IsFounderUid(result) && user_groupinfo.Groupid == 3)
                        {
                            this.AddErrLine("对不起，您的帐户已被管理员屏蔽，请与管理员联系。");
                        }
                        else
                        {
                            if (!base.IsFounderUid(result) && user_groupinfo.Groupid == 5)
                            {
                                this.AddErrLine("对不起，您的帐户还未开通。");
                            }
                            else
                            {
                                // The login cookie is written first. Then rows for this IP are
                                // removed from the online list before a new entry is created for
                                // the user, so an earlier row from the same IP does not remain
                                // beside it.
                                global::Focus.Factory.Logins.WriteUserCookie(result, 0, config.Passwordkey);
                                global::Focus.Factory.OnlineUsers.DeleteRowsByIP(ip);
                                global::Focus.Factory.OnlineUsers.CreateUser(result, config.Onlinetimeout);
                                if (config.Adminvistlog == 1)
                                {
                                    global::Focus.Factory.AdminVistLogs.InsertLog(result, FNTRequest.GetString("username"), groupid, user_groupinfo.Groupname, ip, "用户前台登陆", "前台登陆,用户名为: " + FNTRequest.GetString("username"));
                                }

                                // With r=1 and a form that omits is_saveusername, GetInt returns
                                // 0, so the saved-username cookie is cleared below. A non-numeric
                                // expires value becomes 43200.
                                if (r == 1)
                                {
                                    is_saveusername = FNTRequest.GetInt("is_saveusername", 0);
                                    is_savepassword = FNTRequest.GetInt("is_savepassword", 0);
                                    expires = Utils.StrToInt(FNTRequest.GetString("expires"), 43200);
                                    Utils.WriteCookie("is_saveusername", is_saveusername.ToString(), 5256000);
                                    Utils.WriteCookie("is_savepassword", is_savepassword.ToString(), 5256000);
                                    Utils.WriteCookie("expires", expires.ToString(), 5256000);
                                }
                                else
                                {
                                    is_saveusername = 1;
                                    Utils.WriteCookie("is_saveusername", is_saveusername.ToString(), 5256000);
                                }

                                // The remember cookies use expires as their lifetime, while
                                // clearing writes an empty value with the fixed 5256000 lifetime.
                                if (is_saveusername == 1)
                                {
                                    Utils.WriteCookie("saveusername", Utils.UrlEncode(FNTRequest.GetString("username")), expires);
                                }
                                else
                                {
                                    Utils.WriteCookie("saveusername", "", 5256000);
                                }

                                if (is_savepassword == 1)
                                {
                                    // The password goes through Logins.SetCookiePassword with
                                    // config.Passwordkey before it is stored.
                                    Utils.WriteCookie("savepassword", Logins.SetCookiePassword(FNTRequest.GetString("password"), config.Passwordkey), expires);
                                }
                                else
                                {
                                    Utils.WriteCookie("savepassword", "", 5256000);
                                }

                                // Redirect priority: first the url value, then config.Loginback
                                // prefixed with BaseConfigs.GetWebpath. Only when both are empty
                                // does the page show a success message with SetMetaRefresh(3).
                                if (url != "")
                                {
                                    this.Context.Response.Redirect(url);
                                }
                                else
                                {
                                    if (config.Loginback != "")
                                    {
                                        this.Context.Response.Redirect(global::Focus.Config.BaseConfigs.GetWebpath + config.Loginback);
                                    }
                                    else
                                    {
                                        SetMetaRefresh(3);
                                        this.AddMsgLine("登陆成功");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed attempt is logged with result -1 and the group name from the
                        // page's usergroupinfo.
                        if (config.Adminvistlog == 1)
                        {
                            AdminVistLogs.InsertLog(result, FNTRequest.GetString("username"), groupid, usergroupinfo.Groupname, ip, "用户前台登录", "前台登录,用户名为: " + FNTRequest.GetString("username"), 0);
                        }

                        this.AddErrLine("用户名或密码错误");
                    }
                }
            }
        }
    }
}
