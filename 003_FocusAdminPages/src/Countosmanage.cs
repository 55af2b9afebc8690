/*
 * Renders an admin page of visit counts grouped by operating system, written straight to the
 * response. After base.OnInit runs, OnInit appends to the inherited templateBuilder a heading with
 * recordcount and a header row. It then adds one row per entry in countdatalist, showing the name,
 * the count, the percentage and a bar drawn at that percentage, followed by a footer holding
 * pagenumbers. All of this inherited state must be ready once the base initialisation returns. The
 * page is sent in one Response.Write.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Focus.Config;

namespace Focus.Admin.Pages
{
    /// <summary>
    /// Overrides only OnInit; every value it shows comes from its Focus.Admin base class.
    /// </summary>
    public class countosmanage : Focus.Admin.countosmanage
    {
        protected override void OnInit(EventArgs e)
        {
            // Runs before any inherited value is read, so recordcount, countdatalist and
            // pagenumbers are used only after the base has set them up.
            base.OnInit(e);
            templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");

            templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            templateBuilder.Append("<head>\r\n");
            templateBuilder.Append("<title>操作系统访问量</title>\r\n");
            templateBuilder.Append("<meta http-equiv=Content-Type content=\"text/html; charset=utf-8\">\r\n");
            templateBuilder.Append("<link \r\n");
            templateBuilder.Append("href=\"styles/style.css\" type=text/css rel=stylesheet>\r\n");
            templateBuilder.Append("<meta content=\"MSHTML 6.00.5730.13\" name=GENERATOR>\r\n");
            templateBuilder.Append("</head>\r\n");
            templateBuilder.Append("<body bottommargin=5 leftmargin=5 background=images/main_bg.gif topmargin=5 rightmargin=5>\r\n");
            templateBuilder.Append("<table class=TdBg cellspacing=1 cellpadding=0 width=\"100%\" \r\n");
            templateBuilder.Append("  border=0>\r\n");
            templateBuilder.Append("  <tbody>\r\n");
            templateBuilder.Append("    <tr valign=center>\r\n");
            templateBuilder.Append("      <td class=Tdimg style=\"PADDING-LEFT: 10px\" colspan=4 height=28><img \r\n");
            // The table is four cells wide: name, count, percentage and bar. Hence colspan=4 here
            // and in the footer.
            templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>操作系统访问量，累计：" + recordcount.ToString() + "个操作系统</strong></td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">操作系统</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">访问量</td>\r\n");
            // This header spans both the percentage cell and the bar cell that every data row
            // adds.
            templateBuilder.Append("      <td colspan=\"2\" style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">比例</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            int i = 0;
            // One row per DataRow, in table order. With no rows, only the heading, header and
            // footer are emitted.
            foreach (DataRow dr in countdatalist.Rows)
            {
                i++;

                templateBuilder.Append("    <tr class=TdBgL>\r\n");
                // The system name is trimmed and HTML-encoded so that any markup characters in it
                // show as text.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">" + HttpUtility.HtmlEncode(dr["countos"].ToString().Trim()) + "</td>\r\n");
                // The count is written as trimmed text exactly as ToString gives it.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + dr["counts"].ToString().Trim() + "</td>\r\n");
                // A percent sign is appended to the trimmed value, so a proportion of 37.5 shows
                // as 37.5%.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + dr["proportion"].ToString().Trim() + "%</td>\r\n");
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 6px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"left\" >\r\n");
                // The bar sits in a fixed 200-pixel table. The image width below is a percentage
                // of that cell, so 37.5 draws a bar roughly 75 pixels long.
                templateBuilder.Append("      <table cellspacing=1 cellpadding=0 width=\"200\" align=left \r\n");
                templateBuilder.Append("                  bgcolor=#767676 border=0>\r\n");
                templateBuilder.Append("                    <tbody>\r\n");
                templateBuilder.Append("                    <tr>\r\n");
                templateBuilder.Append("                      <td bgcolor=#ffffff><img height=7 \r\n");
                templateBuilder.Append("                        src=\"images/vote_co.gif\" \r\n");
                     // Reuses the same proportion value as the label, so the bar length and the
                     // printed percentage always come from one number.
                     templateBuilder.Append("                    width=\"" + dr["proportion"].ToString().Trim() + "%\"></td></tr></tbody></table>\r\n");
                templateBuilder.Append("      </td>\r\n");
                templateBuilder.Append("    </tr>\r\n");

            }
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // The pager markup is inserted as-is, right-aligned across all four columns.
            templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"4\">" + pagenumbers.ToString() + "</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("  </tbody>\r\n");
            templateBuilder.Append("</table>\r\n");
            templateBuilder.Append("</body>\r\n");
            templateBuilder.Append("</html>\r\n");

            // The whole page is sent at once; an exception above leaves this builder's output
            // unsent.
            Response.Write(templateBuilder.ToString());
        }
    }
}
