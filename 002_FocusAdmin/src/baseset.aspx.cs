/*
 * Admin form for the general site settings stored in config/general.config. On the first load,
 * LoadConfigInfo reads the file into the controls and fills the template list from the templates
 * folder. SaveInfo_Click runs only after a passing cookie check and only for a founder. It reads
 * the file again, overwrites each setting from the controls and writes it back. It then resets the
 * admin config cache, may log the change, and reloads the page.
 */
namespace Focus.Admin
{
    using Focus.Config;
    using Focus.Control;
    using Focus.Entity;
    using Focus.Entity.Enum;
    using Focus.Factory;
    using Focus.TemplateEngine;
    using Focus.Web.UI.Pages;
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    /// <summary>
    ///baseset 的摘要说明。
    /// </summary>
    public class baseset : AdminPage
    {
        protected Focus.Control.TextBox Loginback;
        protected Focus.Control.TextBox Onlinetimeout;
        protected Focus.Control.TextBox Pagesize;
        protected Focus.Control.TextBox ImgPagesize;
        protected Focus.Control.RadioButtonList adminvistlog;
        protected Focus.Control.RadioButtonList CommentAnonymous;
        protected Focus.Control.RadioButtonList CommentMustCheck;
        protected Focus.Control.TextBox CookieDomain;
        protected Focus.Control.TextBox extname;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Focus.Control.Hint Hint1;
        protected Focus.Control.TextBox icp;
        protected Focus.Control.RadioButtonList LiuyanAnonymous;
        protected Focus.Control.RadioButtonList LiuyanMustCheck;
        protected Focus.Control.RadioButtonList NewsState;
        protected Focus.Control.Button SaveInfo;
        protected Focus.Control.TextBox Seccodestatus;
        protected Focus.Control.DropDownList Templateid;
        protected Focus.Control.RadioButtonList StaticVisutalType;
        protected Focus.Control.TextBox ViewFlagMessage;
        protected Focus.Control.TextBox weburl;
        protected Focus.Control.TextBox webspace;
        protected Focus.Control.TextBox webtitle;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Controls are filled only on the first load, so on postback they keep what the user
            // typed and the click handler saves those values rather than the file's.
            if (!base.Page.IsPostBack)
            {
                this.LoadConfigInfo();
            }
        }

        public void LoadConfigInfo()
        {
            GeneralConfigInfo info = GeneralConfigs.Deserialize(global::Focus.Common.Utils.GetMapPath(webpath + "config/general.config"));
            this.webtitle.Text = info.Webtitle.ToString();
            this.weburl.Text = info.Weburl.ToString();
            this.icp.Text = info.Icp.ToString();
            this.adminvistlog.SelectedValue = info.Adminvistlog.ToString();
            this.Templateid.Items.Clear();
            // Each template row supplies a display name and its directory as the item value.
            // Clearing the list first stops repeated calls from adding duplicates.
            foreach (DataRow row in FocusTemplates.GetAllTemplateList(global::Focus.Common.Utils.GetMapPath(webpath + "templates\\")).Rows)
            {
                this.Templateid.Items.Add(new ListItem(row["name"].ToString(), row["directory"].ToString()));
            }
            // Set after the items exist, so the saved template path can match one of the directory
            // values.
            this.Templateid.SelectedValue = info.Templatepath;
            this.StaticVisutalType.SelectedValue = info.Staticvisutaltype.ToString();
            this.CookieDomain.Text = info.Cookiedomain.ToString();
            this.Pagesize.Text = info.Pagesize.ToString();
            this.ImgPagesize.Text = info.Imgpagesize.ToString();
            this.Loginback.Text = info.Loginback;
            this.Onlinetimeout.Text = info.Onlinetimeout.ToString();
            this.NewsState.SelectedValue = info.Newsstate.ToString();
            this.ViewFlagMessage.Text = info.Viewflagmessage;
            this.CommentAnonymous.SelectedValue = info.Commentanonymous.ToString();
            this.CommentMustCheck.SelectedValue = info.Commentmustcheck.ToString();
            this.LiuyanAnonymous.SelectedValue = info.Liuyananonymous.ToString();
            this.LiuyanMustCheck.SelectedValue = info.Liuyanmustcheck.ToString();
            this.Seccodestatus.Text = info.Seccodestatus;
            this.webspace.Text = info.Webspace.ToString();
            this.extname.Text = info.Extname;
        }

        protected void SaveInfo_Click(object sender, EventArgs e)
        {
            // When CheckCookie fails, nothing is saved and this handler shows no message.
            if (base.CheckCookie())
            {
                // Non-founders get an error message box and the config file is left untouched.
                if (!isfounder)
                {
                    base.AddMsgLine("对不起，您没有权限。");
                    base.SetShowClose(false);
                    base.ShowMessage(msgbox_text, Titletype.Error);
                }
                else
                {
                    // The file is re-read rather than built fresh, so any setting without a
                    // control on this form keeps its stored value when the file is written back.
                    GeneralConfigInfo info = GeneralConfigs.Deserialize(global::Focus.Common.Utils.GetMapPath(webpath + "config/general.config"));
                    info.Webtitle = this.webtitle.Text;
                    info.Weburl = this.weburl.Text;
                    info.Icp = this.icp.Text;
                    info.Adminvistlog = Convert.ToInt16(this.adminvistlog.SelectedValue);
                    info.Templatepath = this.Templateid.SelectedValue;
                    info.Staticvisutaltype = Convert.ToInt16(this.StaticVisutalType.SelectedValue);
                    info.Cookiedomain = this.CookieDomain.Text;
                    // Pagesize and ImgPagesize go through Convert.ToInt16, and Onlinetimeout
                    // through int.Parse below. Blank or non-numeric text, or values outside range,
                    // throw and end the save before Serialiaze writes anything.
                    info.Pagesize = Convert.ToInt16(this.Pagesize.Text);
                    info.Imgpagesize = Convert.ToInt16(this.ImgPagesize.Text);
                    info.Loginback = this.Loginback.Text;
                    info.Onlinetimeout = int.Parse(this.Onlinetimeout.Text);
                    info.Newsstate = Convert.ToInt16(this.NewsState.SelectedValue);
                    info.Viewflagmessage = this.ViewFlagMessage.Text;
                    info.Commentanonymous = Convert.ToInt16(this.CommentAnonymous.SelectedValue);
                    info.Commentmustcheck = Convert.ToInt16(this.CommentMustCheck.SelectedValue);
                    info.Liuyananonymous = Convert.ToInt16(this.LiuyanAnonymous.SelectedValue);
                    info.Liuyanmustcheck = Convert.ToInt16(this.LiuyanMustCheck.SelectedValue);
                    info.Seccodestatus = this.Seccodestatus.Text;
                    // Unlike the other numeric fields, webspace uses StrToInt with a default of -1
                    // instead of Convert or Parse.
                    info.Webspace = global::Focus.Common.Utils.StrToInt(this.webspace.Text, -1);
                    info.Extname = this.extname.Text;
                    GeneralConfigs.Serialiaze(info, global::Focus.Common.Utils.GetMapPath(webpath + "config/general.config"));
                    // Called only after Serialiaze has written the file.
                    AdminCaches.ReSetConfig();
                    // This tests the page's config field, not the info object that was just saved.
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "站点基础配置", "修改站点基础配置", StateType.Success);
                    }
                    // Sends the browser back to baseset.aspx as a new request, so LoadConfigInfo
                    // shows the values now stored.
                    base.RegisterStartupScript("PAGE", global::Focus.Common.Utils.Location("baseset.aspx"));
                }
            }
        }
    }
}
