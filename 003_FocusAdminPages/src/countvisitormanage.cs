/*
 * Renders an admin page listing individual visit records as one HTML document written straight to
 * the response. OnInit runs the base initialisation, then appends to the inherited templateBuilder
 * a heading with recordcount and a seven-column header. Next it adds one row per countdatalist
 * entry, with IP, location, time, browser, system, channel and referrer, and closes with a footer
 * holding pagenumbers. Each of these inherited values is read after base.OnInit returns, so the
 * base must have set it. The page is sent by a single Response.Write.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Focus.Config;

namespace Focus.Admin.Pages
{
    /// <summary>
    /// Overrides OnInit alone; the record table, count and pager are inherited from the Focus.Admin
    /// base class.
    /// </summary>
    public class countvisitormanage : Focus.Admin.countvisitormanage
    {
        protected override void OnInit(EventArgs e)
        {
            // Must run before the reads below, because every value on the page comes from
            // inherited state.
            base.OnInit(e);
            templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");

            templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            templateBuilder.Append("<head>\r\n");
            templateBuilder.Append("<title>访问记录</title>\r\n");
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
            templateBuilder.Append("      <td class=Tdimg style=\"PADDING-LEFT: 10px\" colspan=7 height=28><img \r\n");
            // colspan=7 matches the seven header cells, so the heading spans the table. The
            // heading shows recordcount, the total number of records.
            templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>访问记录 累计：" + recordcount.ToString() + "</strong></td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // These seven labels must stay in the same order as the seven cells appended for each
            // row.
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">访问者IP</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">所在地</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\" width=\"120\">访问日期</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\" width=\"120\">访问浏览器</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\" width=\"120\">操作系统</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\" width=\"120\">访问渠道</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">访问来源</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            int i = 0;
            // Rows are written in table order. An empty table still produces the heading, header
            // and pager rows.
            foreach (DataRow dr in countdatalist.Rows)
            {
                i++;
                 templateBuilder.Append("    <tr class=TdBgL>\r\n");
                // Every column in this row is trimmed and HTML-encoded, so text such as a referrer
                // URL containing & or < displays literally.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  height=22 align=\"center\">" + HttpUtility.HtmlEncode(dr["ip"].ToString().Trim()) + "</td>\r\n");
                // The location cell is left-aligned, like the referrer cell; the rest are centred.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"left\">" + HttpUtility.HtmlEncode(dr["country"].ToString().Trim()) + "</td>\r\n");
                // logtime is shown exactly as its ToString returns it; no date format is applied.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"center\">" + HttpUtility.HtmlEncode(dr["logtime"].ToString().Trim()) + "</td>\r\n");
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"center\">" + HttpUtility.HtmlEncode(dr["browser"].ToString().Trim()) + "</td>\r\n");
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"center\" >" + HttpUtility.HtmlEncode(dr["os"].ToString().Trim()) + "</td>\r\n");
                   // The opening tag and its value are appended separately. The line break between
                   // them sits inside the cell, where HTML treats it as whitespace.
                   templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\" >\r\n");
                   // The empty-string prefix adds nothing; the cell holds only the encoded,
                   // trimmed site value.
                   templateBuilder.Append("" + HttpUtility.HtmlEncode(dr["site"].ToString().Trim()) + "</td>\r\n");
                   templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"left\" >\r\n");
                   // The referrer is left-aligned and given no fixed width, so this last column
                   // takes whatever width the fixed 120-pixel columns leave.
                   templateBuilder.Append("" + HttpUtility.HtmlEncode(dr["referer"].ToString().Trim()) + "</td>\r\n");
                     templateBuilder.Append("    </tr>\r\n");
                 
            }
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // pagenumbers is inserted unchanged and spans all seven columns.
            templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"7\">" + pagenumbers.ToString() + "</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("  </tbody>\r\n");
            templateBuilder.Append("</table>\r\n");
            templateBuilder.Append("</body>\r\n");
            templateBuilder.Append("</html>\r\n");

            // The page reaches the client only here, in one write of the finished builder.
            Response.Write(templateBuilder.ToString());
        }
    }
}
