/*
 * Fills the administrator's system information panel with server, runtime, storage, counter and
 * visitor details. ShowPage sets the title and stores the page name in the MainUrl cookie. On
 * first load, LoadSystemInf writes each label from server variables, configuration, counters and
 * the browser's capabilities. It also makes the response expire at once and sets no-cache, so the
 * figures are fresh on every view.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Data;
using Focus.Common;
using Focus.Entity;
using Focus.Config;
using Focus.TemplateEngine;
using Focus.Factory;
using Focus.Control;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.Pages;
using Focus.Web.UI;

namespace Focus.Admin
{
    public partial class systeminf : AdminPage
    {
        protected override void ShowPage()
        {
            pagetitle = "系统信息";
            Logins.WriteCookie("MainUrl", pagename);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadSystemInf();
            }
        }

        protected void LoadSystemInf()
        {
            CounterInfo info = Counters.GetCounterInfo();
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            servername.Text = Server.MachineName;
            serverip.Text = Request.ServerVariables["LOCAL_ADDR"];
            serverlocal.Text = IpSearch.GetAddressWithIP(Request.ServerVariables["LOCAL_ADDR"]).Replace("|", " ");
            server_name.Text = "http://" + FNTRequest.GetCurrentFullHost() + BaseConfigs.GetWebpath;
            // The runtime version is shown as major.minor.build.revision of the CLR running the
            // site.
            int BuildVersion = Environment.Version.Build;
            int Majorversion = Environment.Version.Major;
            int MinorVersion = Environment.Version.Minor;
            int Revision = Environment.Version.Revision;
            servernet.Text = ".NET CLR  " + Majorversion + "." + MinorVersion + "." + BuildVersion + "." + Revision;
            serverms.Text = Environment.OSVersion.ToString();
            serversoft.Text = Request.ServerVariables["SERVER_SOFTWARE"];
            serverport.Text = Request.ServerVariables["SERVER_PORT"];
            serverout.Text = Server.ScriptTimeout.ToString();
            cl.Text = Request.ServerVariables["HTTP_ACCEPT_LANGUAGE"];
            sysversion.Text = "Focus BMS V" + Utils.GetAssemblyVersion() + (!isregister ? "(软件未注册)" : "");
            serverppath.Text = Utils.GetMapPath(BaseConfigs.GetWebpath);
            string bar = "";
            long websizetemp = Utils.DirSize(BaseConfigs.GetWebpath);
            // A Webspace of -1 means no limit: the bar is fixed at 0.00% and the limit reads as
            // unlimited.
            if (config.Webspace == -1)
            {
                bar = "0.00%";
                webmaxsize.Text = "无限制";
            }
            else
            {
                // Webspace is in megabytes. For example, a Webspace of 100 gives a limit of
                // 104857600 bytes, and a 52428800-byte site shows 50%.
                bar = String.Format("{0:#.##%}", (double)websizetemp / (double)(config.Webspace * 1024 * 1024));
                webmaxsize.Text = Utils.FormatBytesStr((long)(config.Webspace * 1024 * 1024));
            }
            websize.Text = Utils.FormatBytesStr(websizetemp) + "&nbsp;&nbsp;&nbsp;&nbsp;" + bar + Utils.ProgressBar(130, 7, bar);

            long dbmaxsizetemp = Globals.GetDbSpace();
            long dbsizetemp = Globals.GetDbSize();
            // The database limit works the same way: -1 means unlimited. Any other limit is used
            // directly as bytes, with no megabyte scaling.
            if (dbmaxsizetemp == -1)
            {
                bar = "0.00%";
                dbmaxsize.Text = "无限制";

            }
            else
            {
                bar = String.Format("{0:#.##%}", (double)dbsizetemp / (double)dbmaxsizetemp);
                dbmaxsize.Text = Utils.FormatBytesStr(dbmaxsizetemp);
            }
            dbsize.Text = Utils.FormatBytesStr(dbsizetemp) + "&nbsp;&nbsp;&nbsp;&nbsp;" + bar + Utils.ProgressBar(130, 7, bar);

            HttpBrowserCapabilities browser = Request.Browser;
            ie.Text = IpSearch.GetAddressWithIP(FNTRequest.GetIP()).Replace("|", " ");
            cookies.Text = browser.Cookies.ToString();
            javas.Text = browser.JavaScript.ToString();
            ms.Text = Utils.Agent(2);
            vbs.Text = browser.VBScript.ToString();
            vi.Text = Utils.Agent(1);
            counter.Text = info.Counter.ToString();
            // Today's count is followed by the number of users currently online, as the base page
            // counts them.
            today.Text = info.Today.ToString() + "，目前在线:" + onlineusercount;
            cip.Text = FNTRequest.GetIP();
        }
        /// <summary>
        /// Returns true when Server.CreateObject can create an object for the given ProgID, and
        /// false on any exception.
        /// </summary>
        public bool chkobj(string obj)
        {
            try
            {
                object testobj = Server.CreateObject(obj);

                return true;
            }
            catch (Exception err)
            {
                string err1 = err.ToString();
                return false;
            }
        }
    }
}
