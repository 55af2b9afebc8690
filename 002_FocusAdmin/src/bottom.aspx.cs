/*
 * Renders the admin bottom frame, whose only work is setting the page title from the configured
 * site title and version.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Focus;
using Focus.Config;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class bottom : AdminPage
    {
        protected override void ShowPage()
        {
            pagetitle = string.Format("{0} - 网站后台管理系统(Focus BMS V{1})",
                config.Webtitle, focusver);
        }
    }
}
