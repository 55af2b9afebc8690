/*
 * Renders one month's daily visit counts as a five-column HTML table and writes it to the response
 * during initialization. The heading shows the year (Cyear), the month (Cmonth) and that month's
 * total (SumCount). The rows come from countdatalist and the pager from pagenumbers; all of these
 * are inherited fields that base.OnInit must set. Each row shows the day, the weekday, the count,
 * the percentage share and a bar of proportional width.
 */
namespace Focus.Admin.Pages
{
    using System;

    /// <summary>
    /// Only produces markup. The month selection and totals live in the inherited page.
    /// </summary>
    public class countmonthmanage : Focus.Admin.countmonthmanage
    {
        protected override void OnInit(EventArgs e)
        {
            // Called first because Cyear, Cmonth, SumCount, countdatalist and pagenumbers are read
            // immediately after it.
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");
            this.templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            this.templateBuilder.Append("<head>\r\n");
            this.templateBuilder.Append("<title>日访问量</title>\r\n");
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
            // Year and month are printed with their plain ToString values before the 年 and 月
            // labels. The strong element stays open across this append and closes after the
            // monthly total in the next one.
            this.templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>日访问量，统计月份：" + this.Cyear.ToString() + "年" + this.Cmonth.ToString() + "月\r\n");
            this.templateBuilder.Append("          本月累计：" + this.SumCount.ToString() + "</strong></td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // Five cells per row (date, weekday, count, share text, share bar) match colspan=5 in
            // the title and pager rows.
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">日期</td>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">星期</td>\r\n");
            this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">访问量</td>\r\n");
            this.templateBuilder.Append("      <td colspan=\"2\" style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">比例</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            int num = 0;
            // Each DataRow needs the day, week, counts and proportion columns. If the table has no
            // rows, only the headers and the pager appear.
            foreach (System.Data.DataRow row in this.countdatalist.Rows)
            {
                num++;
                this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">" + row["day"].ToString().Trim() + "</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">" + row["week"].ToString().Trim() + "</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + row["counts"].ToString().Trim() + "</td>\r\n");
                // proportion is shown with "%" appended and used again for the bar. A day with
                // proportion 10 shows "10%".
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">" + row["proportion"].ToString().Trim() + "%</td>\r\n");
                this.templateBuilder.Append("      <td style=\"PADDING-RIGHT: 6px; PADDING-LEFT: 6px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"left\" >\r\n");
                this.templateBuilder.Append("      <table cellspacing=1 cellpadding=0 width=\"200\" align=left \r\n");
                this.templateBuilder.Append("                  bgcolor=#767676 border=0>\r\n");
                this.templateBuilder.Append("                    <tbody>\r\n");
                this.templateBuilder.Append("                    <tr>\r\n");
                this.templateBuilder.Append("                      <td bgcolor=#ffffff><img height=7 \r\n");
                this.templateBuilder.Append("                        src=\"images/vote_co.gif\" \r\n");
                // The bar width is proportion percent of a 200-pixel table. For example, 10 gives
                // about 20 pixels.
                this.templateBuilder.Append("                    width=\"" + row["proportion"].ToString().Trim() + "%\"></td></tr></tbody></table>\r\n");
                this.templateBuilder.Append("      </td>\r\n");
                this.templateBuilder.Append("    </tr>\r\n");
            }
            this.templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // The pager markup from the base class fills all five columns of the last row.
            this.templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"5\">" + this.pagenumbers.ToString() + "</td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("  </tbody>\r\n");
            this.templateBuilder.Append("</table>\r\n");
            this.templateBuilder.Append("</body>\r\n");
            this.templateBuilder.Append("</html>\r\n");
            // Outputs the whole page in one write once every day row has been added.
            base.Response.Write(this.templateBuilder.ToString());
        }
    }
}
