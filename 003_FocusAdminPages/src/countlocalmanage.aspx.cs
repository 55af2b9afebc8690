/*
 * Renders a paged table of visit counts per region and writes it to the response during page
 * initialization. The heading total, the rows and the pager markup come from the base-class fields
 * recordcount, countdatalist and pagenumbers, which base.OnInit has to prepare first. Each row has
 * four cells: the region, its count, its percentage share and a bar sized by that share.
 */
namespace Focus.Admin.Pages
{
    using System;

    /// <summary>
    /// Holds no fields of its own. All data comes from the inherited page.
    /// </summary>
    public class countlocalmanage : Focus.Admin.countlocalmanage
    {
        protected override void OnInit(EventArgs e)
        {
            // Must run before the appends below, since they read recordcount, countdatalist and
            // pagenumbers.
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");
            this.templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            this.templateBuilder.Append("<head>\r\n");
            this.templateBuilder.Append("<title>地区访问量</title>\r\n");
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
            this.templateBuilder.Append("      <td class=Tdimg style=\"PADDING-LEFT: 10px\" colspan=4 height=28><img \r\n");
            // The title cell spans 4 columns to match the four cells per data row. recordcount is
            // the total number of regions, not the number of rows on this page.
            this.templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>地区访问量，累计：" + this.recordcount.ToString() + "个地区</strong></td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">地区</td>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">访问量</td>\r\n");
            // The share header has colspan 2 because each row splits the share into a text cell
            // and a bar cell.
            this.templateBuilder.Append("      <td colspan=\"2\" style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">比例</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            int num = 0;
            // Each DataRow must have the countlocal, counts and proportion columns. If there are
            // no rows, only the header and pager rows are emitted.
            foreach (System.Data.DataRow row in this.countdatalist.Rows)
            {
                num++;
                this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"150\" height=22 align=\"center\">" + row["countlocal"].ToString().Trim() + "</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + row["counts"].ToString().Trim() + "</td>\r\n");
                // A "%" is appended to proportion, so a value of 12.5 renders as "12.5%".
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + row["proportion"].ToString().Trim() + "%</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 6px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"left\" >\r\n");
                this.templateBuilder.Append("      <table cellspacing=1 cellpadding=0 width=\"200\" align=left \r\n");
                this.templateBuilder.Append("                  bgcolor=#767676 border=0>\r\n");
                this.templateBuilder.Append("                    <tbody>\r\n");
                this.templateBuilder.Append("                    <tr>\r\n");
                this.templateBuilder.Append("                      <td bgcolor=#ffffff><img height=7 \r\n");
                this.templateBuilder.Append("                        src=\"images/vote_co.gif\" \r\n");
                // The bar's image width reuses proportion as a percentage of a 200-pixel table.
                // For example, 50 fills about half, roughly 100 pixels.
                this.templateBuilder.Append("                    width=\"" + row["proportion"].ToString().Trim() + "%\"></td></tr></tbody></table>\r\n");
                this.templateBuilder.Append("      </td>\r\n");
                this.templateBuilder.Append("    </tr>\r\n");
            }
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // The pager markup spans all four columns and is inserted unescaped.
            this.templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"4\">" + this.pagenumbers.ToString() + "</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("  </tbody>\r\n");
            this.templateBuilder.Append("</table>\r\n");
            this.templateBuilder.Append("</body>\r\n");
            this.templateBuilder.Append("</html>\r\n");
            // Writes the finished buffer in one call at the end of initialization.
            base.Response.Write(this.templateBuilder.ToString());
        }
    }
}
