/*
 * Renders an admin report page of visit counts per month for one year, built entirely in code
 * during page initialization. OnInit appends a complete HTML document piece by piece into the
 * inherited templateBuilder. It fills in the year, the yearly total, one table row per row of the
 * countdatalist table and the pagenumbers markup, all taken from the base page. Once the last
 * closing tag is appended, the accumulated text goes to the response in a single call, so nothing
 * reaches the client until the whole page is built.
 */
namespace Focus.Admin.Pages
{
    using Focus.Admin;
    using System;
    using System.Data;
    using System.Web;
    
    
    public class countyearmanage : Focus.Admin.countyearmanage
    {
        
        /// <summary>
        /// Every value placed into the page comes from the base class and is read only after
        /// base.OnInit has run, so anything the base prepares during its own initialization is
        /// already in place.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1" +
                    "999/REC-html401-19991224/loose.dtd\">\r\n");
            this.templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            this.templateBuilder.Append("<head>\r\n");
            this.templateBuilder.Append("<title>月访问量</title>\r\n");
            this.templateBuilder.Append("<meta http-equiv=Content-Type content=\"text/html; charset=utf-8\">\r\n");
            this.templateBuilder.Append("<link \r\n");
            this.templateBuilder.Append("href=\"styles/style.css\" type=text/css rel=stylesheet>\r\n");
            this.templateBuilder.Append("<meta content=\"MSHTML 6.00.5730.13\" name=GENERATOR>\r\n");
            this.templateBuilder.Append("</head>\r\n");
            this.templateBuilder.Append("<body bottommargin=5 leftmargin=5 background=images/main_bg.gif topmargin=5 rightmarg" +
                    "in=5>\r\n");
            this.templateBuilder.Append("<table class=TdBg cellspacing=1 cellpadding=0 width=\"100%\" \r\n");
            this.templateBuilder.Append("  border=0>\r\n");
            this.templateBuilder.Append("  <tbody>\r\n");
            this.templateBuilder.Append("    <tr valign=center>\r\n");
            this.templateBuilder.Append("      <td class=Tdimg style=\"PADDING-LEFT: 10px\" colspan=4 height=28><img \r\n");
            this.templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>月访问" +
                    "量，统计年份：");
            // Cyear and SumCount are inserted through plain ToString, so they appear in their
            // default string form with no grouping or padding.
            this.templateBuilder.Append(this.Cyear.ToString());
            this.templateBuilder.Append("年\r\n");
            this.templateBuilder.Append("          本年累计：");
            this.templateBuilder.Append(this.SumCount.ToString());
            this.templateBuilder.Append("</strong></td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP" +
                    ": 3px\" width=\"120\" height=22 align=\"center\">月份</td>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP" +
                    ": 3px\" width=\"120\" align=\"center\">访问量</td>\r\n");
            this.templateBuilder.Append("      <td colspan=\"2\" style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px;" +
                    " PADDING-TOP: 3px\" align=\"center\">比例</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            int i = 0;
            // Each DataRow must have month, counts and proportion columns; a missing column makes
            // the indexer throw mid-build, before anything has been written to the response. With
            // zero rows the table shows only the header row and the pager row.
            foreach (System.Data.DataRow dr in this.countdatalist.Rows)
            {
                i = (i + 1);
                this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP" +
                        ": 3px\" width=\"120\" height=22 align=\"center\">");
                this.templateBuilder.Append(dr["month"].ToString().Trim());
                this.templateBuilder.Append("</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP" +
                        ": 3px\" width=\"120\" align=\"center\">");
                this.templateBuilder.Append(dr["counts"].ToString().Trim());
                this.templateBuilder.Append("</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP" +
                        ": 3px\" width=\"120\" align=\"center\">");
                // The proportion value is treated as a bare percentage number, so a stored 25 is
                // shown as 25% in this cell.
                this.templateBuilder.Append(dr["proportion"].ToString().Trim());
                this.templateBuilder.Append("%</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 6px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP" +
                        ": 3px\" align=\"left\" >\r\n");
                this.templateBuilder.Append("      <table cellspacing=1 cellpadding=0 width=\"200\" align=left \r\n");
                this.templateBuilder.Append("                  bgcolor=#767676 border=0>\r\n");
                this.templateBuilder.Append("                    <tbody>\r\n");
                this.templateBuilder.Append("                    <tr>\r\n");
                this.templateBuilder.Append("                      <td bgcolor=#ffffff><img height=7 \r\n");
                this.templateBuilder.Append("                        src=\"images/vote_co.gif\" \r\n");
                this.templateBuilder.Append("                    width=\"");
                // The same proportion value also sets the bar image width as a percentage. A value
                // of 25 draws the image about a quarter as wide as its cell inside the 200-pixel
                // bar table, and 100 fills it.
                this.templateBuilder.Append(dr["proportion"].ToString().Trim());
                this.templateBuilder.Append("%\"></td></tr></tbody></table>\r\n");
                this.templateBuilder.Append("      </td>\r\n");
                this.templateBuilder.Append("    </tr>\r\n");
            }
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            this.templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP" +
                    ": 3px\" height=22 align=\"right\" colspan=\"4\">");
            // The pagenumbers markup is appended unchanged into one full-width row that spans all
            // four columns, below the monthly rows.
            this.templateBuilder.Append(this.pagenumbers.ToString());
            this.templateBuilder.Append("</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("  </tbody>\r\n");
            this.templateBuilder.Append("</table>\r\n");
            this.templateBuilder.Append("</body>\r\n");
            this.templateBuilder.Append("</html>\r\n");
            // Sends the whole accumulated page in one write; any text already in templateBuilder
            // before OnInit appended to it would be sent along with it.
            this.Response.Write(this.templateBuilder.ToString());
        }
    }
}
