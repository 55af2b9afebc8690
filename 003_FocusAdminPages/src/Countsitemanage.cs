/*
 * Renders an admin page of visit counts grouped by access channel, written straight to the
 * response. The base class is initialised first, and OnInit then appends to the inherited
 * templateBuilder. It adds a heading with recordcount, a header row, one row per countdatalist
 * entry with name, count, percentage and a proportional bar, and a footer carrying pagenumbers.
 * The inherited values are read only after base.OnInit returns, so they must be set by then. A
 * single Response.Write sends the result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Focus.Config;

namespace Focus.Admin.Pages
{
    /// <summary>
    /// Changes only OnInit; the data it prints is exposed by its Focus.Admin base class.
    /// </summary>
    public class countsitemanage : Focus.Admin.countsitemanage
    {
        protected override void OnInit(EventArgs e)
        {
            // Must precede every read below, because the heading count, the rows and the pager all
            // come from inherited state.
            base.OnInit(e);
            templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");

            templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            templateBuilder.Append("<head>\r\n");
            templateBuilder.Append("<title>访问渠道访问量</title>\r\n");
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
            // recordcount fills the heading. colspan=4 covers the channel, count, percentage and
            // bar cells.
            templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>渠道访问量，累计：" + recordcount.ToString() + "个渠道</strong></td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">渠道</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">访问量</td>\r\n");
            // Spans two columns so that one label sits over both the percentage text and the bar.
            templateBuilder.Append("      <td colspan=\"2\" style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">比例</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            int i = 0;
            // Rows follow the table's order. An empty table leaves the header directly above the
            // pager row.
            foreach (DataRow dr in countdatalist.Rows)
            {
                i++;
               
                templateBuilder.Append("    <tr class=TdBgL>\r\n");
                // The channel name is trimmed and HTML-encoded, so characters such as < or &
                // render as text.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">" + HttpUtility.HtmlEncode(dr["countsite"].ToString().Trim()) + "</td>\r\n");
                // The count is printed as the trimmed ToString of the column value, with no number
                // formatting.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + dr["counts"].ToString().Trim() + "</td>\r\n");
                // The proportion is shown with a trailing percent sign: 12 becomes 12%.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + dr["proportion"].ToString().Trim() + "%</td>\r\n");
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 6px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"left\" >\r\n");
                // A 200-pixel-wide frame with a grey one-pixel border from cellspacing holds the
                // bar. The image inside is sized relative to it.
                templateBuilder.Append("      <table cellspacing=1 cellpadding=0 width=\"200\" align=left \r\n");
                templateBuilder.Append("                  bgcolor=#767676 border=0>\r\n");
                templateBuilder.Append("                    <tbody>\r\n");
                templateBuilder.Append("                    <tr>\r\n");
                templateBuilder.Append("                      <td bgcolor=#ffffff><img height=7 \r\n");
                templateBuilder.Append("                        src=\"images/vote_co.gif\" \r\n");
                     // The same proportion string is used as the image width. A row at 50
                     // therefore fills about half of the 200-pixel frame, matching its 50% label.
                     templateBuilder.Append("                    width=\"" + dr["proportion"].ToString().Trim() + "%\"></td></tr></tbody></table>\r\n");
                templateBuilder.Append("      </td>\r\n");
                templateBuilder.Append("    </tr>\r\n");

            }
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // pagenumbers is inserted unchanged, spanning all four columns and right-aligned.
            templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"4\">" + pagenumbers.ToString() + "</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("  </tbody>\r\n");
            templateBuilder.Append("</table>\r\n");
            templateBuilder.Append("</body>\r\n");
            templateBuilder.Append("</html>\r\n");

            // Writes everything in one call; no part of the page is sent earlier.
            Response.Write(templateBuilder.ToString());
        }
    }
}
