/*
 * Renders an admin page listing the visitors who are currently online, as one HTML document
 * written straight to the response. OnInit first runs the base class initialisation and then
 * appends markup to the inherited templateBuilder. The markup is a heading with three online
 * totals, a five-column header, one row per entry in onlineuserlist, and a footer row holding
 * pagenumbers. All of that inherited state is read only after base.OnInit returns, so it must be
 * filled by then. The finished string goes out in a single Response.Write at the end.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Focus.Config;

namespace Focus.Admin.Pages
{
    /// <summary>
    /// Adds no fields of its own; it reads the totals, the row table and the pager that its
    /// Focus.Admin base class exposes.
    /// </summary>
    public class countonline : Focus.Admin.countonline
    {
        /// <summary>
        /// The whole page is assembled and written during initialisation, not in a separate render
        /// step.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Must stay first, because the totals, onlineuserlist and pagenumbers are read after
            // it. The builder is appended to and never cleared here, so anything it already holds
            // is written ahead of the doctype.
            base.OnInit(e);
            templateBuilder.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");
            templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            templateBuilder.Append("<head>\r\n");
           templateBuilder.Append("<title>在线访问量</title>\r\n");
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
            templateBuilder.Append("      <td class=Tdimg style=\"PADDING-LEFT: 10px\" colspan=5 height=28><img \r\n");
            // colspan=5 matches the five columns below, so the heading spans the table. With 12
            // online, 5 registered and 7 guests, the three numbers appear in that order.
            templateBuilder.Append("      height=18 src=\"images/bbs_find.gif\" width=18 align=absMiddle border=0> <strong>在线访问量，目前在线共：" + totalonline.ToString() + "人，其中注册用户：" + totalonlineuser.ToString()+ "人，游客：" + totalonlineguest.ToString()+ "人</strong></td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // The order of these five header cells must match the order of the cells appended per
            // row in the loop, or the columns are mislabelled.
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" height=22 align=\"center\">用户名</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" width=\"120\" align=\"center\">真实姓名</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\" width=\"200\">最近活动时间</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\" width=\"120\">访问IP</td>\r\n");
            templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" align=\"center\">来自</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            int i = 0;
            // Rows appear in the order the table holds them. An empty table still produces a valid
            // page with only the heading, header and pager rows.
            foreach (DataRow dr in onlineuserlist.Rows)
            {
                i++;
                templateBuilder.Append("    <tr class=TdBgL>\r\n");
                // Each value is trimmed and then HTML-encoded, so a name containing < or & shows
                // as text. If the row has no column named username, the DataRow indexer throws and
                // nothing is written.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  height=22 align=\"center\">" + HttpUtility.HtmlEncode(dr["username"].ToString().Trim()) + "</td>\r\n");
                  templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"center\">" + HttpUtility.HtmlEncode(dr["realname"].ToString().Trim()) + "</td>\r\n");
                // The time appears in whatever form the column value's ToString produces; no date
                // format is applied here.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"center\" >" + HttpUtility.HtmlEncode(dr["lastupdatetime"].ToString().Trim()) + "</td>\r\n");
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"center\">" + HttpUtility.HtmlEncode(dr["ip"].ToString().Trim()) + "</td>\r\n");
                // Only this last column is left-aligned; the other four are centred.
                templateBuilder.Append("      <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\"  align=\"left\">" + HttpUtility.HtmlEncode(dr["local"].ToString().Trim()) + "</td>\r\n");
                templateBuilder.Append("    </tr>\r\n");
            }
            templateBuilder.Append("    <tr class=TdBgL>\r\n");
            // pagenumbers is inserted as-is, so it can carry its own link markup. colspan=5 again
            // keeps the pager row as wide as the table.
            templateBuilder.Append("    <td style=\"PADDING-RIGHT: 3px; PADDING-LEFT: 3px; PADDING-BOTTOM: 3px; PADDING-TOP: 3px\" height=22 align=\"right\" colspan=\"5\">" + pagenumbers.ToString() + "</td>\r\n");
            templateBuilder.Append("    </tr>\r\n");
            templateBuilder.Append("  </tbody>\r\n");
            templateBuilder.Append("</table>\r\n");
            templateBuilder.Append("</body>\r\n");
            templateBuilder.Append("</html>\r\n");
            
            // Nothing from the builder reaches the client before this call, so an exception in any
            // earlier step leaves this page's markup unsent.
            Response.Write(templateBuilder.ToString());
        }
    }
}
