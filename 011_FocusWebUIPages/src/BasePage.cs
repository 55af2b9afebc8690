/*
 * Builds the shared state and access gate that every front-end page inherits. On construction it
 * loads the site configuration, refreshes the visitor's online record, and copies the user, group,
 * password-derived key and IP into fields. It then checks the site-closed flag, the IP allow list,
 * the IP deny list and the group's visit permission, in that order. The first failing check writes
 * a standalone message page through ShowMessage and ends the response. Only when every check
 * passes does it fill in the request and date fields and call the ShowPage hook that subclasses
 * override. The meta, script and message-box helpers collect HTML fragments into fields that
 * templates and ShowMessage later output.
 */
namespace Focus.Web.UI.Pages
{
    using System;
    using System.Text;
    using System.Threading;
    using Focus.Common;
    using Focus.Config;
    using Focus.Entity;
    using Focus.Factory;
    using Focus.Web.UI;
    using System.Web;

    /// <summary>
    /// Base class for rendered pages; derived pages put their work in ShowPage rather than in their
    /// own constructor, because the checks and the ShowPage call all happen inside this
    /// constructor.
    /// </summary>
    public class BasePage : WebSites
    {
        /// <summary>
        /// Site-wide settings loaded in the constructor; ShowMessage reads its title and closed
        /// reason, so it must be set before any message is shown.
        /// </summary>
        protected internal GeneralConfigInfo config;
        protected internal UserGroupInfo usergroupinfo;
        protected internal OnlineUserInfo oluserinfo;
        protected internal string username;
        protected internal string realname;
        protected internal string password;
        protected internal string userkey;
        protected internal int olid;
        protected internal int userid;
        protected internal bool isfounder;
        protected internal int usergroupid;
        protected internal string grouptitle;
        protected internal string ip;
        protected internal bool ispost;
        protected internal bool isget;
        protected internal string templatepath;
        protected internal string nowdate;
        protected internal string nowtime;
        protected internal string nowdatetime;
        protected internal string link;
        protected internal string script;
        protected internal string extname;
        /// <summary>
        /// Seconds from m_starttick (set when field initializers run) to OnInit, computed once and
        /// exposed read-only by Processtime.
        /// </summary>
        private double m_processtime;

        protected override void OnInit(EventArgs e)
        {
            // TickCount is in milliseconds, so dividing by 1000 gives seconds; for example, a
            // difference of 1500 ticks becomes 1.5.
            this.m_processtime = ((float)(System.Environment.TickCount - this.m_starttick)) / 1000f;
            base.OnInit(e);
        }

        public double Processtime
        {
            get
            {
                return m_processtime;
            }
        }

