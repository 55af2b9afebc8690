/*
 * Renders the hour-by-hour visit statistics for a single day. After the base initialisation, it
 * writes a heading built from Cyear, Cmonth, Cday and the day total SumCount. It then writes one
 * table row for each row of the countdatalist DataTable, adds a pagenumbers footer, and sends the
 * page in a single Response.Write. Each row shows the hour, the visit count, the percentage, and a
 * bar image whose width is that percentage. The table must contain the columns hour, counts and
 * proportion, because DataRow's string indexer throws ArgumentException for a missing column.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Focus.Common;

namespace Focus.Admin.Pages
{
    public class countdaymanage : Focus.Admin.countdaymanage
    {
        protected override void OnInit(EventArgs e)
        {
            // Runs before any field is read, so Cyear, Cmonth, Cday, SumCount, countdatalist and
            // pagenumbers are all taken after the base class has initialised.
            base.OnInit(e);

            templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");
            templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            templateBuilder.Append("<head>\r\n");
            templateBuilder.Append("<title>分时访问</title>\r\n");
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
            // The date in the heading is assembled from the three separate fields Cyear, Cmonth
            // and Cday, so it shows whatever those fields hold, without any date formatting or
            // padding.
            templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>分时访问：" + Cyear + "年" + Cmonth + "月" + Cday + "日\r\n"); 
            // SumCount is printed as the day's total. The strong element opened in the previous
            // fragment is closed here, so the two Appends belong together.
            templateBuilder.Append("          本日累计：" + SumCount + "</strong></td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">分时</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">访问量</td>\r\n");
            templateBuilder.Append("      <td colspan=\"2\" style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">比例</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            int countdatalistCount = 0;
            // An empty countdatalist leaves just the heading, the column titles and the
            // pagenumbers row.
            foreach (DataRow countdatalistInfo in countdatalist.Rows)
            {
                countdatalistCount++;
                templateBuilder.Append("    <tr class=TdBgL>\r\n");
                // The hour value is trimmed and shown as text. A DBNull value turns into an empty
                // string through ToString.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">" + countdatalistInfo["hour"].ToString().Trim() + "</td>\r\n");
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + countdatalistInfo["counts"].ToString().Trim() + "</td>\r\n");
                // proportion is printed as stored, with a percent sign appended and no rounding.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + countdatalistInfo["proportion"].ToString().Trim() + "%</td>\r\n");
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 6px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"left\" >\r\n");
                templateBuilder.Append("      <table cellspacing=1 cellpadding=0 width=\"200\" align=left \r\n");
                templateBuilder.Append("                  bgcolor=#767676 border=0>\r\n");
                templateBuilder.Append("                    <tbody>\r\n");
                templateBuilder.Append("                    <tr>\r\n");
                templateBuilder.Append("                      <td bgcolor=#ffffff><img height=7 \r\n");
                templateBuilder.Append("                        src=\"images/vote_co.gif\" \r\n");
                // The bar width reuses proportion as a percentage of the 200-pixel inner table.
                // For example, 10 gives width="10%", roughly 20 pixels.
                templateBuilder.Append("                    width=\"" + countdatalistInfo["proportion"].ToString().Trim() + "%\"></td></tr></tbody></table>\r\n");
                templateBuilder.Append("      </td>\r\n");
                templateBuilder.Append("    </tr>\r\n");
            }
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // pagenumbers is inserted as raw markup in a right-aligned footer cell.
            templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"5\">" + pagenumbers + "</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("  </tbody>\r\n");
            templateBuilder.Append("</table>\r\n");
            templateBuilder.Append("</body>\r\n");
            templateBuilder.Append("</html>\r\n");

            // The full page is written once, after the loop has appended every hourly row.
            Response.Write(templateBuilder.ToString());
        }
    }
}
