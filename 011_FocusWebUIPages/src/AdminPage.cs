/*
 * Serves as the base for back-office pages. OnInit loads the configuration and the current online
 * user, checks whether the visitor may enter the admin area, and then either refuses the request
 * or runs the derived page's ShowPage. The fields that LoadUserInfo fills are shared state:
 * CheckAdminAccess, CheckCookie, CheckInfoSort and the message helpers all read them later in the
 * same request. A refused anonymous visitor gets a raw 302 to the login page. Any other refusal,
 * and every ShowMessage overload, goes through WriteMessagePage, which replaces the response and
 * ends it. Message text is collected with AddMsgLine or AddErrLine and the Set* helpers before
 * ShowMessage writes it.
 */
namespace Focus.Web.UI.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Web;
    using Focus.Common;
    using Focus.Config;
    using Focus.Data;
    using Focus.Entity;
    using Focus.Entity.Enum;
    using Focus.Factory;

    /// <summary>
    /// 后台管理页面基类
    /// 每次请求先读取当前用户, 不是允许进入后台的管理员时转到后台登录页(登录、退出页除外), 然后才执行页面的 ShowPage
    /// </summary>
    public class AdminPage : WebSites
    {
        #region 页面变量
        protected internal GeneralConfigInfo config;
        protected internal UserGroupInfo usergroupinfo;
        protected internal OnlineUserInfo oluserinfo;
        protected internal string username = "";
        protected internal string realname = "";
        protected internal int olid;
        /// <summary>
        /// Starts at -1 and is overwritten by LoadUserInfo from the online record. Any value &lt;=
        /// 0 counts as not logged in, both in CheckAdminAccess and in RefuseVisitor.
        /// </summary>
        protected internal int userid = -1;
        protected internal bool isfounder;
        protected internal int usergroupid;
        protected internal string grouptitle = "";
        protected internal string ip = "";
        protected internal bool ispost;
        protected internal string nowdatetime = "";
        protected internal string script = "";
        public string focusver = Utils.GetAssemblyVersion();
        public bool isregister = false;
        protected internal string pagetitle = "页面";
        protected internal int pagesize = 20;
        protected internal string meta = "";
        /// <summary>
        /// Incremented only by AddErrLine, so a caller can tell errors apart from plain messages
        /// added with AddMsgLine.
        /// </summary>
        protected internal int page_err = 0;
        protected internal string msgbox_text = "";
        protected internal string msgbox_url = "";
        protected internal bool msgbox_showbacklink = true;
        /// <summary>
        /// Inserted verbatim into the onclick attribute of the Back button in WriteMessagePage.
        /// </summary>
        protected internal string msgbox_backlink = "javascript:history.back();";
        protected internal bool msgbox_showclose = false;
        protected internal StringBuilder templateBuilder = new StringBuilder();
        public string pagename = FNTRequest.GetPageName();
        public string webpath = BaseConfigs.GetWebpath;
        public int sortid = 0;
        /// <summary>
        /// Gives every Alert call its own script key. ClientScript keeps only the first
        /// registration for a given type and key, so without a counter a second alert on the same
        /// page would be dropped.
        /// </summary>
        private int alertcount = 0;

        /// <summary>
        /// 未登录也能打开的后台页面(登录、退出)
        /// </summary>
        private static readonly HashSet<string> openpages = new HashSet<string> { "Focus.Admin.login", "Focus.Admin.logout" };
        #endregion

        #region 页面初始化
        /// <summary>
        /// LoadUserInfo must run first because the access check reads the fields it sets. Open
        /// pages still go through the check, but their refusal is ignored. ShowPage runs before
        /// base.OnInit raises the Init event.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.LoadUserInfo();
            string refusal = CheckAdminAccess(this.userid, this.usergroupid, this.usergroupinfo, this.isfounder, this.config, this.ip);
            if (refusal != "" && !this.IsOpenPage())
            {
                this.RefuseVisitor(refusal);
                // RefuseVisitor normally ends the response itself. This return still keeps
                // ShowPage from running if it did not.
                return;
            }
            this.ShowPage();
            base.OnInit(e);
        }

        /// <summary>
        /// 读取系统设置和当前在线用户
        /// </summary>
        private void LoadUserInfo()
        {
            this.config = GeneralConfigs.GetConfig();
            this.isregister = Licenses.CheckRegister(this.config.Passwordkey);
            try
            {
                // Any exception from the first attempt causes a 2000 ms pause and exactly one
                // retry. If the retry also fails, its exception propagates out of OnInit.
                this.oluserinfo = OnlineUsers.UpdateInfo(this.config.Passwordkey, this.config.Onlinetimeout);
            }
            catch
            {
                Thread.Sleep(0x7d0);
                this.oluserinfo = OnlineUsers.UpdateInfo(this.config.Passwordkey, this.config.Onlinetimeout);
            }
            this.olid = this.oluserinfo.Olid;
            this.userid = this.oluserinfo.Userid;
            this.username = this.oluserinfo.Username;
            this.realname = this.oluserinfo.Realname;
            //用户组以数据库中的为准, 用户被改组或屏蔽后立即生效
            this.usergroupid = this.userid > 0 ? Users.GetUserGroupId(this.userid) : this.oluserinfo.Groupid;
            this.usergroupinfo = UserGroups.GetUserGroupInfo(this.usergroupid);
            // The group lookup can return null for an unknown group id. Then the title is empty
            // and CheckAdminAccess refuses every non-founder.
            this.grouptitle = this.usergroupinfo == null ? "" : this.usergroupinfo.Groupname;
            this.isfounder = this.userid > 0 && IsFounderUid(this.userid);
            this.pagesize = this.config.Pagesize;
            this.ip = FNTRequest.GetIP();
            this.nowdatetime = Utils.GetDateTime();
            this.ispost = FNTRequest.IsPost();
            this.sortid = FNTRequest.GetInt("sortid", 0);
        }

        protected virtual void ShowPage()
        {
        }

        /// <summary>
        /// 检查访问者能否进入后台(规则同 AdminHandler、clogin)
        /// </summary>
        /// <returns>允许时为空串, 否则为拒绝的原因</returns>
        public static string CheckAdminAccess(int uid, int groupid, UserGroupInfo groupinfo, bool isfounder, GeneralConfigInfo config, string ip)
        {
            // The login test comes before the founder exemption, so even a founder must be logged
            // in. A founder then skips the closed-site check, both IP lists and the group rules;
            // for example, a founder coming from a denied IP still gets "".
            if (uid <= 0)
            {
                return "您还没有登录后台管理系统";
            }
            //创始人不受限制
            if (isfounder)
            {
                return "";
            }
            if (config.Closed == 1)
            {
                return "系统已关闭, 您无法访问后台";
            }
            if (config.Adminipaccess != null && config.Adminipaccess.Trim() != "" && !Utils.InIPArray(ip, Utils.SplitString(config.Adminipaccess, "\n")))
            {
                return "抱歉, 系统设置了后台IP访问限制, 您无法访问本网站后台";
            }
            // Deny list in the same format. It is checked after the allow list, so an IP must pass
            // both.
            if (config.Ipdenyaccess != null && config.Ipdenyaccess.Trim() != "" && Utils.InIPArray(ip, Utils.SplitString(config.Ipdenyaccess, "\n")))
            {
                return "由于您严重违反了网站的相关规定, 已被禁止访问.";
            }
            //屏蔽、游客、未激活的用户组, 以及不允许管理后台的用户组
            if (groupid == 3 || groupid == 4 || groupid == 5 || groupinfo == null || groupinfo.AllowAdmin != 1)
            {
                return "抱歉, 您的帐户没有登陆后台管理系统的权限";
            }
            return "";
        }

        /// <summary>
        /// 当前页面是否为未登录也能打开的页面
        /// </summary>
        private bool IsOpenPage()
        {
            // Starts from the runtime type, which for a compiled .aspx page derives from its
            // code-behind class. It walks up to, but not including, AdminPage, so a page built on
            // Focus.Admin.login or Focus.Admin.logout matches.
            for (Type t = this.GetType(); t != null && t != typeof(AdminPage); t = t.BaseType)
            {
                if (openpages.Contains(t.FullName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 拒绝访问: 未登录时转到后台登录页, 已登录但无权限时显示原因和重新登录的链接
        /// </summary>
        private void RefuseVisitor(string refusal)
        {
            // Anonymous visitors are redirected to the login page. Logged-in users who are refused
            // get the message page instead.
            if (this.userid <= 0)
            {
                //登录页地址已是站点绝对路径, 直接回应 302
                string url = this.webpath + "admin/login.aspx";
                HttpResponse response = HttpContext.Current.Response;
                response.Clear();
                response.StatusCode = 302;
                response.RedirectLocation = url;
                // Fallback body for clients that do not follow the Location header. The URL is
                // attribute-encoded, and End stops the rest of the request.
                response.Write("<html><head><title>Object moved</title></head><body><h2>Object moved to <a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">here</a>.</h2></body></html>");
                response.End();
                return;
            }
            this.msgbox_text = refusal;
            // The continue link points at logout.aspx and the back button is hidden, so the page
            // offers only that way out.
            this.SetUrl(this.webpath + "admin/logout.aspx");
            this.SetShowBackLink(false);
            this.ShowMessage(refusal, 2);
        }

        /// <summary>
        /// 提交前再次确认当前用户仍是可以进入后台的管理员, 不是时提示并转到登录页
        /// </summary>
        public bool CheckCookie()
        {
            string refusal;
            // A missing or non-numeric cookie parses to -1. Example: cookie "12" while the online
            // record says user 15 gives the timeout message, without running the full access
            // check.
            if (Utils.StrToInt(Logins.GetCookie("userid"), -1) != this.userid)
            {
                refusal = "登录已超时, 请重新登录";
            }
            else
            {
                refusal = CheckAdminAccess(this.userid, this.usergroupid, this.usergroupinfo, this.isfounder, this.config, this.ip);
            }
            if (refusal == "")
            {
                return true;
            }
            // The script contains no "<script" tag, so RegisterStartupScript wraps it.
            // top.location navigates the whole window, including any enclosing frameset. Both
            // strings are encoded for a single-quoted JavaScript literal.
            this.RegisterStartupScript("PAGE", "alert('" + HttpUtility.JavaScriptStringEncode(refusal) + "');top.location.href='" + HttpUtility.JavaScriptStringEncode(this.webpath + "admin/login.aspx") + "';");
            return false;
        }

        public bool IsFounderUid(int uid)
        {
            if (BaseConfigs.GetBaseConfig().Founderuid != 0)
            {
                return BaseConfigs.GetBaseConfig().Founderuid == uid;
            }
            return true;
        }

        /// <summary>
        /// 在线用户数
        /// </summary>
        protected internal int onlineusercount
        {
            // Looked up again on every read; the value is never stored on the page.
            get { return OnlineUsers.GetCacheOnlineAllUserCount(); }
        }
        #endregion

        /// <summary>
        /// 非创始人提交的信息须都属于当前栏目, 否则提示没有权限
        /// </summary>
        /// <param name="tablename">信息表名(不含前缀)</param>
        /// <param name="ids">逗号分隔的信息编号</param>
        /// <param name="sortid">当前栏目</param>
        public bool CheckInfoSort(string tablename, string ids, int sortid)
        {
            // Founders bypass the database check. For everyone else, the comma-separated ids must
            // all pass IsInfoInSort. On false, an alert is queued and the caller must stop the
            // operation itself.
            if (this.isfounder || DatabaseProvider.GetInstance().IsInfoInSort(tablename, ids, sortid))
            {
                return true;
            }
            this.Alert("对不起，您没有权限。");
            return false;
        }

        #region 客户端脚本
        /// <summary>
        /// 弹出提示框, 页面继续执行
        /// </summary>
        public void Alert(string msg)
        {
            this.alertcount++;
            // Keys run "alert1", "alert2", and so on. The final true makes ClientScript add the
            // script tags. The page keeps executing after the call.
            this.ClientScript.RegisterStartupScript(typeof(AdminPage), "alert" + this.alertcount, "alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');", true);
        }

        /// <summary>
        /// 注册页面启动脚本: script 含 &lt;script&gt; 标记时原样输出, 否则(如 "PAGE" 的跳转语句)加上标记
        /// </summary>
        public new void RegisterStartupScript(string key, string script)
        {
            // The tag search ignores case. An empty key becomes "_". Registering the same key
            // twice keeps only the first script.
            bool hastags = script.IndexOf("<script", StringComparison.OrdinalIgnoreCase) >= 0;
            this.ClientScript.RegisterStartupScript(typeof(AdminPage), key == "" ? "_" : key, script, !hastags);
        }

        /// <summary>
        /// Same behaviour as RegisterStartupScript, under another name.
        /// </summary>
        public void LoadRegisterStartupScript(string key, string script)
        {
            this.RegisterStartupScript(key, script);
        }
        #endregion

        #region 提示信息
        public void SetMetaRefresh()
        {
            // Reads msgbox_url at call time, so SetUrl must be called first. The default delay is
            // 2 seconds.
            this.SetMetaRefresh(2, this.msgbox_url);
        }

        public void SetMetaRefresh(int sec)
        {
            this.SetMetaRefresh(sec, this.msgbox_url);
        }

        public void SetMetaRefresh(int sec, string url)
        {
            // Each call appends another meta tag rather than replacing one. Example: sec 3 and url
            // "list.aspx" give content="3; url=list.aspx". The tag only reaches the page if it is
            // added before WriteMessagePage runs.
            this.meta = this.meta + "\r\n<meta http-equiv=\"refresh\" content=\"" + sec.ToString() + "; url=" + url + "\" />";
        }

        public void AddErrLine(string errinfo)
        {
            this.AddMsgLine(errinfo);
            this.page_err++;
        }

        public void AddMsgLine(string strinfo)
        {
            // Joins lines with <br />: adding "A" and then "B" yields "A<br />B".
            this.msgbox_text = this.msgbox_text.Length == 0 ? strinfo : this.msgbox_text + "<br />" + strinfo;
        }

        public void SetUrl(string strurl)
        {
            this.msgbox_url = strurl;
        }

        public void SetShowBackLink(bool link)
        {
            this.msgbox_showbacklink = link;
        }

        public void SetShowClose(bool link)
        {
            this.msgbox_showclose = link;
        }

        public void ShowMessage(string hint)
        {
            this.ShowMessage(hint, 0);
        }

        /// <summary>
        /// 显示提示信息并结束页面
        /// </summary>
        /// <param name="mode">0:提示, 1:系统已关闭, 2:禁止访问</param>
        public void ShowMessage(string hint, int mode)
        {
            // Mode 1 ignores hint and shows the configured closed reason. Any mode other than 1 or
            // 2 falls through to the plain notice.
            switch (mode)
            {
                case 1:
                    this.WriteMessagePage("系统已关闭", this.config.Closedreason);
                    break;
                case 2:
                    this.WriteMessagePage("禁止访问", hint);
                    break;
                default:
                    this.WriteMessagePage("提示信息", hint);
                    break;
            }
        }

        public void ShowMessage(string hint, byte mode)
        {
            // Lets byte variables reach the int overload's mode handling.
            this.ShowMessage(hint, (int)mode);
        }

        public void ShowMessage(string hint, MessageBoxType type)
        {
            // The type argument is not used; the result is the same as mode 0.
            this.WriteMessagePage("提示信息", hint);
        }

        /// <summary>
        /// 显示提示信息, 带返回上一页的链接
        /// </summary>
        public void ShowMessage(string hint, Next next)
        {
            this.msgbox_showbacklink = true;
            this.WriteMessagePage("提示信息", hint);
        }

        public void ShowMessage(string hint, Titletype type)
        {
            // The type argument is not used; only the title differs from the plain notice.
            this.WriteMessagePage("错误提示", hint);
        }

        /// <summary>
        /// 显示提示信息, 带返回上一页的链接
        /// </summary>
        public void ShowMessage(string hint, msgpagetype type)
        {
            this.msgbox_showbacklink = true;
            this.WriteMessagePage("提示信息", hint);
        }

        /// <summary>
        /// 输出提示页(标题、内容、返回/关闭按钮、跳转链接)并结束响应
        /// </summary>
        private void WriteMessagePage(string title, string content)
        {
            HttpResponse response = HttpContext.Current.Response;
            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
            // When config is null, the title suffix is left blank, so this works even before the
            // configuration is loaded.
            sb.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n<head>\r\n<title>" + title + " - " + (this.config == null ? "" : this.config.Webtitle) + "</title>\r\n");
            // Refresh tags collected in meta are placed in the head.
            sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />" + this.meta + "\r\n");
            sb.Append("<link href=\"styles/style.css\" type=\"text/css\" rel=\"stylesheet\" />\r\n</head>\r\n");
            sb.Append("<body background=\"images/main_bg.gif\">\r\n<br /><br />\r\n");
            sb.Append("<table class=\"TdBg\" cellspacing=\"1\" cellpadding=\"0\" width=\"60%\" align=\"center\" border=\"0\">\r\n");
            sb.Append("  <tr><td class=\"Tdimg\" height=\"28\" style=\"padding-left: 10px\"><strong>" + title + "</strong></td></tr>\r\n");
            sb.Append("  <tr class=\"TdBgL\"><td height=\"60\" style=\"padding: 10px\">" + content + "</td></tr>\r\n");
            sb.Append("  <tr class=\"TdBgL\"><td height=\"35\" align=\"center\">\r\n");
            if (this.msgbox_url != "")
            {
                // Link text depends on meta: if a refresh tag exists, the link is worded as a
                // fallback for browsers that do not redirect.
                sb.Append("    <a href=\"" + HttpUtility.HtmlAttributeEncode(this.msgbox_url) + "\">" + (this.meta.IndexOf("refresh") >= 0 ? "如果您的浏览器没有自动跳转, 请点击这里" : "请点击这里继续") + "</a><br />\r\n");
            }
            if (this.msgbox_showbacklink)
            {
                sb.Append("    <input type=\"button\" class=\"ManagerButton\" onclick=\"" + this.msgbox_backlink + "\" value=\"返 回\" />&nbsp;&nbsp;\r\n");
            }
            if (this.msgbox_showclose)
            {
                sb.Append("    <input type=\"button\" class=\"ManagerButton\" onclick=\"window.close();\" value=\"关 闭\" />\r\n");
            }
            sb.Append("  </td></tr>\r\n</table>\r\n</body>\r\n</html>\r\n");
            // Clear drops anything already buffered, and End stops the page, so no code after a
            // ShowMessage call runs.
            response.Clear();
            response.ContentType = "text/html";
            response.Write(sb.ToString());
            response.End();
        }
        #endregion
    }
}
