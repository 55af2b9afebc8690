/*
 * Sets the page title to the configured site title, followed by the admin system name and the
 * value of focusver.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Config;
using Focus.Factory;
using Focus.Data;
using Focus.Entity;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class top : AdminPage
    {
        protected override void ShowPage()
        {
            pagetitle = string.Format("{0} - 网站后台管理系统(Focus BMS V{1})", config.Webtitle, focusver);
        }
    }
}
