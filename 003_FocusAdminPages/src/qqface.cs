/*
 * Builds and sends, during page initialization, a complete HTML dialog page showing a ten-by-ten
 * grid of face images numbered 1 through 100. OnInit first lets the base page initialize, then
 * appends each line of markup to the inherited templateBuilder, and finally writes the accumulated
 * text to the response in one call. The inherited webpath is inserted both as the prefix of every
 * image URL and inside the page script. In the browser, clicking an image strips that same prefix
 * from its src, passes the rest to relativePath2setPath, hands the result back through
 * window.returnValue and closes the window.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;

namespace Focus.Admin.Pages
{
    /// <summary>
    /// The only behavior here is the OnInit override; templateBuilder and webpath are inherited
    /// from Focus.Admin.qqface, so how they are created and what webpath holds are determined by
    /// the base class.
    /// </summary>
    public class qqface : Focus.Admin.qqface
    {
        /// <summary>
        /// The whole page is produced in OnInit, which ASP.NET calls before rendering, so the text
        /// written here reaches the response ahead of anything the page renders later in its
        /// lifecycle.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Called before any append so that the base class finishes its initialization before
            // this method reads the inherited templateBuilder and webpath; moving it below the
            // appends would make them run ahead of that setup.
            base.OnInit(e);

            templateBuilder.Append("<html>\r\n");
            templateBuilder.Append("<head>\r\n");
            // Declares UTF-8 so that the non-ASCII title text decodes correctly, which holds only
            // if the response is actually sent in that encoding.
            templateBuilder.Append("<meta http-equiv=Content-Type content=\"text/html; charset=utf-8\">\r\n");
            // This path and the stylesheet path are relative to the URL of this page, not to
            // webpath, so the dialog folder must be reachable beside the page.
            // relativePath2setPath and adjustDialog are not defined in the inline script below,
            // and dialog.js is the only other script this page loads.
            templateBuilder.Append("<script language=\"javascript\" src=\"dialog/dialog.js\"></script>\r\n");
            templateBuilder.Append("<link href='dialog/dialog.css' type='text/css' rel='stylesheet'>\r\n");
            templateBuilder.Append("<title>客服QQ头像</title>\r\n");
            templateBuilder.Append("<script language=javascript>\r\n");
            // Click handler for the whole document; it reacts only when the clicked element is an
            // image, and otherwise it returns without doing anything, so the dialog stays open.
            templateBuilder.Append("function emotclick(){\r\n");
            // The tag name is upper-cased before comparing so that the check does not depend on
            // how the browser reports its case. Clicks on table padding or cell spacing fail this
            // test and are ignored.
            templateBuilder.Append("	if (\"IMG\"==event.srcElement.tagName.toUpperCase()) {\r\n");
            // getAttribute with the flag 2 asks for the src exactly as written in the markup
            // rather than a resolved absolute URL, so it still begins with webpath. substr then
            // drops as many characters as webpath has. For example, if webpath rendered as
            // "/site/" (six characters), the src "/site/images/face/12_m.gif" becomes
            // "images/face/12_m.gif" before it is passed on. This works only while the image src
            // values below start with the same webpath text.
            templateBuilder.Append("		var url = relativePath2setPath(event.srcElement.getAttribute(\"src\", 2).substr(\"" + webpath.ToString() + "\".length));\r\n");
            // window.returnValue is the value a showModalDialog caller receives. It is set before
            // the window closes, because once the window is closed no result can be handed back.
            templateBuilder.Append("		window.returnValue = url;\r\n");
            templateBuilder.Append("		window.close();\r\n");
            templateBuilder.Append("	}\r\n");
            templateBuilder.Append("}\r\n");
            // One handler on the document covers all 100 images through event bubbling, so the
            // image cells need no onclick of their own. event.srcElement in the handler relies on
            // the global event object rather than a handler parameter.
            templateBuilder.Append("document.onclick=emotclick;\r\n");
            // Runs from the body onLoad attribute, so adjustDialog is called only after the
            // document, including the full image grid, has loaded.
            templateBuilder.Append("function InitDocument(){\r\n");
            templateBuilder.Append("	adjustDialog();\r\n");
            templateBuilder.Append("}\r\n");
            templateBuilder.Append("</script>\r\n");
            templateBuilder.Append("</head>\r\n");
            templateBuilder.Append("<body onLoad=\"InitDocument()\">\r\n");
            // The outer single-cell table with 5-pixel spacing frames the grid, and tabDialogSize
            // is the only element id in the page.
            templateBuilder.Append("<table border=0 cellpadding=0 cellspacing=5 id=tabDialogSize><tr><td>\r\n");
            // Centered grid on a white background with 5-pixel cell spacing. Each of its ten rows
            // holds ten image cells.
            templateBuilder.Append("<table cellspacing=5 border=0 align=center bgcolor=#FFFFFF>\r\n");
            templateBuilder.Append("  <tbody>\r\n");
            // Row 1 holds images 1 to 10. Image n sits in row ((n - 1) / 10) + 1 and column ((n -
            // 1) % 10) + 1; for example, image 57 gives row 6 and column 7.
            templateBuilder.Append("  <tr>\r\n");
            // Every cell follows the same pattern: webpath, then images/face/, the number and
            // _m.gif. cursor:hand shows a pointer over each face. Renaming these files or changing
            // the prefix also changes the text that the click handler returns.
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/1_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/2_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/3_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/4_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/5_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/6_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/7_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/8_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/9_m.gif\" style=\"cursor:hand\"></td>\r\n");
            // The tenth cell of each row also closes that row, so a new row starts after every ten
            // images.
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/10_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 2 holds images 11 to 20.
            templateBuilder.Append("  <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/11_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/12_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/13_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/14_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/15_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/16_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/17_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/18_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/19_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/20_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 3 holds images 21 to 30.
            templateBuilder.Append("  <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/21_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/22_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/23_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/24_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/25_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/26_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/27_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/28_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/29_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/30_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 4 holds images 31 to 40.
            templateBuilder.Append("  <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/31_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/32_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/33_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/34_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/35_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/36_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/37_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/38_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/39_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/40_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 5 holds images 41 to 50.
            templateBuilder.Append("  <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/41_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/42_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/43_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/44_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/45_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/46_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/47_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/48_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/49_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/50_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 6 holds images 51 to 60.
            templateBuilder.Append("  <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/51_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/52_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/53_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/54_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/55_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/56_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/57_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/58_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/59_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/60_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 7 holds images 61 to 70.
            templateBuilder.Append("  <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/61_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/62_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/63_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/64_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/65_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/66_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/67_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/68_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/69_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/70_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 8 holds images 71 to 80; the different leading whitespace on this and the
            // following row markers has no effect on layout.
            templateBuilder.Append("<tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/71_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/72_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/73_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/74_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/75_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/76_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/77_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/78_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/79_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/80_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 9 holds images 81 to 90.
            templateBuilder.Append(" <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/81_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/82_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/83_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/84_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/85_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/86_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/87_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/88_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/89_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/90_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Row 10 holds images 91 to 100, the last face offered; adding faces means appending
            // another row of ten cells in the same pattern before the closing tags.
            templateBuilder.Append(" <tr>\r\n");
            templateBuilder.Append("    <td><img src=\"" + webpath.ToString() + "images/face/91_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/92_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/93_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/94_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/95_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/96_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/97_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/98_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/99_m.gif\" style=\"cursor:hand\"></td>\r\n");
            templateBuilder.Append("	<td><img src=\"" + webpath.ToString() + "images/face/100_m.gif\" style=\"cursor:hand\"></td></tr>\r\n");
            // Closes the image grid; the two appends after it close the outer frame table and then
            // the document, in reverse order of opening.
            templateBuilder.Append("</tbody></table>\r\n");
            templateBuilder.Append("</td></tr></table>\r\n");
            templateBuilder.Append("</body></html>\r\n");

            // The full page is written in a single call, only after every append has finished, so
            // the response carries the complete document as one block of text.
            this.Response.Write(templateBuilder.ToString());
        }
    }
}
