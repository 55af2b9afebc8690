/*
 * Handles the change-password form for a logged-in user. A post goes through a chain of checks:
 * cross-site origin, empty old password, empty new password, mismatched confirmation, then wrong
 * old password. Each failed check stops with an error and a link back to this page. Only when
 * every check passes is the new password stored. The password cookie and the online-user record
 * are then rewritten from the new password's MD5, and the change is logged if admin visit logging
 * is on.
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
using Focus.Entity;
using Focus.Factory;
using Focus.Config;

namespace Focus.Web
{
    public class changepassword : Focus.Web.UI.Pages.BasePage
    {
        protected override void ShowPage()
        {
            pagetitle = "更改用户密码";
            // A userid of -1 means no one is logged in; the page then shows only an error and
            // never reads the form.
            if (userid == -1)
            {
                AddErrLine("您尚未登录。");
            }
            else
            {
                // A plain request just renders the form; everything below runs only on a post.
                if (ispost)
                {
                    if (Utils.IsCrossSitePost())
                    {
                        this.SetUrl("changepassword.aspx");
                        this.AddErrLine("您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。");
                    }
                    else
                    {
                        if (FNTRequest.GetString("oldpassword").Trim() == "")
                        {
                            this.SetUrl("changepassword.aspx");
                            this.AddErrLine("请输入旧密码。");
                        }
                        else
                        {
                            if (FNTRequest.GetString("newpassword1").Trim() == "")
                            {
                                this.SetUrl("changepassword.aspx");
                                this.AddErrLine("新密码不能为空。");
                            }
                            else
                            {
                                // Both fields are compared after trimming, so trailing or leading
                                // spaces in just one of them do not count as a mismatch.
                                if (FNTRequest.GetString("newpassword2").Trim() != FNTRequest.GetString("newpassword1").Trim())
                                {
                                    this.SetUrl("changepassword.aspx");
                                    this.AddErrLine("两次输入密码不相同。");
                                }
                                else
                                {
                                    // The submitted old password is checked against the stored one
                                    // for userid; a result of -1 means it did not match and
                                    // nothing is updated.
                                    if (Users.CheckPassword(userid, FNTRequest.GetString("oldpassword"), true) == -1)
                                    {
                                        this.SetUrl("changepassword.aspx");
                                        this.AddErrLine("旧密码错误。");
                                    }
                                    else
                                    {
                                        if (Users.UpdateUserPassword(userid, FNTRequest.GetString("newpassword1")))
                                        {
                                            // Rewrites the password cookie and the online-user
                                            // entry so both hold the new password's MD5, the
                                            // cookie value being encoded with the configured
                                            // Passwordkey, and neither keeps the old password.
                                            Logins.WriteCookie("password", Logins.SetCookiePassword(Utils.MD5(FNTRequest.GetString("newpassword1")), config.Passwordkey));
                                            OnlineUsers.UpdatePassword(olid, Utils.MD5(FNTRequest.GetString("newpassword1")));
                                            // The change is logged only when Adminvistlog is
                                            // exactly 1.
                                            if (config.Adminvistlog == 1)
                                            {
                                                AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "更新密码", "");
                                            }

                                            this.SetUrl("changepassword.aspx");
                                            this.AddMsgLine("密码更改成功。");
                                        }
                                        else
                                        {
                                            this.SetUrl("changepassword.aspx");
                                            this.AddMsgLine("更新密码失败，请检查输入是否正确。");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
