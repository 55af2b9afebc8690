/*
 * Handles sign-in from a desktop client. The request carries username, sign and userkey; the sign
 * is checked to get the user and group, and userkey must match an MD5 built with a one-time
 * SignKey held on the server. The user then passes, in order, the site-closed check, the admin IP
 * allow list, the IP deny list and the group's admin permission, and the founder uid skips all
 * four. Success writes the login cookie, replaces the online rows for the caller's IP, logs if
 * enabled and redirects to default.aspx. Each refusal goes through ShowMessage, which writes a
 * whole HTML page and ends the response.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using Focus.Common;
using Focus.Data;
using Focus.Cache;
using Focus.Config;
using Focus.Factory;
using Focus.TemplateEngine;
using Focus.Entity;
using Focus.Web;
using Focus.Web.UI.Pages;


namespace Focus.Admin
{
/// <summary>
/// PC客户端登录页
/// </summary>
public class clogin : Page {
    /// <summary>
    /// Once OnInit reaches the CheckSign call, that call replaces both values before they are read:
    /// userid from its return value and groupid through its out parameter. A userid above 0 is the
    /// only success test.
    /// </summary>
    private int userid = -1, groupid = 4;   //用户ID 组ID
    private string username = "", sign = "", userkey = "";   //用户名  加密串  键
    /// <summary>
    /// Loaded at the start of OnInit and read again by ShowMessage mode 1 for the closed reason, so
    /// ShowMessage depends on it being set first.
    /// </summary>
    protected internal GeneralConfigInfo config;               //系统参数设置

    //初始化
    protected override void OnInit(EventArgs e) {
        base.OnInit(e);

        config = GeneralConfigs.GetConfig();

        // Only Logintype 0 and 2 allow this client login; any other value stops the page here with
        // a plain notice.
        if (config.Logintype != 0 && config.Logintype != 2) {
            ShowMessage("对不起，系统不允许这种方式登录后台。", 0);
            return;
        }
        //获取相关参数
        username = FNTRequest.GetString("username");
        sign = FNTRequest.GetString("sign");
        userkey = FNTRequest.GetString("userkey");

        //检查加密串
        userid = Users.CheckSign(username, sign, out groupid);
        // The group is looked up before userid is tested, so the failure log below can also use
        // the group name. groupid is whatever CheckSign gave back through its out parameter.
        UserGroupInfo grpinfo = UserGroups.GetUserGroupInfo(groupid);

        // CheckSign gives a positive id for an accepted username and sign; 0 or a negative value
        // falls to the failure branch at the end.
        if (userid > 0) {
            // userkey must equal the MD5 of userid, sign and the SignKey that checksign kept on
            // the server, joined together. For userid 12, sign "abc" and key "k", that is
            // MD5("12abck"). The comparison is case-sensitive, and without a kept key nothing
            // matches.
            string signkey = Utils.TakeServerCookie("SignKey");
            if (signkey == null || string.Compare(Utils.MD5(userid.ToString() + sign + signkey), userkey) != 0) {
                // A missing kept key and a wrong userkey both get this same timeout message.
                ShowMessage("对不起, 登录超时，请重试。", 0);
                return;
            }

            // The kept SignKey was taken by the check above, so the same userkey cannot complete
            // a second login; the cookie that named it is cleared too.
            Utils.WriteCookie("SignKey", "", config.Onlinetimeout);

            // The checks run in a fixed order: closed site, allow list, deny list, then group
            // permission, and the first one that fails decides the message. Mode 1 shows
            // config.Closedreason instead of a hint.
            if (!IsFounderUid(userid) && config.Closed == 1) {
                ShowMessage(1);
                return; //不允许登录后台
            }

            //检查IP地址限制
            string[] iparray;
            // Adminipaccess holds one IP entry per line. When it is blank, any address may enter;
            // otherwise the caller's IP must be found in it.
            if (!IsFounderUid(userid) && config.Adminipaccess.Trim() != "") {
                iparray = Utils.SplitString(config.Adminipaccess, "\n");
                if (!Utils.InIPArray(FNTRequest.GetIP(), iparray)) {
                    ShowMessage("抱歉, 系统设置了后台IP访问限制, 您无法访问本网站后台", 0);
                    return;
                }
            }

            //内部IP禁止访问判断
            if (!IsFounderUid(userid) && config.Ipdenyaccess.Trim() != "") {
                // The deny list uses the same line format as the allow list with the opposite
                // test: a match here blocks, shown as mode 2.
                iparray = Utils.SplitString(config.Ipdenyaccess, "\n");
                if (Utils.InIPArray(FNTRequest.GetIP(), iparray)) {
                    ShowMessage("由于您严重违反了网站的相关规定, 已被禁止访问.", 2);
                    return;
                }
            }

            //判断用户组是否有登录后台的权限
            if (!IsFounderUid(userid) && grpinfo.AllowAdmin == 0) {
                ShowMessage("抱歉, 您的帐户没有登陆后台管理系统的权限", 2);
                return;
            }

            //在线用户信息
            Logins.WriteUserCookie(userid, 0, config.Passwordkey);
            OnlineUsers.DeleteRowsByIP(FNTRequest.GetIP());
            OnlineUsers.CreateUser(userid, config.Onlinetimeout);
            // A log entry is written only when Adminvistlog is 1; the failure branch below logs
            // the same action with StateType.Failed.
            if (config.Adminvistlog == 1) {
                AdminVistLogs.InsertLog(userid, username, groupid, grpinfo.Groupname, FNTRequest.GetIP(), "用户客户端登录", "客户端登录,用户: " + username, StateType.Succeed);
            }

            //页面跳转
            Context.Response.Redirect("default.aspx");

        } else {
            // Here userid is not positive, so the log records that value together with the groupid
            // that CheckSign returned.
            if (config.Adminvistlog == 1) {
                AdminVistLogs.InsertLog(userid, username, groupid, grpinfo.Groupname, FNTRequest.GetIP(), "用户客户端登录", "客户端登录,用户: " + username, StateType.Failed);
            }
            ShowMessage("用户名或密码错误！", 0);
        }
    }


    //显示消息
    public void ShowMessage(byte mode) {
        // The hint is empty, so this overload is only meaningful with mode 1, whose body comes
        // from config.Closedreason rather than the hint.
        ShowMessage("", mode);
    }

    //用户状态提示信息
    public void ShowMessage(string hint, byte mode) {
        // The page title is the status title followed by this product string carrying the assembly
        // version.
        string version = string.Format("视点网站后台管理系统(Focus BMS V{0})", Utils.GetAssemblyVersion());

        // Clear drops anything already buffered, so the message page becomes the whole response.
        // Response.End at the bottom stops the request, so no page code runs after a ShowMessage
        // call.
        HttpContext.Current.Response.Clear();
        HttpContext.Current.Response.Write("<html>\r\n<head><title>");
        string title, content;
        // Mode 1 is the closed-site page and mode 2 is access denied. Every other value, including
        // 0, is a plain notice whose body is the hint.
        switch (mode) {
            case 1:
                title = "系统已关闭";
                content = config.Closedreason;
                break;
            case 2:
                title = "禁止访问";
                content = hint;
                break;
            default:
                title = "提示";
                content = hint;
                break;
        }
        HttpContext.Current.Response.Write(title);
        HttpContext.Current.Response.Write(" - " + version + "</title>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n");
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
        HttpContext.Current.Response.Write("              <td scope=\"col\">" + title + "</td>\r\n");
        HttpContext.Current.Response.Write("              <td width=\"7\" scope=\"col\">&nbsp;</td>\r\n");
        HttpContext.Current.Response.Write("            </tr>\r\n");
        HttpContext.Current.Response.Write("    </table></td>\r\n");
        HttpContext.Current.Response.Write("  </tr>\r\n");
        HttpContext.Current.Response.Write("          <tr >\r\n");
        HttpContext.Current.Response.Write("    <td height=\"2\" align=\"center\" bgcolor=\"#FFFFFF\" > <table width=\"100%\"  border=\"0\" cellspacing=\"3\" cellpadding=\"0\">\r\n");
        HttpContext.Current.Response.Write("      <tr>\r\n");
        HttpContext.Current.Response.Write("        <td width=\"150\" align=\"right\"><img src=\"images/warning.jpg\" width=\"80\" height=\"80\">&nbsp;</td>\r\n");
        HttpContext.Current.Response.Write("        <td>\r\n");
        // content is written as given, so any markup in a hint or in Closedreason is rendered as
        // markup.
        HttpContext.Current.Response.Write(content);
        HttpContext.Current.Response.Write("</td>\r\n");
        HttpContext.Current.Response.Write("      </tr>\r\n");
        HttpContext.Current.Response.Write("    </table></td>\r\n");
        HttpContext.Current.Response.Write("          </tr>\r\n");
        HttpContext.Current.Response.Write("          <tr  > \r\n");
        HttpContext.Current.Response.Write("    <td height=\"35\"  align=\"center\" bgcolor=\"#FFFFFF\"> \r\n");
        // The only action offered is a button that goes back to login.aspx.
        HttpContext.Current.Response.Write("      <input name=\"Submit\" type=\"button\"  class=\"buttomw\" onClick=\"window.location='login.aspx';\" value=\"重新登录\">&nbsp;&nbsp;\r\n");
        HttpContext.Current.Response.Write("          </td></tr>\r\n");
        HttpContext.Current.Response.Write("</table>\r\n");
        HttpContext.Current.Response.Write("    </div>\r\n");
        HttpContext.Current.Response.Write("    </form>\r\n");
        HttpContext.Current.Response.Write("</body>\r\n");
        HttpContext.Current.Response.Write("</html>\r\n");
        HttpContext.Current.Response.End();
    }



    //判断固定创始人uid
    public bool IsFounderUid(int uid) {
        // A Founderuid of 0 makes every uid count as founder, which skips all the
        // IsFounderUid-guarded checks in OnInit for everyone. With Founderuid 1, only uid 1
        // returns true.
        if (BaseConfigs.GetBaseConfig().Founderuid == 0) return true;
        if (BaseConfigs.GetBaseConfig().Founderuid == uid) {
            return true;
        } else {
            return false;
        }
    }
}
}
