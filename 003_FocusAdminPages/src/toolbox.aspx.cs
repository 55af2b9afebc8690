/*
 * Renders the left navigation menu as an HTML page built from a two-level menu table and writes it
 * to the response during initialization. Each row of the inherited mainmenu table becomes a
 * clickable heading paired with a hidden panel, and the panel is filled with the rows GetSubMain
 * returns for that heading's id. The emitted script links the two levels by element ids: headings
 * use dv and dvShow plus the row id, and entries use divset plus the entry id. Clicking a heading
 * toggles its panel and hides the others; clicking an entry highlights it and loads its link into
 * the parent's main frame.
 */
namespace Focus.Admin.Pages
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;

	public class toolbox : Focus.Admin.toolbox
	{
		protected override void OnInit(System.EventArgs e)
		{
			// base.OnInit runs first, before pagetitle, mainmenu and GetSubMain are used below.
			base.OnInit(e);

			templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\" >\r\n");
			templateBuilder.Append("<head>\r\n");
			// ToString is called on pagetitle, so it must be non-null when this runs.
			templateBuilder.Append("    <title>" + pagetitle.ToString() + "</title>\r\n");
			templateBuilder.Append("    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n");
			templateBuilder.Append("    <link href=\"styles/Leftmenu.css\" type=\"text/css\" rel=\"stylesheet\">\r\n");
			templateBuilder.Append("    <meta content=\"MSHTML 6.00.2900.5512\" name=\"GENERATOR\">\r\n");
			templateBuilder.Append("    <script language=\"javascript\">\r\n");
			templateBuilder.Append("    <!--\r\n");
			// DIV_COUNT bounds the ids ControlDiv visits: it checks dv1 through dv30 and skips any
			// id whose heading or panel element is missing, so a heading with an id above 30 is
			// never hidden by it.
			templateBuilder.Append("    var DIV_COUNT = 30;\r\n");
			templateBuilder.Append("    function ControlDiv(index)\r\n");
			templateBuilder.Append("    {\r\n");
			templateBuilder.Append("\t    for(var i=1;i<= DIV_COUNT;i++)\r\n");
			templateBuilder.Append("\t    {\r\n");
			templateBuilder.Append("\t\t    var e = document.getElementById(\"dv\"+ i);\r\n");
			templateBuilder.Append("\t\t    var ev = document.getElementById(\"dvShow\"+ i);\r\n");
			templateBuilder.Append("\t\t    if( e == null || ev == null )\r\n");
			templateBuilder.Append("\t\t\t    continue;\r\n");
			// The chosen index keeps the display that showdv just set, while every other panel
			// found in range is hidden, which keeps at most one panel open at a time.
			templateBuilder.Append("\t\t    if( i == index)\r\n");
			templateBuilder.Append("\t\t    {\r\n");
			templateBuilder.Append("\t\t\t    e.style.className=\"ma_11_2\";\r\n");
			templateBuilder.Append("\t\t    }\r\n");
			templateBuilder.Append("\t\t    else\r\n");
			templateBuilder.Append("\t\t    {\r\n");
			templateBuilder.Append("\t\t\t    e.style.className=\"ma_11_1\";\r\n");
			templateBuilder.Append("\t\t\t    ev.style.display=\"none\";\r\n");
			templateBuilder.Append("\t\t    }\r\n");
			templateBuilder.Append("\t    }\r\n");
			templateBuilder.Append("    }\r\n");
			// showdv flips the panel between hidden and shown, then calls ControlDiv; for example
			// showdv("3") toggles dvShow3 and hides dvShow1, dvShow2 and dvShow4 through dvShow30
			// where present, because the loose comparison matches the number 3 with the string
			// "3".
			templateBuilder.Append("    function showdv(index)\r\n");
			templateBuilder.Append("    {   \r\n");
			templateBuilder.Append("\t    if(document.getElementById(\"dvShow\"+index).style.display == \"none\")\r\n");
			templateBuilder.Append("\t    {\r\n");
			templateBuilder.Append("\t\t    document.getElementById(\"dvShow\"+index).style.display = \"\";\r\n");
			templateBuilder.Append("\t    }\r\n");
			templateBuilder.Append("\t    else\r\n");
			templateBuilder.Append("\t    {   \r\n");
			templateBuilder.Append("\t\t    document.getElementById(\"dvShow\"+index).style.display = \"none\";\r\n");
			templateBuilder.Append("\t    }\r\n");
			templateBuilder.Append("\t    ControlDiv(index);\r\n");
			templateBuilder.Append("    }\r\n");
			// SpaceClass colors the clicked entry first, then loops over divset1 through divset60,
			// setting the clicked one gray and every other one found white; an entry with an id
			// above 60 keeps the first color because the loop never reaches it.
			templateBuilder.Append("    function SpaceClass(div,htrc)\r\n");
			templateBuilder.Append("    {\r\n");
			templateBuilder.Append("        document.getElementById(\"divset\" + div).style.backgroundColor=\"#FFF7EC\";\r\n");
			templateBuilder.Append("\t    for(var i=1;i<= 60;i++)\r\n");
			templateBuilder.Append("\t    {\r\n");
			templateBuilder.Append("\t\t    var e = document.getElementById(\"divset\"+ i);\r\n");
			templateBuilder.Append("\t\t    if( e == null)\r\n");
			templateBuilder.Append("\t\t\t    continue;\r\n");
			templateBuilder.Append("\t\t    if( i == div)\r\n");
			templateBuilder.Append("\t\t    {\r\n");
			templateBuilder.Append("\t\t\t    e.style.backgroundColor=\"#DDDDDD\";\r\n");
			templateBuilder.Append("\t\t    }\r\n");
			templateBuilder.Append("\t\t    else\r\n");
			templateBuilder.Append("\t\t    {\r\n");
			templateBuilder.Append("\t\t\t    e.style.backgroundColor=\"#ffffff\";\r\n");
			templateBuilder.Append("\t\t    }\r\n");
			templateBuilder.Append("\t    }\r\n");
			// Navigation happens only after the highlight is updated, and it requires the parent
			// window to expose a frame named main.
			templateBuilder.Append("\t    window.parent.main.location.href=htrc;\r\n");
			templateBuilder.Append("    }\r\n");
			templateBuilder.Append("    -->\r\n");
			templateBuilder.Append("    </script>\r\n");
			templateBuilder.Append("</head>\r\n");
			templateBuilder.Append("<body oncontextmenu=\"return false\" onselectstart=\"return false\" ondragstart=\"return false\"\r\n");
			templateBuilder.Append("    leftmargin=\"0\" topmargin=\"0\" scroll=\"no\">\r\n");
			templateBuilder.Append("        <table style=\"table-layout: fixed; word-wrap: break-word\" bordercolor=\"#999999\" \r\n");
			templateBuilder.Append("            cellspacing=\"1\" cellpadding=\"0\" align=\"center\" border=\"1\" height=\"100%\">\r\n");
			templateBuilder.Append("            <tbody>\r\n");
			templateBuilder.Append("                <tr valign=\"top\" align=\"left\" >\r\n");
			templateBuilder.Append("                    <td class=\"ma_08\">\r\n");
			templateBuilder.Append("                        <table cellspacing=\"1\" cellpadding=\"0\" align=\"center\" border=\"0\">\r\n");
			templateBuilder.Append("                            <tbody>\r\n");

			int mainmenuCount = 0;
			// One heading block is emitted per mainmenu row in table order; an empty table yields
			// the outer table with no headings.
			foreach (DataRow dr in mainmenu.Rows)
			{
				mainmenuCount++;

				#region Tab

				templateBuilder.Append("                                <tr align=\"left\">\r\n");
				templateBuilder.Append("                                    <td class=\"ma_08\" valign=\"top\">\r\n");
				// The trimmed row id feeds the dv id, the showdv argument and the dvShow id, so a
				// row with id " 3 " produces dv3, showdv("3") and dvShow3, which is how the script
				// finds both parts of a heading.
				templateBuilder.Append("                                        <table id=\"dv" + dr["id"].ToString().Trim() + "\" cellspacing=\"0\" cellpadding=\"0\" align=\"center\" border=\"0\">\r\n");
				templateBuilder.Append("                                            <tbody>\r\n");
				templateBuilder.Append("                                                <tr valign=\"center\">\r\n");
				templateBuilder.Append("                                                    <td class=\"ma_11_1\" onMouseOver=\"this.className='ma_11_2';\" style=\"cursor: hand\"\r\n");
				templateBuilder.Append("                                                        onclick='javascript:showdv(\"" + dr["id"].ToString().Trim() + "\")' onMouseOut=\"this.className='ma_11_1'\">\r\n");
				templateBuilder.Append("                                                        " + dr["menutitle"].ToString().Trim() + "\r\n");
				templateBuilder.Append("                                                    </td>\r\n");
				templateBuilder.Append("                                                    <td width=\"5\">\r\n");
				templateBuilder.Append("                                                    </td>\r\n");
				templateBuilder.Append("                                                </tr>\r\n");
				templateBuilder.Append("                                            </tbody>\r\n");
				templateBuilder.Append("                                        </table>\r\n");
				// Every panel starts with display none, so all stay collapsed until showdv opens
				// one.
				templateBuilder.Append("                                        <table class=\"ma_12\" id=\"dvShow" + dr["id"].ToString().Trim() + "\" style=\"display: none\" cellspacing=\"0\" cellpadding=\"0\"\r\n");
				templateBuilder.Append("                                            align=\"left\" border=\"0\">\r\n");
				templateBuilder.Append("                                            <tbody>\r\n");


				// parentid is an inherited field, overwritten for each heading and then passed to
				// GetSubMain, so after the loop it holds the last heading's id.
				parentid = dr["id"].ToString().Trim();
				int subMenuCount = 0;
				// Each child row becomes one entry inside this heading's panel; a heading with no
				// children still gets a panel holding only the separator row.
				foreach (DataRow subdr in GetSubMain(parentid).Rows)
				{
					subMenuCount++;

					# region SubMenu
					templateBuilder.Append("                                                 <tr valign=\"center\">\r\n");
					templateBuilder.Append("                                                    <td width=\"1\">\r\n");
					templateBuilder.Append("                                                    </td>\r\n");
					templateBuilder.Append("                                                    <td width=\"27\" bgcolor=\"#dddddd\">\r\n");
					templateBuilder.Append("                                                    </td>\r\n");
					// The id divset plus the child id is what SpaceClass looks up to change the
					// highlight colors.
					templateBuilder.Append("                                                    <td class=\"ma_13\"  id=\"divset" + subdr["id"].ToString().Trim() + "\" onMouseOver=\"this.className='ma_13_1'\" style=\"cursor: hand\"\r\n");

					// The child id is emitted as a bare script argument and the link as a
					// double-quoted string, so a child with id 12 and link x.aspx gives
					// SpaceClass(12,"x.aspx").
					templateBuilder.Append("                                                        onclick='SpaceClass(" + subdr["id"].ToString().Trim() + ",\"" + subdr["link"].ToString().Trim() + "\")' onMouseOut=\"this.className='ma_13'\">\r\n");
					templateBuilder.Append("                                                        <img height=\"11\" src=\"images/ponti.gif\" width=\"11\" align=\"absMiddle\" border=\"0\">" + subdr["menutitle"].ToString().Trim() + "\r\n");
					templateBuilder.Append("                                                    </td>\r\n");
					templateBuilder.Append("                                                    <td width=\"2\">\r\n");
					templateBuilder.Append("                                                    </td>\r\n");
					templateBuilder.Append("                                                </tr>\r\n");
					#endregion
				}
				// The closing row spans four columns, matching the four cells of each entry row
				// above.
				templateBuilder.Append("                                                <tr>\r\n");
				templateBuilder.Append("                                                    <td background=\"images/sdf.gif\" colspan=\"4\">\r\n");
				templateBuilder.Append("                                                    </td>\r\n");
				templateBuilder.Append("                                                </tr>\r\n");
				templateBuilder.Append("                                            </tbody>\r\n");
				templateBuilder.Append("                                        </table>\r\n");
				templateBuilder.Append("                                    </td>\r\n");
				templateBuilder.Append("                                </tr>\r\n");
				#endregion
			}
			templateBuilder.Append("                            </tbody>\r\n");
			templateBuilder.Append("                        </table>\r\n");
			templateBuilder.Append("                    </td>\r\n");
			templateBuilder.Append("                </tr>\r\n");
			templateBuilder.Append("            </tbody>\r\n");
			templateBuilder.Append("        </table>\r\n");
			templateBuilder.Append("        <script language=\"javascript\" type=\"text/javascript\">\r\n");
			// On load this toggles dvShow1 from hidden to shown, so the heading whose row id is 1
			// starts expanded; the call depends on such a heading being present.
			templateBuilder.Append("         showdv(\"1\")\r\n");
			templateBuilder.Append("        </script>\r\n");
			templateBuilder.Append("</body>\r\n");
			templateBuilder.Append("</html>\r\n");


			// The finished markup is written in one call at the end of OnInit, after both menu
			// levels have been appended.
			Response.Write(templateBuilder.ToString());
		}
	}
}
