/*
 * Builds the admin control panel: ShowPage titles the page, records it in a cookie and loads the
 * main menu, and GetSubMain fetches submenu rows for a parent id.
 */
using System.Data;
using System.Xml.Serialization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.Pages;
using Focus.Entity;
using Focus.Data;
using Focus.Config;
using Focus.Common;
using Focus.Factory;


namespace Focus.Admin
{
    public class toolbox : AdminPage
    {
        public DataTable mainmenu = new DataTable();
        public string parentid = "";
        protected override void ShowPage()
        {
            pagetitle = "控制面板";
            // Stores this page's name under the LeftUrl cookie.
            Logins.WriteCookie("LeftUrl", pagename);

            mainmenu = Globals.GetMainMenu();
        }

        public static DataTable GetSubMain(string parentid)
        {
            return Globals.GetSubMain(parentid);
        }
    }
}
