/*
 * Renders the admin frameset page. The title is built from the site title and version, with an
 * unregistered note appended when the software is not registered. The left and main frame URLs
 * come from cookies and fall back to the menu and system-info pages when those cookies are empty.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Focus;
using Focus.Entity;
using Focus.Common;
using Focus.Config;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class _default : AdminPage
    {
        /// <summary>
        /// Both field initializers read their cookies when the page object is constructed, so the
        /// values are already set before ShowPage applies the defaults.
        /// </summary>
        public string lefturl = Logins.GetCookie("LeftUrl");
        public string mainurl = Logins.GetCookie("MainUrl");

        protected override void ShowPage()
        {
            pagetitle = string.Format("{0} - 后台管理系统(Focus BMS V{1}){2}",
                config.Webtitle, focusver, isregister ? "" : "(软件未注册)");
            if (lefturl == "") lefturl = "leftmenu.aspx";
            if (mainurl == "") mainurl = "systeminf.aspx";
        }
    }
}