        public string focusver = Utils.GetAssemblyVersion(); 
        public bool isregister = false;
        public string saveusername = "";
        public string savepassword = "";
        /// <summary>
        /// Default values below are in place before the constructor body runs; several, such as
        /// pagesize, are replaced from configuration there.
        /// </summary>
        protected internal string pagetitle = "页面";
        protected internal int pagesize = 20;
        protected internal string meta = "";
        /// <summary>
        /// Count of AddErrLine calls; IsErr reports true once it is above zero, while AddMsgLine
        /// text leaves it unchanged.
        /// </summary>
        protected internal int page_err = 0;
        protected internal string msgbox_text = "";
        protected internal string msgbox_url = "";
        protected internal bool msgbox_showbacklink = true;
        /// <summary>
        /// Inserted as-is into the back button's onClick attribute by ShowMessage.
        /// </summary>
        protected internal string msgbox_backlink = "javascript:history.back();";
        protected internal bool msgbox_showclose = false;
        protected internal StringBuilder templateBuilder = new StringBuilder();
        public string pagename = FNTRequest.GetPageName();
        public string webpath = BaseConfigs.GetWebpath;
        public string tableprefix = BaseConfigs.GetTablePrefix;
        public float m_starttick = System.Environment.TickCount;
        /// <summary>
        /// True when the current page name appears in the configured Seccodestatus list.
        /// </summary>
        protected bool isseccode = false;
        public int sortid = 0;
        public string pagenav = "";
        public BasePage()
        {
            this.config = GeneralConfigs.GetConfig();
            this.extname = this.config.Extname;
            Globals.SaveUrlReferrer();
            this.isregister = Licenses.CheckRegister(this.config.Passwordkey);
            this.saveusername = Utils.UrlDecode(Utils.GetCookie("saveusername"));
            this.savepassword = Logins.GetCookiePassword(Utils.GetCookie("savepassword"), this.config.Passwordkey);
            this.userid = Utils.StrToInt(Logins.GetCookie("userid"), -1);
            AdminCaches.ClearQueryCount();
            // If refreshing the online record throws, the code waits 2000 ms and retries once; a
            // second failure is not caught and escapes the constructor.
            try
            {
                this.oluserinfo = OnlineUsers.UpdateInfo(this.config.Passwordkey, this.config.Onlinetimeout);
            }
            catch
            {
                Thread.Sleep(0x7d0);
                this.oluserinfo = OnlineUsers.UpdateInfo(this.config.Passwordkey, this.config.Onlinetimeout);
            }
            // Identity fields come from the online record rather than from the cookies read above.
            this.olid = this.oluserinfo.Olid;
            this.userid = this.oluserinfo.Userid;
            this.usergroupid = this.oluserinfo.Groupid;
            this.username = this.oluserinfo.Username;
            this.realname = this.oluserinfo.Realname;
            this.password = this.oluserinfo.Password;
            this.isfounder = IsFounderUid(this.userid);
            // The key is taken only from passwords longer than 16 characters: characters 4 through
            // 11, trimmed. A 32-character password yields the 8 characters starting at index 4; a
            // 16-character one yields an empty key.
            if (this.password.Length > 0x10)
            {
                this.userkey = this.password.Substring(4, 8).Trim();
            }
            else
            {
                this.userkey = "";
            }
            this.templatepath = this.config.Templatepath;
            this.pagesize = this.config.Pagesize;
            this.usergroupinfo = UserGroups.GetUserGroupInfo(this.usergroupid);
            this.grouptitle = this.usergroupinfo.Groupname;
            this.ip = FNTRequest.GetIP();
            // Closed mode 1 shows the configured closed reason and ignores any hint text; since
            // ShowMessage ends the response, the else branch with its remaining checks is never
            // reached.
            if (this.config.Closed == 1)
            {
                this.SetShowBackLink(false); 
                this.SetShowClose(true);
                this.ShowMessage(1);
            }
            else
            {
                // The allow list holds one entry per line; when it is non-empty, any IP not
                // matched gets a mode 0 notice, and this check runs before the deny list.
                if (this.config.Ipaccess.Trim() != "")
                {
                    string[] strArray = Utils.SplitString(this.config.Ipaccess, "\n");
                    if (!Utils.InIPArray(FNTRequest.GetIP(), strArray))
                    {
                        this.SetShowBackLink(false);
                        this.SetShowClose(true);
                        this.ShowMessage("抱歉, 系统设置了IP访问限制, 您无权访问本站点", 0);
                        return;
                    }
                }
                // The deny list is tested only after the allow list passes, so an IP must clear
                // both lists to go on.
                if (this.config.Ipdenyaccess.Trim() != "")
                {
                    string[] strArray2 = Utils.SplitString(this.config.Ipdenyaccess, "\n");
                    if (Utils.InIPArray(FNTRequest.GetIP(), strArray2))
                    {
                        this.SetShowBackLink(false);
                        this.SetShowClose(true);
                        this.ShowMessage("由于您严重违反了站点的相关规定, 已被禁止访问.", 2);
                        return;
                    }
                }
                // Group permission is checked last; AllowVisit must be exactly 1 to let the page
                // build.
                if (this.usergroupinfo.AllowVisit != 1)
                {
                    this.SetShowBackLink(false);
                    this.SetShowClose(true);
                    this.ShowMessage("抱歉, 您所在的用户组不允许访问站点", 2);
                }
                else
                {
                    this.nowdate = Utils.GetDate();
                    this.nowtime = Utils.GetTime();
                    this.nowdatetime = Utils.GetDateTime();
                    this.ispost = FNTRequest.IsPost();
                    this.isget = FNTRequest.IsGet();
                    this.link = "";
                    this.script = "";
                    this.isseccode = Utils.InArray(this.pagename, this.config.Seccodestatus);
                    this.sortid = FNTRequest.GetInt("sortid", 0);
                    // When Counterbreak is 1, each page construction with a positive sortid query
                    // value adds 1 to that sort's counter; zero or a missing value skips the
                    // update.
                    if (this.config.Counterbreak == 1)
                    {
                        if (this.sortid > 0)
                            Sorts.UpdateSortCounts(sortid, 1);
                    }
                    // ShowPage runs inside this base constructor, so a derived class's constructor
                    // body has not yet run when its override executes.
                    this.ShowPage();
                }
            }
        }

