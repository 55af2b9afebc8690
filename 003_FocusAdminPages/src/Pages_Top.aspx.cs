/*
 * Builds the admin top toolbar page as one HTML string and writes it to the response during
 * initialization. The inherited templateBuilder buffer collects the markup, and the inherited
 * fields isfounder, usergroupinfo.Allowctrl and isregister decide which toolbar links appear,
 * while webpath supplies the site home link. Links open in frames named left and main, in a new
 * window, or in the parent, so the page is meant to sit inside a frameset that defines those
 * names.
 */
namespace Focus.Admin.Pages
{
	using System;
	using System.Web;
	using System.Web.UI;

	public class top : Focus.Admin.top
	{
		protected override void OnInit(System.EventArgs e)
		{
			// Base initialization runs before anything is appended, so whatever it does to
			// templateBuilder or the inherited permission fields happens before they are read
			// below.
			base.OnInit(e);

			templateBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
			templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
			templateBuilder.Append("<head>\r\n");
			templateBuilder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n");
			templateBuilder.Append("<link href=\"styles/style.css\" type=\"text/css\" rel=\"stylesheet\">\r\n");
			templateBuilder.Append("<style type=\"text/css\">\r\n");
			templateBuilder.Append("  BODY\r\n");
			templateBuilder.Append("  {\r\n");
			templateBuilder.Append("\t  padding-right: 0px;\r\n");
			templateBuilder.Append("\t  padding-left: 0px;\r\n");
			templateBuilder.Append("\t  font-size: 12px;\r\n");
			templateBuilder.Append("\t  padding-bottom: 0px;\r\n");
			templateBuilder.Append("\t  margin: 0px;\r\n");
			templateBuilder.Append("\t  color: #666;\r\n");
			templateBuilder.Append("\t  padding-top: 0px;\r\n");
			templateBuilder.Append("\t  font-family: Verdana, Arial;\r\n");
			templateBuilder.Append("  }\r\n");
			templateBuilder.Append("</style>\r\n");
			// The emitted ConfirmLogout returns the result of a browser confirm dialog, and the
			// logout link's onclick returns that value, so choosing cancel stops navigation to
			// logout.aspx.
			templateBuilder.Append("<script language=\"JavaScript\">\r\n");
			templateBuilder.Append("\tfunction ConfirmLogout()\r\n");
			templateBuilder.Append("\t{\r\n");
			templateBuilder.Append("\t  if (confirm(\"您确认要退出系统吗？\"))\r\n");
			templateBuilder.Append("\t\t   return true;\r\n");
			templateBuilder.Append("\t  else\r\n");
			templateBuilder.Append("\t\t   return false;\r\n");
			templateBuilder.Append("\t}\r\n");
			templateBuilder.Append("</script>\r\n");
			templateBuilder.Append("</head>\r\n");
			// Each of these body handlers returns false, which suppresses the context menu, text
			// selection and dragging on the toolbar.
			templateBuilder.Append("<body leftmargin=\"0\" topmargin=\"0\" scroll=\"no\" oncontextmenu=\"return false\" onselectstart=\"return false\" ondragstart=\"return false\">\r\n");
			templateBuilder.Append("<table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\" background=\"images/bg1.gif\"\r\n");
			templateBuilder.Append("        height=\"39\">\r\n");
			templateBuilder.Append("  <tr>\r\n");
			templateBuilder.Append("    <td width=\"181\"><img src=\"images/pic0936.gif\" width=\"181\" height=\"39\"></td>\r\n");
			templateBuilder.Append("    <td background=\"images/bg1.gif\" style=\"padding-top: 5px; width: 700px;\">\r\n");
			// The control panel link shows for a founder, or for a user whose group has Allowctrl
			// equal to exactly 1; any other Allowctrl value hides it from non-founders.
			if (isfounder || usergroupinfo.Allowctrl == 1)
			{
				templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A1\" style=\"background-image: url(images/xz.gif); background-position: 2px 3px;\"\r\n");
				templateBuilder.Append("                    href=\"toolbox.aspx\" target=\"left\" title=\"提供自定义您的站点的外观和功能的选项。\">控制面板</a>\r\n");
			}
			// This site column link, and the password and home links below, are emitted for every
			// user with no permission check.
			templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A2\"\r\n");
			templateBuilder.Append("                        style=\"background-image: url(images/folder.gif); background-position: 2px 2px;\"\r\n");
			templateBuilder.Append("                       href=\"LeftMenu.aspx\" target=\"left\" title=\"提供管理您的站点栏目内容的功能\">站点栏目</a>    \r\n");
			// Template management and, further down, the upgrade link are shown only to founders.
			if (isfounder)
			{
				templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A2\"\r\n");
				templateBuilder.Append("                        style=\"background-image: url(images/content.gif); background-position: 2px 3px;\"\r\n");
				templateBuilder.Append("                        href=\"templatesgrid.aspx\" target=\"main\" title=\"提供管理您的站点模板的功能\">站点模板</a>\r\n");
			}
			templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A3\"\r\n");
			templateBuilder.Append("                        style=\"background-image: url(images/ipf.gif); background-position: 2px 3px;\"\r\n");
			templateBuilder.Append("                        href=\"systeminf.aspx\" target=\"main\" title=\"提供查看您的站点服务器及系统的配置信息\">系统信息</a>\r\n");
			if (isfounder)
			{
				templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A4\"\r\n");
				templateBuilder.Append("                            style=\"background-image: url(images/fillup.gif); background-position: 2px 3px;\"\r\n");
				templateBuilder.Append("                            href=\"softupdate.aspx\" target=\"main\" title=\"提供您对本公司的软件进行升级\">系统升级</a>\r\n");
			}
			// The registration link needs both conditions, a founder and isregister false; a
			// founder with isregister true sees only the upgrade link here.
			if (isfounder && !isregister)
			{
				templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A4\"\r\n");
				templateBuilder.Append("                            style=\"background-image: url(images/sn.gif); background-position: 2px 3px;\"\r\n");
				templateBuilder.Append("                            href=\"registration.aspx\" target=\"main\" title=\"提供您对本公司的软件进行注册\">软件注册</a>\r\n");
			}
			templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A6\"\r\n");
			templateBuilder.Append("                        style=\"background-image: url(images/pas.gif); background-position: 2px 3px;\"\r\n");
			templateBuilder.Append("                        href=\"changepassword.aspx\" target=\"main\" title=\"修改系统的登录密码\">修改密码</a>\r\n");
			templateBuilder.Append("      <a class=\"ImageTextButton\" id=\"A5\"\r\n");
			templateBuilder.Append("                            style=\"background-image: url(images/099.gif); background-position: 2px 3px;\"\r\n");
			// webpath is converted with ToString, so it must not be null here, and the link opens
			// in a new window through target _blank.
			templateBuilder.Append("                            href=\"" + webpath.ToString() + "\" target=\"_blank\" title=\"打开您的站点首页\">站点首页</a>\r\n");
			templateBuilder.Append("     </td>\r\n");
			// The logout link targets _parent, so it replaces the page holding the frames rather
			// than just the toolbar; the image swaps between close1.gif and close2.gif on hover.
			templateBuilder.Append("    <td background=\"images/bg1.gif\" align=\"right\" valign=\"top\" style=\"padding-top: 3px\"><a href=\"logout.aspx\" title=\"退出系统管理\" onclick=\"return ConfirmLogout()\" target=\"_parent\"><img onmouseover=\"this.src='images/close2.gif'\" style=\"cursor: hand\" onmouseout=\"this.src='images/close1.gif'\" height=\"22\" src=\"images/close1.gif\" width=\"23\" border=\"0\"></a></td>\r\n");
			templateBuilder.Append("    <td width=\"6\" background=\"images/bg1.gif\">&nbsp;</td>\r\n");
			templateBuilder.Append("  </tr>\r\n");
			templateBuilder.Append("</table>\r\n");
			templateBuilder.Append("</body>\r\n");
			templateBuilder.Append("</html>\r\n");
			// The accumulated markup is written once at the end of OnInit, so the output reflects
			// every conditional branch taken above.
			Response.Write(templateBuilder.ToString());

		}
	}
}
