/*
 * Lets a founder view and edit the site access settings stored in config/general.config: the
 * closed flag and its reason, the login type, and the admin, allowed and denied IP lists. The form
 * is filled from the file on first load. Saving reads the file again, overwrites only these
 * fields, writes it back and resets the config cache, so other settings in the file are kept.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Config;
using Focus.TemplateEngine;
using Focus.Entity;
using Focus.Factory;
using Focus.Control;
using Focus.Web.UI.Pages;
using Focus.Cache;

namespace Focus.Admin
{
    public partial class visitormanage : AdminPage
    {
        protected override void ShowPage()
        {
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadConfigInfo();
            }
        }

        public void LoadConfigInfo()
        {
            GeneralConfigInfo info = GeneralConfigs.Deserialize(Utils.GetMapPath(webpath + "config/general.config"));
            closed.SelectedValue = info.Closed.ToString();
            closedreason.Text = info.Closedreason.ToString();
            logintype.SelectedValue = info.Logintype.ToString();
            Adminipaccess.Text = info.Adminipaccess;
            Ipaccess.Text = info.Ipaccess;
            Ipdenyaccess.Text = info.Ipdenyaccess;
        }
        protected void SaveInfo_Click(object sender, EventArgs e)
        {
            if (!CheckCookie()) { return; }
            GeneralConfigInfo info = GeneralConfigs.Deserialize(Utils.GetMapPath(webpath + "config/general.config"));
            // Closed and login type are radio values parsed as 16-bit integers, so a non-numeric
            // value throws here, before anything is written.
            info.Closed = (int)Convert.ToInt16(closed.SelectedValue);
            info.Closedreason = closedreason.Text;
            info.Logintype = (int)Convert.ToInt16(logintype.SelectedValue);
            info.Adminipaccess = Adminipaccess.Text;
            info.Ipaccess = Ipaccess.Text;
            info.Ipdenyaccess = Ipdenyaccess.Text;
            GeneralConfigs.Serialiaze(info, Utils.GetMapPath(webpath + "config/general.config"));
            AdminCaches.ReSetConfig();
            // A log entry is written only when admin visit logging is on; after that the page
            // reloads to show the saved values.
            if (config.Adminvistlog == 1)
            {
                AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "站点访问限制", "修改站点访问限制配置", StateType.Success);
            }
            RegisterStartupScript("PAGE", Utils.Location("visitormanage.aspx"));
        }
    }
}
