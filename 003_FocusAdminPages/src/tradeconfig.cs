/*
 * Renders the account settings page for one trade configuration as a single XHTML document. After
 * the base class initializes, OnInit appends the whole page to the inherited templateBuilder and
 * fills each text box from the inherited tradeconfiginfo object. It then writes the finished
 * buffer to the response in one call. The form posts back to the page's own URL with six fields,
 * and their name attributes are the only link to whatever code reads the submission.
 */
namespace Focus.Admin.Pages
{
    using Focus.Admin;
    using System;
    using System.Web.UI;

    /// <summary>
    /// Adds only the markup step on top of Focus.Admin.tradeconfig. The settings object and the
    /// string buffer are members reached through this, and the ShowParam helper is reached through
    /// that base class.
    /// </summary>
    public class tradeconfig : Focus.Admin.tradeconfig
    {
        /// <summary>
        /// The whole page body is produced and written during Init, not in a render override.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Runs first, so the base setup is done before any markup is appended here and before
            // tradeconfiginfo is read below.
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
            this.templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            this.templateBuilder.Append("<head>\r\n");
            // The trade name passes through ShowParam before it goes into the title. The same call
            // is repeated for the heading row further down, so both places show the same text.
            this.templateBuilder.Append("<title>" + global::Focus.Admin.tradeconfig.ShowParam(this.tradeconfiginfo.Tradename).ToString() + "帐号设置</title>\r\n");
            this.templateBuilder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n");
            this.templateBuilder.Append("<link href=\"styles/style.css\" type=\"text/css\" rel=\"stylesheet\">\r\n");
            this.templateBuilder.Append("<meta content=\"MSHTML 6.00.5730.13\" name=\"GENERATOR\">\r\n");
            this.templateBuilder.Append("</head>\r\n");
            this.templateBuilder.Append("<body bottommargin=\"5\" leftmargin=\"5\" background=\"images/main_bg.gif\" topmargin=\"5\"\r\n");
            this.templateBuilder.Append("    rightmargin=\"5\">\r\n");
            // An empty action posts the form back to the current page URL, including its query
            // string, and method post keeps the entered account values out of that URL.
            this.templateBuilder.Append("<form id=\"form1\" name=\"form1\" method=\"post\" action=\"\">\r\n");
            this.templateBuilder.Append("  <table class=\"TdBg\" cellspacing=\"1\" cellpadding=\"0\" width=\"100%\" border=\"0\">\r\n");
            this.templateBuilder.Append("    <tbody>\r\n");
            this.templateBuilder.Append("      <tr valign=\"center\">\r\n");
            this.templateBuilder.Append("        <td class=\"Tdimg\" style=\"padding-left: 10px\" colspan=\"2\" height=\"28\"><img height=\"18\" src=\"images/bbs_find.gif\" width=\"18\" align=\"absMiddle\" border=\"0\"> <strong>" + global::Focus.Admin.tradeconfig.ShowParam(this.tradeconfiginfo.Tradename).ToString() + "帐号设置</strong></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    width=\"110\" height=\"22\" align=\"right\">编码方式：</td>\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            // Each field's value is the matching tradeconfiginfo property with surrounding
            // whitespace trimmed, so a stored value of "  UTF-8 " is shown as "UTF-8". The browser
            // posts the field under its name attribute, not under the label text.
            this.templateBuilder.Append("                    align=\"left\"><input name=\"Inputcharset\" type=\"text\" id=\"Inputcharset\" size=\"50\" value=\"" + this.tradeconfiginfo.Inputcharset.ToString().Trim() + "\"  /></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    width=\"110\" height=\"22\" align=\"right\">帐号：</td>\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            // The field is posted as Acount, spelled exactly this way, so any code reading the
            // submission must use the same spelling.
            this.templateBuilder.Append("                    align=\"left\"><input name=\"Acount\" type=\"text\" id=\"Acount\" size=\"50\" value=\"" + this.tradeconfiginfo.Acount.ToString().Trim() + "\"  /></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    width=\"110\" height=\"22\" align=\"right\">商户ID：</td>\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    align=\"left\"><input name=\"Partner\" type=\"text\" id=\"Partner\" size=\"50\" value=\"" + this.tradeconfiginfo.Partner.ToString().Trim() + "\"  /></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    width=\"110\" height=\"22\" align=\"right\">安全校验码：</td>\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    align=\"left\"><input name=\"Sign\" type=\"text\" id=\"Sign\" size=\"50\" value=\"" + this.tradeconfiginfo.Sign.ToString().Trim() + "\"  /></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    width=\"110\" height=\"22\" align=\"right\">返回地址：</td>\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            // The posted field name is ReturnUrl while the property read here is Returnurl, so
            // code handling the post has to look for the ReturnUrl spelling.
            this.templateBuilder.Append("                    align=\"left\"><input name=\"ReturnUrl\" type=\"text\" id=\"ReturnUrl\" size=\"50\" value=\"" + this.tradeconfiginfo.Returnurl.ToString().Trim() + "\"  /></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("            <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 10px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    width=\"110\" height=\"22\" align=\"right\">通知地址：</td>\r\n");
            this.templateBuilder.Append("        <td style=\"padding-right: 3px; padding-left: 3px; padding-bottom: 3px; padding-top: 3px\"\r\n");
            this.templateBuilder.Append("                    align=\"left\"><input name=\"NotifyUrl\" type=\"text\" id=\"NotifyUrl\" size=\"50\" value=\"" + this.tradeconfiginfo.Notifyurl.ToString().Trim() + "\"  /></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("      <tr class=\"TdBgL\">\r\n");
            this.templateBuilder.Append("        <td height=\"35\" style=\"width: 110px\">&nbsp;</td>\r\n");
            this.templateBuilder.Append("        <td style=\"padding-left: 10px\">&nbsp;\r\n");
            // This is the page's only submit control, and pressing it sends all six inputs in one
            // post.
            this.templateBuilder.Append("          <button type=\"submit\" class=\"ManagerButton\" id=\"Button1\"><img src=\"images/submit.gif\"/> 提\r\n");
            this.templateBuilder.Append("          交 </button></td>\r\n");
            this.templateBuilder.Append("      </tr>\r\n");
            this.templateBuilder.Append("    </tbody>\r\n");
            this.templateBuilder.Append("  </table>\r\n");
            this.templateBuilder.Append("</form>\r\n");
            this.templateBuilder.Append("</body>\r\n");
            this.templateBuilder.Append("</html>\r\n");
            // Writes the buffer once. Any text already in templateBuilder before this method
            // appended to it is sent ahead of the doctype line.
            this.Response.Write(this.templateBuilder.ToString());
        }
    }
}
