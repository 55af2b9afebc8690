/*
 * At page initialisation, assembles a JavaScript program in the inherited templateBuilder and
 * writes it into the response. When config.Qqonline is 1, the script draws a floating contact box
 * with one row per row of qqlist. Each row shows either a stored code snippet or an icon and link
 * whose look depends on a status array that an external script fills. The script then keeps the
 * box eased toward a fixed offset from the bottom of the viewport, and defines QQtalk, which the
 * row links call on click. Otherwise only the builder's existing text is written.
 */
using System;
using System.Data;
using System.Web;

namespace Focus.Tools.Pages
{
    public class qqkefu : QQKefu
    {
        protected override void OnInit(EventArgs e)
        {
            // Runs the base initialisation first, because every value read below (config, qq,
            // qqlist, qqkefuconfiginfo, webpath, templateBuilder) is inherited.
            base.OnInit(e);

            //加载QQ样式
            if (config.Qqonline == 1)
            {
                // Declares an empty online array before the status script loads, so the row checks
                // below still run if nothing fills it. For example, online[0] is then undefined,
                // undefined==0 is false, and the row takes the else branch with the _m icon.
                // Splitting 'scr'+'ipt' keeps a literal closing script tag out of the enclosing
                // script.
                templateBuilder.Append("document.write('<scr'+'ipt language=\\\"javascript\\\">online=new Array();<\\/scr'+'ipt>');\r\n");
                // qq is appended verbatim to the status script's query string; that script's reply
                // supplies the online entries tested per row.
                templateBuilder.Append("document.write('<scr'+'ipt language=\\\"javascript\\\" src=\\\"http://wpa.qq.com/getonline?" + qq.ToString() + "\\\"><\\/scr'+'ipt>');\r\n");
                templateBuilder.Append("if(!document.layers)\r\n");
                templateBuilder.Append("document.write('<div id=\\\"divStayTopLeft\\\" style=\\\"position:absolute\\\">');\r\n");
                templateBuilder.Append("document.write('<table cellspacing=\\\"0\\\" cellpadding=\\\"0\\\" width=\\\"110\\\" border=\\\"0\\\">');\r\n");
                templateBuilder.Append("document.write('  <tbody>');\r\n");
                templateBuilder.Append("document.write('    <tr>');\r\n");
                // Image paths are webpath + images/kefu/ + trimmed Style + file name; with Style 2
                // this gives webpath + images/kefu/2/top.gif.
                templateBuilder.Append("document.write('      <td width=\\\"110\\\" onclick=\\\"if(document.all.divStayTopLeft.style.display==\\'none\\'){document.all.divStayTopLeft.style.display=\\'\\'} else {document.all.divstaytopleft.style.display=\\'none\\'}\"><img alt=\\\"在线客服QQ\\\" src=\\\"" + webpath + "images/kefu/" + qqkefuconfiginfo.Style.ToString().Trim() + "/top.gif\\\" width=\\\"110\\\" border=\\\"0\\\"></td>');\r\n");
                templateBuilder.Append("document.write('    </tr>');\r\n");
                templateBuilder.Append("document.write('    <tr>');\t\r\n");
                templateBuilder.Append("document.write('<td class=\\\"nav\\\" width=\\\"110\\\" align=\\\"center\\\" background=\\\"" + webpath + "images/kefu/" + qqkefuconfiginfo.Style.ToString().Trim() + "/middle.gif\\\">');\t\r\n");
                templateBuilder.Append("document.write('<table border=\\\"0\\\" width=\\\"100\\\" cellspacing=\\\"0\\\" cellpadding=\\\"0\\\">');\r\n");
                templateBuilder.Append("document.write('  <tr>');\r\n");
                templateBuilder.Append("document.write('    <td width=\"100\" height=\"3\" border=\"0\" colspan=\"2\"></td>');\r\n");
                templateBuilder.Append("document.write('  </tr>');\r\n");

                //加载人员
                int i = 0;

                // i counts rows from 1, so i - 1 is the zero-based index into online. The k-th row
                // reads online[k], so the status order has to follow the row order.
                foreach (DataRow dr in qqlist.Rows)
                {
                    i++;
                    templateBuilder.Append("document.write('  <tr>');\r\n");

                    // With Code equal to 1, the row's code column is only JavaScript-string
                    // encoded. document.write therefore inserts it as markup, after an empty 15px
                    // cell.
                    if (qqkefuconfiginfo.Code == 1)
                    {
                        templateBuilder.Append("    document.write('    <td width=\"15\" height=\"29\" valign=\"middle\" align=\"right\">');\r\n");
                        templateBuilder.Append("    document.write('    </td>');\r\n");
                        templateBuilder.Append("    document.write('    <td width=\"85\" height=\"29\" valign=\"middle\" align=\"left\">');\r\n");
                        templateBuilder.Append("    document.write('" + HttpUtility.JavaScriptStringEncode(dr["code"].ToString().Trim()) + "');\r\n");
                        templateBuilder.Append("    document.write('    </td>');\r\n");
                    }
                    else
                    {
                        // Each value is encoded for every layer it passes through. face, sign and
                        // color go into HTML attributes written from a JS literal, so they are
                        // attribute-encoded, then JS-encoded. signArg sits in a JS string inside
                        // an onclick attribute inside a JS literal, so it gets three layers. name
                        // is element text, so it is HTML-encoded, then JS-encoded.
                        string face = HtmlInScript(dr["face"].ToString().Trim());
                        string sign = HtmlInScript(dr["sign"].ToString().Trim());
                        string signArg = HtmlInScript(HttpUtility.JavaScriptStringEncode(dr["sign"].ToString().Trim()));
                        string color = HtmlInScript(dr["color"].ToString().Trim());
                        string name = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(dr["name"].ToString().Trim()));

                        // The two branches differ only in the icon suffix (_f when the status is
                        // 0, _m otherwise) and the row height (29 versus 27).
                        templateBuilder.Append("if (online[" + (i - 1) + "]==0)\r\n");
                        templateBuilder.Append("  {\r\n");
                        templateBuilder.Append("    document.write('    <td width=\"28\" height=\"29\" valign=\"middle\" align=\"right\">');\r\n");
                        templateBuilder.Append("    document.write('<img src=\"" + webpath + "" + face + "_f.gif\" border=\"0\" hspace=\"1\" align=\"absMiddle\">');\r\n");
                        templateBuilder.Append("    document.write('    </td>');\r\n");
                        templateBuilder.Append("    document.write('    <td width=\"72\" height=\"29\" valign=\"middle\" align=\"left\">');\r\n");
                        // The onclick returns QQtalk's false, which cancels following the href
                        // where script runs; the href is used only otherwise.
                        templateBuilder.Append("    document.write('&nbsp;<a href=\\\"http://sighttp.qq.com/cgi-bin/check?sigkey=" + sign + "\\\" target=\\\"blank\\\" onclick=\"return QQtalk(\\'" + signArg + "\\');\"><font style=\\\"font-size:12px;TEXT-DECORATION:none;color:" + color + ";\\\">" + name + "</font></a><br>');\r\n");
                        templateBuilder.Append("    document.write('    </td>');\r\n");
                        templateBuilder.Append("  }\r\n");
                        templateBuilder.Append("else\r\n");
                        templateBuilder.Append("  {\r\n");
                        templateBuilder.Append("    document.write('    <td width=\"28\" height=\"27\" valign=\"middle\" align=\"right\">');\r\n");
                        templateBuilder.Append("    document.write('<img src=\"" + webpath + "" + face + "_m.gif\" border=\"0\" hspace=\"1\" align=\"absMiddle\">');\r\n");
                        templateBuilder.Append("    document.write('    </td>');\r\n");
                        templateBuilder.Append("    document.write('    <td width=\"72\" height=\"27\" valign=\"middle\" align=\"left\">');\r\n");
                        templateBuilder.Append("    document.write('&nbsp;<a href=\\\"http://sighttp.qq.com/cgi-bin/check?sigkey=" + sign + "\\\" target=\\\"blank\\\" onclick=\"return QQtalk(\\'" + signArg + "\\');\"><font style=\\\"font-size:12px;TEXT-DECORATION:none;color:" + color + ";\\\">" + name + "</font></a><br>');\r\n");
                        templateBuilder.Append("    document.write('    </td>');\r\n");
                        templateBuilder.Append("  }\r\n");
                    }

                    templateBuilder.Append("document.write('  </tr>');\r\n");
                }

                // Closes the inner table and the middle cell, then adds the bottom image row and
                // closes the outer table.
                templateBuilder.Append("document.write('</table>');\r\n");
                templateBuilder.Append("document.write('</td>');\r\n");
                templateBuilder.Append("document.write('    </tr>');\r\n");
                templateBuilder.Append("document.write('    <tr>');\r\n");
                templateBuilder.Append("document.write('<td width=\"110\"><img src=\"" + webpath + "images/kefu/" + qqkefuconfiginfo.Style.ToString().Trim() + "/bottom.gif\" border=\"0\"></td>');\r\n");
                templateBuilder.Append("document.write('    </tr>');\r\n");
                templateBuilder.Append("document.write('</table>');\r\n");
                //加载定位代码
                templateBuilder.Append("var verticalpos='frombottom'\r\n");
                templateBuilder.Append("if (!document.layers)\r\n");
                templateBuilder.Append("document.write(\"</div>\")\r\n");
                templateBuilder.Append("function JSFX_FloatTopDiv()\r\n");
                templateBuilder.Append("{\r\n");
                // Showx and Showy are inserted as raw text. startX is the horizontal offset, and
                // startY is the distance kept from the viewport bottom.
                templateBuilder.Append("    var startX =" + qqkefuconfiginfo.Showx.ToString().Trim() + ",\r\n");
                templateBuilder.Append("    startY = " + qqkefuconfiginfo.Showy.ToString().Trim() + ";\r\n");
                templateBuilder.Append("    var ns = (navigator.appName.indexOf('Netscape') != -1);\r\n");
                templateBuilder.Append("    var d = document;\r\n");
                templateBuilder.Append("    function ml(id)\r\n");
                templateBuilder.Append("    {\r\n");
                // ml finds the element through getElementById, document.all or document.layers,
                // then attaches sP, which applies x and y to its style.
                templateBuilder.Append("        var el=d.getElementById?d.getElementById(id):d.all?d.all[id]:d.layers[id];\r\n");
                templateBuilder.Append("        if(d.layers)el.style=el;\r\n");
                templateBuilder.Append("        el.sP=function(x,y)\r\n");
                templateBuilder.Append("        {\r\n");


                // Area 1 measures x from the right edge; any other value measures it from the
                // left.
                if (qqkefuconfiginfo.Area == 1)
                {
                    templateBuilder.Append("           this.style.right=x;\r\n");

                }
                else
                {
                    templateBuilder.Append("           this.style.left=x;\r\n");
                }

                templateBuilder.Append("           this.style.top=y;\r\n");
                templateBuilder.Append("        };\r\n");
                templateBuilder.Append("        el.x = startX;\r\n");
                templateBuilder.Append("        if (verticalpos=='fromtop')\r\n");
                templateBuilder.Append("        el.y = startY;\r\n");
                templateBuilder.Append("        else{\r\n");
                // The starting y is the viewport bottom minus startY. With scrollTop 0,
                // clientHeight 800 and Showy 200, y is 600.
                templateBuilder.Append("        el.y = ns ? pageYOffset + innerHeight : document.documentElement.scrollTop + document.documentElement.clientHeight;\r\n");
                templateBuilder.Append("        el.y -= startY;\r\n");
                templateBuilder.Append("        }\r\n");
                templateBuilder.Append("        return el;\r\n");
                templateBuilder.Append("    }\r\n");
                templateBuilder.Append("    window.stayTopLeft=function()\r\n");
                templateBuilder.Append("    {\r\n");
                templateBuilder.Append("        if (verticalpos=='fromtop'){\r\n");
                templateBuilder.Append("        var pY = ns ? pageYOffset : document.documentElement.scrollTop;\r\n");
                templateBuilder.Append("        ftlObj.y += (pY + startY - ftlObj.y)/8;\r\n");
                templateBuilder.Append("        }\r\n");
                templateBuilder.Append("        else{\r\n");
                templateBuilder.Append("        var pY = ns ? pageYOffset + innerHeight : document.documentElement.scrollTop + document.documentElement.clientHeight;\r\n");
                // Each tick moves the box one eighth of the remaining distance. After scrolling to
                // 300, the target is 900, so y goes from 600 to 637.5.
                templateBuilder.Append("        ftlObj.y += (pY - startY - ftlObj.y)/8;\r\n");
                templateBuilder.Append("        }\r\n");
                templateBuilder.Append("        ftlObj.sP(ftlObj.x, ftlObj.y);\r\n");
                // The function reschedules itself every 10 ms with no stop condition, so the
                // easing loop runs for the life of the page.
                templateBuilder.Append("        setTimeout('stayTopLeft()', 10);\r\n");
                templateBuilder.Append("    }\r\n");
                // ftlObj is assigned without var, which makes it global so stayTopLeft can read
                // it. It must be set before the first stayTopLeft call.
                templateBuilder.Append("    ftlObj = ml(\"divStayTopLeft\");\r\n");
                templateBuilder.Append("    stayTopLeft();\r\n");
                templateBuilder.Append("}\r\n");
                templateBuilder.Append("JSFX_FloatTopDiv();\r\n");
                templateBuilder.Append("function QQtalk(sigkey) { \r\n");
                // The random value makes each click request a distinct URL, so the browser does
                // not reuse a cached copy.
                templateBuilder.Append("  var tempSrc='http://sighttp.qq.com/wpa.js?rantime='+Math.random()+'&sigkey='+sigkey; \r\n");
                templateBuilder.Append("  var oldscript=document.getElementById('testJs'); \r\n");
                templateBuilder.Append("  var newscript=document.createElement('script'); \r\n");
                templateBuilder.Append("  newscript.setAttribute('type','text/javascript'); \r\n");
                templateBuilder.Append("  newscript.setAttribute('id', 'testJs'); \r\n");
                templateBuilder.Append("  newscript.setAttribute('src',tempSrc); \r\n");
                // At most one element with id testJs exists. The first click appends it, and later
                // clicks replace it.
                templateBuilder.Append("  if(oldscript == null) { \r\n");
                templateBuilder.Append("  document.body.appendChild(newscript); \r\n");
                templateBuilder.Append("  } \r\n");
                templateBuilder.Append("  else { \r\n");
                templateBuilder.Append("  oldscript.parentNode.replaceChild(newscript, oldscript); \r\n");
                templateBuilder.Append("  } \r\n");
                templateBuilder.Append("  return false; \r\n");
                templateBuilder.Append("} \r\n");

            }

            // Runs in both cases; without the Qqonline branch, only what the base left in the
            // builder is written.
            Response.Write(templateBuilder.ToString());
        }

        private static string HtmlInScript(string value)
        {
            return HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlAttributeEncode(value));
        }
    }
}
