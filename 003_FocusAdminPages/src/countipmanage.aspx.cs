/*
 * Renders a paged list of per-IP visit counts as a five-column HTML table and writes it to the
 * response during initialization. The count of IPs in the heading, the data rows and the pager
 * markup all come from base-class fields (recordcount, countdatalist, pagenumbers). These fields
 * must be filled by base.OnInit before any markup is built. Each data row shows the IP, its
 * region, its count, its share as a percentage and a bar scaled to that share.
 */
namespace Focus.Admin.Pages
{
    using System;

    /// <summary>
    /// Declares no state of its own. It only turns the inherited counters and table into markup.
    /// </summary>
    public class countipmanage : Focus.Admin.countipmanage
    {
        protected override void OnInit(EventArgs e)
        {
            // Runs first because recordcount, countdatalist and pagenumbers are read right after
            // it.
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");
            this.templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            this.templateBuilder.Append("<head>\r\n");
            this.templateBuilder.Append("<title>IP访问量</title>\r\n");
            this.templateBuilder.Append("<meta http-equiv=Content-Type content=\"text/html; charset=utf-8\">\r\n");
            this.templateBuilder.Append("<link \r\n");
            this.templateBuilder.Append("href=\"styles/style.css\" type=text/css rel=stylesheet>\r\n");
            this.templateBuilder.Append("<meta content=\"MSHTML 6.00.5730.13\" name=GENERATOR>\r\n");
            this.templateBuilder.Append("</head>\r\n");
            this.templateBuilder.Append("<body bottommargin=5 leftmargin=5 background=images/main_bg.gif topmargin=5 rightmargin=5>\r\n");
            this.templateBuilder.Append("<table class=TdBg cellspacing=1 cellpadding=0 width=\"100%\" \r\n");
            this.templateBuilder.Append("  border=0>\r\n");
            this.templateBuilder.Append("  <tbody>\r\n");
            this.templateBuilder.Append("    <tr valign=center>\r\n");
            this.templateBuilder.Append("      <td class=Tdimg style=\"PADDING-LEFT: 10px\" colspan=5 height=28><img \r\n");
            // recordcount is the total number of distinct IPs shown in the heading, not the number
            // of rows on this page.
            this.templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>IP访问量，累计：" + this.recordcount.ToString() + "个IP</strong></td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">访问IP</td>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">地区</td>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">访问量</td>\r\n");
            // The share header spans two columns so that it covers both the percentage text cell
            // and the bar cell of each data row. This gives five cells per row, matching colspan=5
            // in the title.
            this.templateBuilder.Append("      <td colspan=\"2\" style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">比例</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            int num = 0;
            // One table row per DataRow, with columns countip, local, counts and proportion
            // required. An empty table yields just the headers and the pager row.
            foreach (System.Data.DataRow row in this.countdatalist.Rows)
            {
                num++;
                this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
                this.templateBuilder.Append("       <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">" + row["countip"].ToString().Trim() + "</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">" + row["local"].ToString().Trim() + "</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + row["counts"].ToString().Trim() + "</td>\r\n");
                // proportion is printed as is with a "%" suffix appended, so it is expected to be
                // a bare number such as 25 rather than a fraction.
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + row["proportion"].ToString().Trim() + "%</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 6px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"left\" >\r\n");
                this.templateBuilder.Append("      <table cellspacing=1 cellpadding=0 width=\"200\" align=left \r\n");
                this.templateBuilder.Append("                  bgcolor=#767676 border=0>\r\n");
                this.templateBuilder.Append("                    <tbody>\r\n");
                this.templateBuilder.Append("                    <tr>\r\n");
                this.templateBuilder.Append("                      <td bgcolor=#ffffff><img height=7 \r\n");
                this.templateBuilder.Append("                        src=\"images/vote_co.gif\" \r\n");
                // The same proportion sets the bar image width as a percentage of its
                // 200-pixel-wide container. For example, 25 gives width="25%", about 50 pixels.
                this.templateBuilder.Append("                    width=\"" + row["proportion"].ToString().Trim() + "%\"></td></tr></tbody></table>\r\n");
                this.templateBuilder.Append("      </td>\r\n");
                this.templateBuilder.Append("    </tr>\r\n");
            }
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // pagenumbers is inserted as raw markup across all five columns, right-aligned, below
            // the data rows.
            this.templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"5\">" + this.pagenumbers.ToString() + "</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("  </tbody>\r\n");
            this.templateBuilder.Append("</table>\r\n");
            this.templateBuilder.Append("</body>\r\n");
            this.templateBuilder.Append("</html>\r\n");
            // The complete page is written once, after every row has been appended.
            base.Response.Write(this.templateBuilder.ToString());
        }
    }
}
