using System;
using System.Web.UI.WebControls;
using Focus.Common;

namespace Focus.Admin.Pages
{
    public class bottom : Focus.Admin.bottom
    {
        protected override void OnInit(EventArgs e)
        {
            // The base initialisation has to come before any Append, because every field
            // concatenated below is read at the moment its Append runs. Moving an Append above
            // this call would read the field before the base class has run.
            base.OnInit(e);

            // Fragments are appended in document order, and each one ends with \r\n. The builder
            // becomes a string only at the very end, so the order of the Append calls is exactly
            // the order of the HTML sent.
            templateBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
            templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            templateBuilder.Append("<head>\r\n");
            // pagetitle is inserted into the title element as it is, with no encoding.
            templateBuilder.Append("    <title>" + pagetitle + "</title>\r\n");
            templateBuilder.Append("    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n");
            templateBuilder.Append("    <link href=\"styles/style.css\" type=\"text/css\" rel=\"stylesheet\">\r\n");
            templateBuilder.Append("    <style type=\"text/css\">\r\n");
            templateBuilder.Append("        BODY\r\n");
            templateBuilder.Append("        {\r\n");
            templateBuilder.Append("            padding-right: 0px;\r\n");
            templateBuilder.Append("            padding-left: 0px;\r\n");
            templateBuilder.Append("            font-size: 12px;\r\n");
            templateBuilder.Append("            padding-bottom: 0px;\r\n");
            templateBuilder.Append("            margin: 0px;\r\n");
            templateBuilder.Append("            color: #666;\r\n");
            templateBuilder.Append("            padding-top: 0px;\r\n");
            templateBuilder.Append("            font-family: Verdana, Arial;\r\n");
            templateBuilder.Append("        }\r\n");
            templateBuilder.Append("        TD\r\n");
            templateBuilder.Append("        {\r\n");
            templateBuilder.Append("            font-size: 12px;\r\n");
            templateBuilder.Append("        }\r\n");
            templateBuilder.Append("        .nv_main\r\n");
            templateBuilder.Append("        {\r\n");
            templateBuilder.Append("            background-image: url(images/nv_bg.gif);\r\n");
            templateBuilder.Append("            background-repeat: repeat-x;\r\n");
            templateBuilder.Append("            height: 30px;\r\n");
            templateBuilder.Append("        }\r\n");
            templateBuilder.Append("    </style>\r\n");
            // ConfirmLogout is the onclick handler of the logout link further down. When it
            // returns false, the browser cancels the link's navigation, so declining the dialog
            // keeps the user on the page.
            templateBuilder.Append("    <script language=\"JavaScript\">\r\n");
            templateBuilder.Append("        function ConfirmLogout()\r\n");
            templateBuilder.Append("        {\r\n");
            templateBuilder.Append("          if (confirm(\"您确认要退出系统吗？\"))\r\n");
            templateBuilder.Append("               return true;\r\n");
            templateBuilder.Append("          else\r\n");
            templateBuilder.Append("               return false;\r\n");
            templateBuilder.Append("        }\r\n");
            templateBuilder.Append("    </script>\r\n");
            templateBuilder.Append("    <meta content=\"MSHTML 6.00.2900.2180\" name=\"GENERATOR\">\r\n");
            templateBuilder.Append("</head>\r\n");
            // Returning false from the contextmenu, selectstart and dragstart events blocks
            // right-click menus, text selection and dragging in this strip. scroll="no" hides the
            // scrollbar.
            templateBuilder.Append("<body leftmargin=\"0\" topmargin=\"0\" scroll=\"no\" oncontextmenu=\"return false\" onselectstart=\"return false\" ondragstart=\"return false\">\r\n");
            // The nv_main rule in the style block above gives this outer table its 30px height and
            // its horizontally repeating background image.
            templateBuilder.Append("    <table class=\"nv_main\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" border=\"0\">\r\n");
            templateBuilder.Append("        <tbody>\r\n");
            templateBuilder.Append("            <tr>\r\n");
            templateBuilder.Append("                <td width=\"14\">\r\n");
            templateBuilder.Append("                    <img class=\"hand\" height=\"14\" src=\"images/nv_hidden.gif\" width=\"14\">\r\n");
            templateBuilder.Append("                </td>\r\n");
            templateBuilder.Append("                <td>\r\n");
            templateBuilder.Append("                    <table cellspacing=\"2\" cellpadding=\"0\" width=\"100%\" align=\"center\" border=\"0\">\r\n");
            templateBuilder.Append("                        <tbody>\r\n");
            templateBuilder.Append("                            <tr>\r\n");
            templateBuilder.Append("                                <td style=\"width: 300px\">\r\n");
            templateBuilder.Append("                                    <img height=\"16\" src=\"images/users.gif\" width=\"16\" align=\"absMiddle\">&nbsp;欢迎您，<a href=\"usermanage.aspx\" target=\"main\">\r\n");
            // Only an exact empty string counts as having no real name. For example, realname ""
            // with username "admin" shows "admin", while realname "X" shows "X(admin)". A null
            // realname does not equal "", so it takes the second branch, and the concatenation
            // renders it as "(admin)".
            if(realname == "")
            {
                templateBuilder.Append("" + username + "\r\n");
            }
            else
            {
                templateBuilder.Append("" + realname + "(" + username + ")\r\n");
            }
            // Closes the anchor opened before the name, so the displayed name is itself the link
            // to usermanage.aspx in the main frame.
            templateBuilder.Append("</a><font color=\"#336699\"\r\n");
            // The href attribute is left open at the end of this fragment. The branch below
            // supplies the URL and the next Append closes the quote, so all three pieces must stay
            // in this order.
            templateBuilder.Append("                                            style='font-size: 9pt; font-family: 宋体'></font>&nbsp;|&nbsp;<img src=\"images/tools.gif\" align=\"absmiddle\">&nbsp;<a href=\"\r\n");
            // A usergroupid of exactly 2 sends the options link to baseset.aspx. Every other
            // value, including 0, sends it to changepassword.aspx.
            if(usergroupid==2)
            {
                templateBuilder.Append("baseset.aspx\r\n");
            }
            else
            {
                templateBuilder.Append("changepassword.aspx\r\n");
            }
            // The logout link targets _parent, so logout.aspx replaces the whole frameset rather
            // than just this bottom frame. The onclick runs ConfirmLogout before any navigation.
            templateBuilder.Append("\" target=\"main\">选项</a>&nbsp;|&nbsp;<img src=\"images/stop.gif\" align=\"absmiddle\">&nbsp;<a href=\"logout.aspx\" title=\"退出系统管理\" onclick=\"return ConfirmLogout()\" target=\"_parent\">退出</a>\r\n");
            templateBuilder.Append("                                </td>\r\n");
            templateBuilder.Append("                                <td style=\"width: 2px\">\r\n");
            templateBuilder.Append("                                    <img height=\"18\" src=\"images/nv_tiao.gif\" width=\"2\" align=\"absMiddle\">\r\n");
            templateBuilder.Append("                                </td>\r\n");
            templateBuilder.Append("                                <td style=\"width: 300px\">\r\n");
            templateBuilder.Append("                                    &nbsp;<img height=\"12\" src=\"images/icon_time.gif\" width=\"15\" align=\"absMiddle\">&nbsp;今天日期：\r\n");
            // The clock span must come before the script, because the script calls getElementById
            // immediately while the page is still being parsed.
            templateBuilder.Append("                                    <span id=\"clock\">&nbsp;</span>\r\n");
            templateBuilder.Append("                                    <script language=\"JavaScript\">\r\n");
            templateBuilder.Append("                                    // client time when loaded\r\n");
            templateBuilder.Append("                                    var ldc = new Date();\r\n");
            templateBuilder.Append("                                    // server time when loaded\r\n");
            // The server time is split into six zero-padded text fields with a 24-hour "HH" hour,
            // and each field is passed through i10. Parsing with radix 10 makes values such as
            // "08" and "09" read as 8 and 9. The month is reduced by one because JavaScript months
            // start at 0, so "03" becomes 2. nowdatetime is converted separately for each of the
            // six fields.
            templateBuilder.Append("                                    var lds = new Date(i10(\"" + Convert.ToDateTime(nowdatetime).ToString("yyyy") + "\"), i10(\"" + Convert.ToDateTime(nowdatetime).ToString("MM") + "\")-1, i10(\"" + Convert.ToDateTime(nowdatetime).ToString("dd") + "\"), i10(\"" + Convert.ToDateTime(nowdatetime).ToString("HH") + "\"), i10(\"" + Convert.ToDateTime(nowdatetime).ToString("mm") + "\"), i10(\"" + Convert.ToDateTime(nowdatetime).ToString("ss") + "\"));\r\n");
            templateBuilder.Append("                                    // start clock\r\n");
            // clk is looked up once here and reused by every call to tick.
            templateBuilder.Append("                                    var clk = document.getElementById(\"clock\");\r\n");
            // initArray stores its arguments starting at index 1, so the first weekday name lands
            // at d[1]. getDay() returns 0 to 6, which is why the date string below reads
            // d[lds.getDay()+1].
            templateBuilder.Append("                                    var d=new initArray(\r\n");
            templateBuilder.Append("                                     \" 星期日\",\r\n");
            templateBuilder.Append("                                     \" 星期一\",\r\n");
            templateBuilder.Append("                                     \" 星期二\",\r\n");
            templateBuilder.Append("                                     \" 星期三\",\r\n");
            templateBuilder.Append("                                     \" 星期四\",\r\n");
            templateBuilder.Append("                                     \" 星期五\",\r\n");
            templateBuilder.Append("                                     \" 星期六\");\r\n");
            // strdate is built once from the server's load time and never rebuilt, so the date
            // part stays fixed while the page stays open. Only the time appended by tick changes.
            templateBuilder.Append("                                   var strdate=\"<font color=#336699 style='font-size:9pt;font-family: 宋体'> \"+lds.getFullYear()+\"年\"+(lds.getMonth()+1)+\"月\"+lds.getDate()+\"日\"+d[lds.getDay()+1]+\"</font>  \";\r\n");
            // tick, to2c, i10 and initArray are used before their definitions in this script. That
            // works because JavaScript function declarations are hoisted to the top of the script
            // block.
            templateBuilder.Append("                                    tick();\r\n");
            templateBuilder.Append("                                   function tick() {\r\n");
            // The span starts with &nbsp;, so its innerHTML is non-empty. If that placeholder were
            // removed, this check would fail and the clock would never start.
            templateBuilder.Append("                                        if (clk && clk.innerHTML) {\r\n");
            templateBuilder.Append("                                        // current client time\r\n");
            templateBuilder.Append("                                        var cc = new Date();\r\n");
            templateBuilder.Append("                                        // current server time\r\n");
            // The current server time is estimated as the server time at load plus the client time
            // elapsed since load. For example, if 90000 ms have passed since ldc was taken, cs is
            // lds plus 90 seconds. Only this difference is used, so an offset in the client's own
            // clock does not affect the display.
            templateBuilder.Append("                                        var cs = new Date(cc.getTime() - ldc.getTime() + lds.getTime());\r\n");
            templateBuilder.Append("                                        // set time\r\n");
            templateBuilder.Append("                                        clk.innerHTML =strdate+ to2c(cs.getHours()) + ':' + to2c(cs.getMinutes()) + ':' + to2c(cs.getSeconds());\r\n");
            templateBuilder.Append("                                        // set next tick\r\n");
            // Each tick schedules the next one about a second later. The chain stops for good once
            // the condition above is false.
            templateBuilder.Append("                                        setTimeout(tick, 1000);\r\n");
            templateBuilder.Append("                                        }\r\n");
            templateBuilder.Append("                                    }\r\n");
            templateBuilder.Append("                                     function to2c(n) {\r\n");
            // Pads single digits to two characters, so 7 gives "07" and 12 gives "12".
            templateBuilder.Append("                                        return (n <10 ? '0' + n : '' + n);\r\n");
            templateBuilder.Append("                                     }\r\n");
            templateBuilder.Append("                                     function i10(s) {\r\n");
            templateBuilder.Append("                                        return parseInt(s, 10);\r\n");
            templateBuilder.Append("                                     }\r\n");
            templateBuilder.Append("                                     function initArray(){\r\n");
            // length is set from the number of arguments passed, which is 7 for the weekday list.
            // Each argument is then copied one index higher.
            templateBuilder.Append("                                       this.length = initArray.arguments.length\r\n");
            templateBuilder.Append("                                       for(var i=0;i<this.length;i++)\r\n");
            templateBuilder.Append("                                       this[i+1]=initArray.arguments[i]  }\r\n");
            templateBuilder.Append("                                     </script>\r\n");
            templateBuilder.Append("                                </td>\r\n");
            templateBuilder.Append("                                <td style=\"width: 2px\">\r\n");
            templateBuilder.Append("                                    <img height=\"18\" src=\"images/nv_tiao.gif\" width=\"2\" align=\"absMiddle\">\r\n");
            templateBuilder.Append("                                </td>\r\n");
            templateBuilder.Append("                                <td>&nbsp;\r\n");
            templateBuilder.Append("                                </td>\r\n");
            templateBuilder.Append("                                <td align=\"right\">\r\n");
            templateBuilder.Append("                                    " + config.Copyright.Trim() + "\r\n");
            templateBuilder.Append("                                </td>\r\n");
            templateBuilder.Append("                    </table>\r\n");
            templateBuilder.Append("                    <td width=\"14\">\r\n");
            templateBuilder.Append("                        <img height=\"14\" src=\"images/nv_hidden.gif\" width=\"14\">\r\n");
            templateBuilder.Append("                    </td>\r\n");
            templateBuilder.Append("            </tr>\r\n");
            templateBuilder.Append("        </tbody>\r\n");
            templateBuilder.Append("    </table>\r\n");
            templateBuilder.Append("</body>\r\n");
            templateBuilder.Append("</html>\r\n");

            // The entire page goes out in this one write, after all the building is done. This
            // method writes nothing to the response before this point.
            Response.Write(templateBuilder.ToString());
        }
    }
}