        /// <summary>
        /// Empty hook for derived pages, called only after every access check above passes.
        /// </summary>
        protected virtual void ShowPage()
        {
        }

        /// <summary>
        /// Uses a 2-second delay and whatever msgbox_url holds at call time, so SetUrl must come
        /// first for the refresh to point anywhere.
        /// </summary>
        public void SetMetaRefresh()
        {
            this.SetMetaRefresh(2, this.msgbox_url);
        }

        public void SetMetaRefresh(int sec)
        {
            this.SetMetaRefresh(sec, this.msgbox_url);
        }

        public void SetMetaRefresh(int sec, string url)
        {
            // Tags accumulate in meta, each on a new line; ShowMessage writes meta into its head,
            // so a refresh added before it redirects the message page.
            this.meta = this.meta + "\r\n<meta http-equiv=\"refresh\" content=\"" + sec.ToString() + "; url=" + url + "\" />";
        }

        public void AddScript(string scriptstr)
        {
            this.AddScript(scriptstr, "javascript");
        }

        /// <summary>
        /// Any type other than vbscript, compared case-insensitively, becomes javascript; each call
        /// appends one more script block to script.
        /// </summary>
        public void AddScript(string scriptstr, string scripttype)
        {
            if (!scripttype.ToLower().Equals("vbscript") && !scripttype.ToLower().Equals("vbscript"))
            {
                scripttype = "javascript";
            }
            this.script = this.script + "\r\n<script type=\"text/" + scripttype + "\">" + scriptstr + "</script>";
        }

        public void AddMeta(string metastr)
        {
            this.meta = this.meta + "\r\n<meta " + metastr + " />";
        }

        /// <summary>
        /// Keywords and description are skipped when empty, stripped of HTML and have double quotes
        /// replaced with spaces so they stay inside the attribute; Seohead is appended unchanged.
        /// </summary>
        public void AddMetaInfo(string Seokeywords, string Seodescription, string Seohead)
        {
            if (Seokeywords != "")
            {
                this.meta = this.meta + "<meta name=\"keywords\" content=\"" + Utils.RemoveHtml(Seokeywords).Replace("\"", " ") + "\" />\r\n";
            }
            if (Seodescription != "")
            {
                this.meta = this.meta + "<meta name=\"description\" content=\"" + Utils.RemoveHtml(Seodescription).Replace("\"", " ") + "\" />\r\n";
            }
            this.meta = this.meta + Seohead;
        }

        /// <summary>
        /// Lines are joined with &lt;br /&gt;, so three calls give "a&lt;br /&gt;b&lt;br /&gt;c",
        /// and each call raises page_err by one.
        /// </summary>
        public void AddErrLine(string errinfo)
        {
            if (this.msgbox_text.Length == 0)
            {
                this.msgbox_text = this.msgbox_text + errinfo;
            }
            else
            {
                this.msgbox_text = this.msgbox_text + "<br />" + errinfo;
            }
            this.page_err++;
        }

