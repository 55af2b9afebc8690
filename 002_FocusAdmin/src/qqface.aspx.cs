/*
 * Shows a list of QQ avatars, and the code only sets the page title.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Focus.Config;
using Focus.Common;
using Focus.Entity;
using Focus.Data;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class qqface : AdminPage
    {
        #region 权限验证
        protected override void ShowPage()
        {
            pagetitle = "QQ头像列表";
        }
        #endregion
    }
}
