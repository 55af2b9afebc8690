/*
 * Renders the statistics settings form as one HTML string and writes it to the response during
 * page initialization. Every value shown (the switch state, counters, the peak record, the stored
 * base count, the display type and the digit style) is read from fields the base class provides,
 * so the base initialization has to run first. Settings are pre-selected by inserting a checked
 * attribute into radio inputs whose stored value matches. The digit-style list adds one radio and
 * ten digit images per row of a data table. The form posts back to the same URL.
 */
namespace Focus.Admin.Pages
{
    using System;

    /// <summary>
    /// Adds only markup generation to the base page; it declares no fields of its own and reads
    /// inherited state.
    /// </summary>
    public class counterconfig : Focus.Admin.counterconfig
    {
        /// <summary>
        /// Builds the whole page in templateBuilder and emits it with a single Response.Write at
        /// the end, so nothing reaches the client until the markup is complete.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Must stay first: _configinfo, _counterinfo, counterstylelist, webpath,
            // onlineusercount and perday are all read below and come from the base class.
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
            this.templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            this.templateBuilder.Append("<head runat=\"server\">\r\n");
            this.templateBuilder.Append("<title>统计设置</title>\r\n");
            this.templateBuilder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n");
            this.templateBuilder.Append("<link href=\"styles/style.css\" type=\"text/css\" rel=\"stylesheet\">\r\n");
            this.templateBuilder.Append("<meta content=\"MSHTML 6.00.5730.13\" name=\"GENERATOR\">\r\n");
            this.templateBuilder.Append("</head>\r\n");
            this.templateBuilder.Append("<body bottommargin=\"5\" leftmargin=\"5\" background=\"images/main_bg.gif\" topmargin=\"5\"\r\n");
            this.templateBuilder.Append("    rightmargin=\"5\">\r\n");
            // An empty action posts the form to the current page URL. The input names
            // counterbreak, pageview, countertype and counterstyle become the posted field keys.
            this.templateBuilder.Append(" <form id=\"form1\" name=\"form1\" method=\"post\" action=\"\">\r\n");
            this.templateBuilder.Append("  <table class=\"TdBg\" cellspacing=\"1\" cellpadding=\"0\" width=\"100%\" border=\"0\">\r\n");
            this.templateBuilder.Append("    <tbody>\r\n");
            this.templateBuilder.Append("      <tr valign=\"center\">\r\n");
            this.templateBuilder.Append("        <td class=\"Tdimg\" style=\"padding-left: 10px\" colspan=\"2\" height=\"28\"><img height=\"18\" src=\"images/bbs_find.gif\" width=\"18\" align=\"absMiddle\" border=\"0\"> <strong>统计设置</strong></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    width=\"110\" height=\"22\" align=\"right\">站点统计：</td>\r\n");
            // The input tag is left open here so the optional checked attribute can be spliced in
            // before the next Append closes it with "/>"; reordering these appends would put the
            // attribute outside the tag.
            this.templateBuilder.Append("        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    align=\"left\">\r\n                    <input id=\"counterbreak_1\" type=\"radio\" name=\"counterbreak\" value=\"1\" \r\n");
            // Counterbreak 1 checks the "on" radio and 0 checks the "off" radio. Any other value
            // leaves both unchecked, so the form would post no counterbreak value unless the user
            // picks one.
            if (this._configinfo.Counterbreak == 1)
            {
                this.templateBuilder.Append(" checked=\"checked\"\r\n");
            }
            this.templateBuilder.Append("  />\r\n          <label for=\"counterbreak_1\">开启</label>\r\n          <input id=\"counterbreak_0\" type=\"radio\" name=\"counterbreak\" value=\"0\" \r\n");
            if (this._configinfo.Counterbreak == 0)
            {
                this.templateBuilder.Append(" checked=\"checked\"\r\n");
            }
            this.templateBuilder.Append(" />\r\n          <label for=\"counterbreak_0\">关闭</label>\r\n                    </td>\r\n      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    width=\"110\" height=\"22\" align=\"right\">统计摘要：</td>\r\n        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    align=\"left\">\r\n");
            // Daynum, Counter, Today and Yesterday are trimmed after ToString, while
            // onlineusercount and perday are inserted as they are. For example, Counter 1500 and
            // Today 20 produce "总访问量:1500，今日:20".
            this.templateBuilder.Append("                    统计天数:" + this._counterinfo.Daynum.ToString().Trim() + "天，总访问量:" + this._counterinfo.Counter.ToString().Trim() + "，今日:" + this._counterinfo.Today.ToString().Trim() + "，昨日:" + this._counterinfo.Yesterday.ToString().Trim() + "，在线:" + this.onlineusercount.ToString() + "，日均:" + this.perday.ToString() + "\r\n");
            this.templateBuilder.Append("                    </td>\r\n      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    width=\"110\" height=\"22\" align=\"right\">最高访问记录：</td>\r\n        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            // Shows the peak count and the date it occurred, each as trimmed ToString output. The
            // date uses the server's default DateTime string format if Topdate is a DateTime.
            this.templateBuilder.Append("                    align=\"left\">" + this._counterinfo.Tops.ToString().Trim() + "，出现日期:" + this._counterinfo.Topdate.ToString().Trim() + "\r\n                    </td>\r\n      </tr>\r\n");
            // The text box is pre-filled with the stored Pageview. The label explains that this
            // base number is added to the live count to give the total.
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    width=\"110\" height=\"22\" align=\"right\">原有访问量：</td>\r\n        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    align=\"left\"><input name=\"pageview\" type=\"text\" id=\"pageview\" size=\"20\" value=\"" + this._configinfo.Pageview.ToString().Trim() + "\"  />\r\n          &nbsp;&nbsp;设置原有访问量，系统将把原有访问量和现有访问量相加作为总的访问量。 </td>\r\n      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    width=\"110\" height=\"22\" align=\"right\">统计显示：</td>\r\n        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    align=\"left\"><input id=\"countertype_1\" type=\"radio\" name=\"countertype\" value=\"1\" \r\n");
            // Three radios share the name countertype with values 1, 2 and 0, and each is checked
            // only on an exact match. A stored value outside 0 to 2 leaves none of them selected.
            if (this._configinfo.Countertype == 1)
            {
                this.templateBuilder.Append(" checked=\"checked\"\r\n");
            }
            this.templateBuilder.Append("  />\r\n          <label for=\"countertype_1\">只显示总访问量</label>\r\n          <input id=\"countertype_2\" type=\"radio\" name=\"countertype\" value=\"2\" \r\n");
            if (this._configinfo.Countertype == 2)
            {
                this.templateBuilder.Append(" checked=\"checked\"\r\n");
            }
            this.templateBuilder.Append(" />\r\n          <label for=\"countertype_2\">显示总访问，当日访问，昨日访问，在线</label>\r\n          <input id=\"countertype_0\" type=\"radio\" name=\"countertype\" value=\"0\" \r\n");
            if (this._configinfo.Countertype == 0)
            {
                this.templateBuilder.Append(" checked=\"checked\"\r\n");
            }
            this.templateBuilder.Append(" />\r\n          <label for=\"countertype_0\">不显示</label></td>\r\n      </tr>\r\n");
            // The first style option has the fixed value "0" and shows plain text digits instead
            // of images.
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    width=\"110\" height=\"22\" align=\"right\">显示样式：</td>\r\n        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n                    align=\"left\">\r\n             <table class=tba width=\"98%\" align=center>\r\n            <tbody>\r\n               <tr>\r\n                <td align=middle><input type=radio value=\"0\" name=\"counterstyle\" \r\n");
            // Counterstyle is compared as a string here and below, so "0" selects the plain-text
            // row and any other value must equal a trimmed directory name exactly, including case.
            if (this._configinfo.Counterstyle == "0")
            {
                this.templateBuilder.Append(" checked=\"checked\"\r\n");
            }
            this.templateBuilder.Append("></td>\r\n                 <td align=middle>\r\n                        <div align=left>123456789</div></td>\r\n              </tr>\r\n");
            int num = 0;
            // Each row adds one radio whose value is the row's trimmed directory, plus a preview
            // of that style. With an empty table, only the plain-text option remains.
            foreach (System.Data.DataRow row in this.counterstylelist.Rows)
            {
                num++;
                this.templateBuilder.Append("              <tr>\r\n                <td align=middle><input type=radio value=\"" + row["directory"].ToString().Trim() + "\" name=\"counterstyle\" \r\n");
                // If the stored style matches no directory and is not "0", no style radio is
                // checked. If two rows share a directory name, both get the checked attribute.
                if (this._configinfo.Counterstyle == row["directory"].ToString().Trim())
                {
                    this.templateBuilder.Append(" checked=\"checked\"\r\n");
                }
                this.templateBuilder.Append("></td>\r\n                 <td align=middle>\r\n                        <div align=left>\r\n");
                // The preview images are built from webpath + "images/counter/" + directory +
                // "/N.gif" for N from 0 to 9. For example, webpath "/" and directory "red" give
                // "/images/counter/red/3.gif" for the fourth image.
                this.templateBuilder.Append("                        <img src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/0.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/1.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/2.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/3.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/4.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/5.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/6.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/7.gif\"><img \r\n");
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/8.gif\"><img \r\n");
                // The last image closes the preview div and the row. The images are split across
                // appends only to break the markup into lines.
                this.templateBuilder.Append("                        src=\"" + this.webpath.ToString() + "images/counter/" + row["directory"].ToString().Trim() + "/9.gif\"></div></td>\r\n              </tr>\r\n");
            }
            // Closes the nested style table and the outer row that began before the style loop.
            this.templateBuilder.Append("            </tbody>\r\n          </table></td>\r\n      </tr>\r\n");
            // A submit-type button posts every field of the form.
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n        <td height=\"35\" style=\"width: 110px\">&nbsp;</td>\r\n        <td style=\"padding-left: 10px\">&nbsp;\r\n           <button type=\"submit\" class=\"ManagerButton\" id=\"Button1\"><img src=\"images/submit.gif\"/> 提 交 </button>\r\n        </td>\r\n      </tr>\r\n");
            this.templateBuilder.Append("    </tbody>\r\n  </table>\r\n</form>\r\n</body>\r\n</html>\r\n");
            // Sends the buffered markup. It is written inside OnInit, so it reaches the output
            // before anything later page stages might render.
            base.Response.Write(this.templateBuilder.ToString());
        }
    }
}