        /// <summary>
        /// Same joining as AddErrLine but without touching page_err, so IsErr stays false for
        /// purely informational lines.
        /// </summary>
        public void AddMsgLine(string strinfo)
        {
            if (this.msgbox_text.Length == 0)
            {
                this.msgbox_text = this.msgbox_text + strinfo;
            }
            else
            {
                this.msgbox_text = this.msgbox_text + "<br />" + strinfo;
            }
        }

        public bool IsErr()
        {
            return (this.page_err > 0);
        }

        public void SetUrl(string strurl)
        {
            this.msgbox_url = strurl;
        }

        public void SetShowBackLink(bool link)
        {
            if (link)
            {
                this.msgbox_showbacklink = true;
            }
            else
            {
                this.msgbox_showbacklink = false;
            }
        }

        public void SetShowClose(bool link)
        {
            if (link)
            {
                this.msgbox_showclose = true;
            }
            else
            {
                this.msgbox_showclose = false;
            }
        }

        public void ShowMessage(byte mode)
        {
            this.ShowMessage("", mode);
        }

        /// <summary>
        /// Clears any buffered output and writes a complete HTML page on its own, so nothing the
        /// page rendered earlier reaches the client. Mode 1 titles it as site closed and uses the
        /// configured reason, mode 2 as access denied, and any other mode as a plain notice; modes
        /// 2 and others show hint.
        /// </summary>
        public void ShowMessage(string hint, byte mode)
        {
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.Write("<html>\r\n<head><title>");
            string str;
            string str2;
            switch (mode)
            {
                case 1:
                    str = "系统已关闭";
                    str2 = this.config.Closedreason;
                    break;

                case 2:
                    str = "禁止访问";
                    str2 = hint;
                    break;

                default:
                    str = "提示";
                    str2 = hint;
                    break;
            }
            HttpContext.Current.Response.Write(str);
            HttpContext.Current.Response.Write(" - " + this.config.Webtitle + "</title>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n");
            HttpContext.Current.Response.Write(this.meta);
            HttpContext.Current.Response.Write("<style type=\"text/css\">\r\n");
            HttpContext.Current.Response.Write("<!--\r\n");
            HttpContext.Current.Response.Write(".tr,td{font-size:12px;}\r\n");
            HttpContext.Current.Response.Write(".style1 {color: #FFFFFF}\r\n");
            HttpContext.Current.Response.Write(".buttomw {\r\n");
            HttpContext.Current.Response.Write("    background-color: #FFFFFF;\r\n");
            HttpContext.Current.Response.Write("    font-size: 12px;\r\n");
            HttpContext.Current.Response.Write("    border: 1px solid #999999;\r\n");
            HttpContext.Current.Response.Write("    background-attachment: fixed;\r\n");
            HttpContext.Current.Response.Write("    background-image: url(images/buttom_bg.gif);\r\n");
            HttpContext.Current.Response.Write("    background-repeat: no-repeat;\r\n");
            HttpContext.Current.Response.Write("    background-position: left;\r\n");
            HttpContext.Current.Response.Write("    height: 22px;\r\n");
            HttpContext.Current.Response.Write("    line-height: 20px;\r\n");
            HttpContext.Current.Response.Write("    cursor: hand;\r\n");
            HttpContext.Current.Response.Write("}\r\n");
            HttpContext.Current.Response.Write("-->\r\n");
            HttpContext.Current.Response.Write("</style>\r\n");
            HttpContext.Current.Response.Write("</head>\r\n");
            HttpContext.Current.Response.Write("<body  bgcolor=\"#FFFFFF\" text=\"#000000\" style=\"margin: 0px;overflow-x:hidden;overflow-y:hidden;width:100%;border-width=0;border-style:none scroll=no\" leftmargin=\"0\" topmargin=\"0\" marginwidth=\"0\" marginheight=\"0\">\r\n");
            HttpContext.Current.Response.Write("    <div>\r\n");
            HttpContext.Current.Response.Write("    <p align=\"center\"><br>\r\n");
            HttpContext.Current.Response.Write("  <br>\r\n");
            HttpContext.Current.Response.Write("  <br>\r\n");
            HttpContext.Current.Response.Write("</p>\r\n");
            HttpContext.Current.Response.Write("<table width=\"60%\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"1\" bordercolorlight=\"#4CAB94\" bordercolordark=\"#B0E0D4\" bgcolor=\"#dddddd\" class=\"aee\">\r\n");
            HttpContext.Current.Response.Write("  <tr > \r\n");
            HttpContext.Current.Response.Write("          <td width=\"660\" height=\"25\" bgcolor=\"f0f0f0\" scope=\"col\"><table width=\"100%\"  border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\r\n");
            HttpContext.Current.Response.Write("            <tr>\r\n");
            HttpContext.Current.Response.Write("              <td width=\"7\" scope=\"col\">&nbsp;</td>\r\n");
            HttpContext.Current.Response.Write("              <td scope=\"col\">" + str + "</td>\r\n");
            HttpContext.Current.Response.Write("              <td width=\"7\" scope=\"col\">&nbsp;</td>\r\n");
            HttpContext.Current.Response.Write("            </tr>\r\n");
            HttpContext.Current.Response.Write("    </table></td>\r\n");
            HttpContext.Current.Response.Write("  </tr>\r\n");
            HttpContext.Current.Response.Write("          <tr >\r\n");
            HttpContext.Current.Response.Write("    <td height=\"2\" align=\"center\" bgcolor=\"#FFFFFF\" > <table width=\"100%\"  border=\"0\" cellspacing=\"3\" cellpadding=\"0\">\r\n");
            HttpContext.Current.Response.Write("      <tr>\r\n");
            HttpContext.Current.Response.Write("        <td width=\"150\" align=\"right\"><img src=\"images/warning.jpg\" width=\"80\" height=\"80\">&nbsp;</td>\r\n");
            HttpContext.Current.Response.Write("        <td>\r\n");
            // The body text is written without encoding, so callers pass ready-made HTML.
            HttpContext.Current.Response.Write(str2);
            HttpContext.Current.Response.Write("</td>\r\n");
            HttpContext.Current.Response.Write("      </tr>\r\n");
            HttpContext.Current.Response.Write("    </table></td>\r\n");
            HttpContext.Current.Response.Write("          </tr>\r\n");
            HttpContext.Current.Response.Write("          <tr  > \r\n");
            HttpContext.Current.Response.Write("    <td height=\"35\"  align=\"center\" bgcolor=\"#FFFFFF\"> \r\n");
            // Both buttons depend on flags set beforehand through SetShowBackLink and
            // SetShowClose; the constructor's gates hide the back link and show the close button.
            if (this.msgbox_showbacklink)
            {
                HttpContext.Current.Response.Write("      <input name=\"Submit\" type=\"button\"  class=\"buttomw\" onClick=\"" + this.msgbox_backlink + "\" value=\"返 回\">&nbsp;&nbsp;\r\n");
            }
            if (this.msgbox_showclose)
            {
                HttpContext.Current.Response.Write("      <input name=\"Submit\" type=\"button\"  class=\"buttomw\" onClick=\"window.close();\" value=\"关 闭\">\r\n");
            }
            HttpContext.Current.Response.Write("          </td></tr>\r\n");
            HttpContext.Current.Response.Write("</table>\r\n");
            HttpContext.Current.Response.Write("    </div>\r\n");
            HttpContext.Current.Response.Write("    </form>\r\n");
            HttpContext.Current.Response.Write("</body>\r\n");
            HttpContext.Current.Response.Write("</html>\r\n");
            // Ending the response stops the request, which is why callers in the constructor never
            // reach ShowPage after a message.
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// With a non-zero configured founder uid, only that exact uid matches; when the configured
        /// value is 0, every uid, including -1 and guests, is treated as founder.
        /// </summary>
        public bool IsFounderUid(int uid)
        {
            if (BaseConfigs.GetBaseConfig().Founderuid != 0)
            {
                if (BaseConfigs.GetBaseConfig().Founderuid == uid)
                {
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
            else
            {
                return true; 
            }
        }
    }
}
