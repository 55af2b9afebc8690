/*
 * Logs the admin out and shows a message that refreshes to login.aspx. It removes the user's
 * online record and clears the login cookie. It also sends an empty "fnt" cookie and ends the
 * forms-authentication session.
 */
using System.Web;
using Focus.Config;
using Focus.Entity;
using Focus.Common;
using Focus.Factory;

using Focus.Web;


using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class logout : AdminPage
    {
        protected override void ShowPage()
        {
            pagetitle = string.Format("{0} - 视点网站后台管理系统(Focus BMS V{1})", "退出系统", focusver);
            config = GeneralConfigs.GetConfig();


            // UpdateInfo is used here only to get the current online record, whose Olid identifies
            // the row to delete.
            OnlineUserInfo onlineuser = OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
            int olid = onlineuser.Olid;
            OnlineUsers.DeleteRows(olid);
            Logins.ClearUserCookie();
            //清除COOKIEs

            HttpCookie cookies = new HttpCookie("fnt");
            // An empty cookie with the same name replaces the value the browser holds.
            HttpContext.Current.Response.AppendCookie(cookies);
            System.Web.Security.FormsAuthentication.SignOut();
            //是否有重定向URL
            SetUrl("login.aspx");
            SetMetaRefresh();
            SetShowClose(true);
            SetShowBackLink(false);
            AddMsgLine("系统成功安全退出！");
            ShowMessage(msgbox_text);
        }
    }
}
