/*
 * Renders a dialog page that shows the rows of recordlist as a grid of attachments, from which the
 * user can pick one to insert or delete it. OnInit first lets the base page run its own
 * initialization. It then reads inherited state (recordlist, webpath, aidlist, recordcount,
 * pagecount, pageid, pagenumbers) and appends the whole HTML document to templateBuilder, which is
 * written to the response in one piece at the end. The emitted script defines ReturnValue, which
 * turns a chosen file into an HTML snippet, hands it back through window.returnValue and closes
 * the window. It also defines getFilePic, which maps a file extension to an icon name, and
 * ScriptArgument encodes values placed inside script calls in HTML attributes.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Focus.Admin.Pages
{
	/// <summary>
	/// Adds only the rendering step; the data fields it reads and helpers such as GetThumbnail come
	/// from the base type.
	/// </summary>
	public class attachmentgrip : Focus.Admin.attachmentgrip
	{
		/// <summary>
		/// Builds the page in document order: head with styles and scripts, a three-column grid
		/// with one cell per row of recordlist, an optional paging bar, then the closing frame.
		/// Nothing is sent until the final Response.Write, so the markup must be complete and
		/// properly nested by then.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// Runs first so that whatever the base type's OnInit sets up is in place before the
			// inherited fields below are read.
			base.OnInit(e);
			templateBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
			templateBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
			templateBuilder.Append("<head>\r\n");
			templateBuilder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n");
			templateBuilder.Append("<title>已上传附件</title>\r\n");
			// With _self as the base target, links followed from the dialog load in the same
			// window rather than a new one.
			templateBuilder.Append("<base target=\"_self\" />\r\n");
			templateBuilder.Append("<style type=text/css>\r\n");
			templateBuilder.Append("TD {\r\n");
			templateBuilder.Append("\tFONT-SIZE: 12px;\r\n");
			templateBuilder.Append("\tFONT-FAMILY: \"宋体\"\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append("DIV {\r\n");
			templateBuilder.Append("\tFONT-SIZE: 12px;\r\n");
			templateBuilder.Append("\tFONT-FAMILY: \"宋体\"\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append("A {\r\n");
			templateBuilder.Append("\tCOLOR: #185605;\r\n");
			templateBuilder.Append("\tTEXT-DECORATION: none\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append("A:hover {\r\n");
			templateBuilder.Append("\tCOLOR: #ff0000;\r\n");
			templateBuilder.Append("\tTEXT-DECORATION: none\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append(".listpage {\r\n");
			templateBuilder.Append("\ttext-align: center;\r\n");
			templateBuilder.Append("\tline-height: 26px;\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append(".listpage a {\r\n");
			templateBuilder.Append("\tpadding: 5px;\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append(".listpage a:hover {\r\n");
			templateBuilder.Append("\ttext-decoration:none;\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append("</style>\r\n");
			templateBuilder.Append("<script language=\"javascript\" type=\"text/javascript\" src=\"js/ajax.js\"></script>\r\n");
			templateBuilder.Append("<script language=\"javascript\" type=\"text/javascript\" src=\"js/main.js\"></script>\r\n");
			templateBuilder.Append("<script language=\"javascript\" type=\"text/javascript\" src=\"js/auction.js\"></script>\r\n");
			templateBuilder.Append("<script language=javascript>\r\n");
			templateBuilder.Append("<!--\r\n");
			// Receives the full file URL and the display name, and the extension decides the
			// snippet. Images become an img tag, SWF an OBJECT/embed pair, the listed audio and
			// video types an EMBED player, and anything else an icon plus a link. The snippet is
			// stored as the filename property of the object put in window.returnValue, and the
			// window then closes, so whoever opened the dialog reads it from there.
			templateBuilder.Append("\tfunction ReturnValue(filename,d_filename)\r\n");
			templateBuilder.Append("\t{\r\n");
			templateBuilder.Append("\t\tvar parm = new Object();\r\n");
			templateBuilder.Append("\t\tvar sHTML = '';\r\n");
			templateBuilder.Append("\t\tvar sExt;\r\n");
			// The extension is the text after the last dot, upper-cased, so "a.Photo.jpg" gives
			// "JPG". A name with no dot makes lastIndexOf return -1, the substring start 0, and
			// the whole name is treated as the extension.
			templateBuilder.Append("\t\tsExt=filename.substr(filename.lastIndexOf(\".\")+1);\r\n");
			templateBuilder.Append("\t\tsExt=sExt.toUpperCase();\r\n");
			templateBuilder.Append("\t\tvar sPicSrc = getFilePic(filename);\r\n");
			// Only these four spellings count as images here; JPEG, for example, falls through to
			// the icon-and-link branch at the end.
			templateBuilder.Append("\t\tif(sExt=='GIF'||sExt=='JPG'||sExt=='BMP'||sExt=='PNG')\r\n");
			templateBuilder.Append("\t\t{\r\n");
			templateBuilder.Append("\t\t\tsHTML = '<img src=\"'+filename+'\" border=0>';\r\n");
			templateBuilder.Append("\t\t}\r\n");
			templateBuilder.Append("\t\telse if(sExt=='SWF')\r\n");
			templateBuilder.Append("\t\t{\r\n");
			templateBuilder.Append("\t\t\tsHTML = \"<OBJECT codeBase=http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=5,0,0,0 classid=clsid:D27CDB6E-AE6D-11cf-96B8-444553540000>\";\r\n");
			templateBuilder.Append("\t        sHTML+=\"<PARAM NAME=movie VALUE='\"+filename+\"'><PARAM NAME=quality VALUE=high><embed src='\"+filename+\"' quality=high pluginspage='http://www.macromedia.com/shockwave/download/index.cgi?P1_Prod_Version=ShockwaveFlash' type='application/x-shockwave-flash'>\"+filename+\"</embed></OBJECT>\";\r\n");
			templateBuilder.Append("\t\t}\r\n");
			templateBuilder.Append("\t\telse if(sExt=='RM'||sExt=='WMA'||sExt=='WMV'||sExt=='RMVB'||sExt=='AVI'||sExt=='MP3')\r\n");
			templateBuilder.Append("\t\t{\r\n");
			templateBuilder.Append("\t\t\tsHTML = '<EMBED src=\"' + filename + '\" width=\"400\" height=\"380\" type=\"audio/x-pn-realaudio-plugin\" autostart=\"true\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" console=\"Clip1\"></EMBED>';\r\n");
			templateBuilder.Append("\t\t}\r\n");
			templateBuilder.Append("\t\telse\r\n");
			templateBuilder.Append("\t\t{\r\n");
			// webpath is baked into the script text when the page is generated, with a slash
			// inserted before editor. Only the display name is HTML-escaped here (&, <, >, double
			// and single quotes).
			templateBuilder.Append("\t\t    sHTML =\"<img border=0 align='absmiddle' src='"+webpath+"/editor/sysimage/file/\"+sPicSrc+\"'><a  href='\"+filename+\"' target=_blank>\"+d_filename.replace(/&/g,'&amp;').replace(/</g,'&lt;').replace(/>/g,'&gt;').replace(/\"/g,'&quot;').replace(/'/g,'&#39;')+\"</a>\";\r\n");
			templateBuilder.Append("\t\t}\r\n");
			templateBuilder.Append("\t\tparm.filename=sHTML;\t\r\n");
			templateBuilder.Append("\t\twindow.returnValue=parm;\r\n");
			templateBuilder.Append("\t\twindow.close();\r\n");
			templateBuilder.Append("\t}\r\n");
			// Maps an extension to an icon file under editor/sysimage/file. Several extensions
			// share an icon (CHM and HLP, the server-page types, the HTM variants), and any
			// unlisted extension gets unknow.gif.
			templateBuilder.Append("\tfunction getFilePic(url){\r\n");
			templateBuilder.Append("\tvar sExt;\r\n");
			templateBuilder.Append("\tsExt=url.substr(url.lastIndexOf(\".\")+1);\r\n");
			templateBuilder.Append("\tsExt=sExt.toUpperCase();\r\n");
			templateBuilder.Append("\tvar sPicName;\r\n");
			templateBuilder.Append("\tswitch(sExt){\r\n");
			templateBuilder.Append("\tcase \"TXT\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"txt.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"CHM\":\r\n");
			templateBuilder.Append("\tcase \"HLP\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"hlp.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"DOC\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"doc.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"PDF\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"pdf.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"MDB\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"mdb.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"GIF\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"gif.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"JPG\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"jpg.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"BMP\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"bmp.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"PNG\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"pic.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"ASP\":\r\n");
			templateBuilder.Append("\tcase \"JSP\":\r\n");
			templateBuilder.Append("\tcase \"JS\":\r\n");
			templateBuilder.Append("\tcase \"PHP\":\r\n");
			templateBuilder.Append("\tcase \"PHP3\":\r\n");
			templateBuilder.Append("\tcase \"ASPX\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"code.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"HTM\":\r\n");
			templateBuilder.Append("\tcase \"HTML\":\r\n");
			templateBuilder.Append("\tcase \"SHTML\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"htm.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"ZIP\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"zip.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"RAR\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"rar.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"EXE\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"exe.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"AVI\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"avi.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"MPG\":\r\n");
			templateBuilder.Append("\tcase \"MPEG\":\r\n");
			templateBuilder.Append("\tcase \"ASF\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"mp.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"RA\":\r\n");
			templateBuilder.Append("\tcase \"RM\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"rm.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"MP3\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"mp3.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"MID\":\r\n");
			templateBuilder.Append("\tcase \"MIDI\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"mid.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"WAV\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"audio.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"XLS\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"xls.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"PPT\":\r\n");
			templateBuilder.Append("\tcase \"PPS\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"ppt.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tcase \"SWF\":\r\n");
			templateBuilder.Append("\t\tsPicName = \"swf.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\tdefault:\r\n");
			templateBuilder.Append("\t\tsPicName = \"unknow.gif\";\r\n");
			templateBuilder.Append("\t\tbreak;\r\n");
			templateBuilder.Append("\t}\r\n");
			templateBuilder.Append("\treturn sPicName;\r\n");
			templateBuilder.Append("}\r\n");
			templateBuilder.Append("//-->\r\n");
			templateBuilder.Append("</script>\r\n");
			templateBuilder.Append("</head>\r\n");
			templateBuilder.Append("<body>\r\n");
			// The outer frame is a four-column table whose corner and edge cells carry background
			// images; the attachment grid sits in the middle cell, which spans two columns.
			templateBuilder.Append("<table cellspacing=0 cellpadding=0 width=600 align=\"center\">\r\n");
			templateBuilder.Append("  <tbody>\r\n");
			templateBuilder.Append("    <tr>\r\n");
			templateBuilder.Append("      <td width=11><img src=\"images/index1_1.gif\"></td>\r\n");
			templateBuilder.Append("      <td \r\n");
			templateBuilder.Append("    style=\"FONT-WEIGHT: bold; FONT-SIZE: 14px; BACKGROUND-IMAGE: url(images/index1_2.gif); COLOR: #004299\">&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;已上传附件</td>\r\n");
			templateBuilder.Append("      <td \r\n");
			templateBuilder.Append("    style=\"BACKGROUND-IMAGE: url(images/index1_21.gif); TEXT-ALIGN: right\"></td>\r\n");
			templateBuilder.Append("      <td width=11><img src=\"images/index1_3.gif\"></td>\r\n");
			templateBuilder.Append("    </tr>\r\n");
			templateBuilder.Append("    <tr>\r\n");
			templateBuilder.Append("      <td style=\"BACKGROUND-IMAGE: url(images/index1_4.gif)\"></td>\r\n");
			templateBuilder.Append("      <td style=\"BACKGROUND-COLOR: #ffffff\" colspan=2><table cellspacing=0 cellpadding=0 width=\"100%\" border=0>\r\n");
			templateBuilder.Append("          <tbody>\r\n");
			templateBuilder.Append("            <tr>\r\n");
			templateBuilder.Append("              <td height=\"6\" colspan=\"3\"></td>\r\n");
			templateBuilder.Append("            </tr>\r\n");
			templateBuilder.Append("            <tr>\r\n");

			// i counts cells emitted so far, becoming 1 for the first record; it drives both the
			// row breaks and the unique titleimg ids.
			int i = 0;
			foreach (System.Data.DataRow dr in recordlist.Rows)
			{
				i++;
				templateBuilder.Append("              <td align=\"center\"><div style=\"FLOAT: center; MARGIN-LEFT: 3px; WIDTH: 160px; MARGIN-RIGHT: 3px\">\r\n");
				templateBuilder.Append("                  <table style=\"MARGIN-TOP: 3px; MARGIN-BOTTOM: 3px\" cellspacing=0 cellpadding=0 \r\n");
				templateBuilder.Append("width=160 align=center border=0>\r\n");
				templateBuilder.Append("                    <tbody>\r\n");
				templateBuilder.Append("                      <tr>\r\n");
				templateBuilder.Append("                        <td \r\n");
				templateBuilder.Append("    style=\"BORDER-RIGHT: #ccc 1px solid; BORDER-TOP: #ccc 1px solid; BORDER-LEFT: #ccc 1px solid; BORDER-BOTTOM: #ccc 1px solid;cursor:hand\" \r\n");
				// Clicking the cell calls ReturnValue with webpath + "upload/" + the stored
				// filename, plus the attachment display name. Both go through ScriptArgument
				// because they end up inside a quoted JavaScript string inside a double-quoted
				// HTML attribute.
				templateBuilder.Append("    bgcolor=#f7f7f7 height=129 onclick=\"ReturnValue('" + webpath + "upload/" + ScriptArgument(dr["filename"].ToString().Trim()) + "','" + ScriptArgument(dr["attachment"].ToString().Trim()) + "')\"><div align=center>\r\n");
				// The description column holds the extension. Only the exact lowercase values jpg,
				// bmp, gif and png get a server-side thumbnail, so a row with "JPG" takes the
				// script branch and shows an icon instead.
				if (dr["description"].ToString().Trim() == "jpg" || dr["description"].ToString().Trim() == "bmp" || dr["description"].ToString().Trim() == "gif" || dr["description"].ToString().Trim() == "png")
				{
                    templateBuilder.Append("      <img alt=\"点击插入选择附件\" \r\n");
					templateBuilder.Append("      onerror=\"this.src='images/none.gif'\"  style=\"max-height:105px; max-width:140px;\" \r\n");
					// GetThumbnail is asked for a 140-wide version of the stored file name, and
					// the result is attribute-encoded. The CSS limits cap the display at 140 by
					// 105, and onerror swaps in none.gif if the image fails to load.
					templateBuilder.Append("      src=\"" + HttpUtility.HtmlAttributeEncode(this.GetThumbnail(dr["filename"].ToString().Trim(), 140)) + "\" \r\n");
                    templateBuilder.Append("      border=0 id=\"titleimg" + i.ToString() + "\">\r\n");
				}
				else
				{
					// For other types the icon is chosen in the browser by getFilePic, so one
					// extension table serves both the list and ReturnValue. The file name is
					// JavaScript-string-encoded because it sits inside a single-quoted script
					// literal.
					templateBuilder.Append("      <script language=\"javascript\" type=\"text/javascript\">\r\n");
					templateBuilder.Append("       document.write('<img alt=\"点击插入选择附件\" onerror=\"this.src=\\'images/none.gif\\'\"  src=\"" + webpath + "/editor/sysimage/file/'+getFilePic('" + HttpUtility.JavaScriptStringEncode(dr["filename"].ToString().Trim()) + "')+'\" border=0 id=\"titleimg" + i.ToString() + "\">');\r\n");
					templateBuilder.Append("      </script>\r\n");
				}
				templateBuilder.Append("      </div></td>\r\n");
				templateBuilder.Append("                      </tr>\r\n");
				templateBuilder.Append("                      <tr>\r\n");
                // The caption shows the attachment name cut to 20 characters with "..." and
                // HTML-encoded, while the title attribute carries the full name. The href makes
                // the same ReturnValue call as the cell, so clicking either one picks the file.
                templateBuilder.Append("                        <td  height=\"18\" align=\"center\"><a title=\"" + HttpUtility.HtmlAttributeEncode(dr["attachment"].ToString().Trim()) + "\" href=\"javascript:ReturnValue('" + webpath + "upload/" + ScriptArgument(dr["filename"].ToString().Trim()) + "','" + ScriptArgument(dr["attachment"].ToString().Trim()) + "')\">" + HttpUtility.HtmlEncode(global::Focus.Common.Utils.CutString(dr["attachment"].ToString().Trim(), 20, "...")) + "</a></td>\r\n");
				templateBuilder.Append("                      </tr>\r\n");
				templateBuilder.Append("                      <tr>\r\n");
				// Deletion is handed to client-side KL.DeleteAttachment, which receives the row's
				// aid and the inherited aidlist.
				templateBuilder.Append("                        <td  height=\"18\" align=\"center\"><a href=\"#\" onclick=\"javascript:KL.DeleteAttachment(" + dr["aid"].ToString().Trim() + ",'" + aidlist + "');\" title=\"点击删除此图片附件\"><img src=\"images/remove.jpg\" width=\"10\" height=\"10\" align=\"absmiddle\" border=\"0\" />&nbsp;删除</a></td>\r\n");
				templateBuilder.Append("                      </tr>\r\n");
				templateBuilder.Append("                    </tbody>\r\n");
				templateBuilder.Append("                  </table>\r\n");
				templateBuilder.Append("                </div></td>\r\n");
				// Closes the row after every third cell and opens the next. With 7 records, cells
				// 3 and 6 trigger a break, giving rows of 3, 3 and 1. With 6 records the break
				// after cell 6 leaves a row with no cells, which the tag after the loop closes.
				// With no records, the row opened before the loop is closed empty.
				if (i % 3 == 0)
				{
					templateBuilder.Append("              </tr>\r\n");
					templateBuilder.Append("              <tr>\r\n");
				}
			}

			// Closes whichever row is still open: the last partial row, or the one just opened
			// after a multiple of three.
			templateBuilder.Append("            </tr>\r\n");
			// The paging bar appears only when there are more than 9 attachments in total; with
			// exactly 9 it is left out.
			if (recordcount > 9)
			{
				templateBuilder.Append("            <tr>\r\n");
				templateBuilder.Append("              <td colspan=\"3\"><table cellspacing=0 cellpadding=0 width=\"100%\" border=0>\r\n");
				templateBuilder.Append("                  <tbody>\r\n");
				templateBuilder.Append("                    <tr>\r\n");
				// Reads as total count, page count, then current page over page count; for
				// example, 25 attachments on 3 pages viewing page 2 gives 共有25个附件3页，页次2/3.
				templateBuilder.Append("                      <td align=\"left\" height=\"30\">共有" + recordcount.ToString() + "个附件" + pagecount.ToString() + "页，页次" + pageid.ToString() + "/" + pagecount.ToString() + "</td>\r\n");
				// pagenumbers is appended as it stands, so it has to be ready-made markup.
				templateBuilder.Append("                      <td align=\"right\">" + pagenumbers + "</td>\r\n");
				templateBuilder.Append("                    </tr>\r\n");
				templateBuilder.Append("                  </tbody>\r\n");
				templateBuilder.Append("                </table></td>\r\n");
				templateBuilder.Append("            </tr>\r\n");
			}
			templateBuilder.Append("          </tbody>\r\n");
			templateBuilder.Append("        </table></td>\r\n");
			templateBuilder.Append("      <td \r\n");
			templateBuilder.Append("    style=\"BACKGROUND-IMAGE: url(images/index1_6.gif)\"></td>\r\n");
			templateBuilder.Append("    </tr>\r\n");
			templateBuilder.Append("    <tr>\r\n");
			templateBuilder.Append("      <td width=11><img src=\"images/index1_7.gif\"></td>\r\n");
			templateBuilder.Append("      <td \r\n");
			templateBuilder.Append("    style=\"BACKGROUND-IMAGE: url(images/index1_8.gif); TEXT-ALIGN: right\"></td>\r\n");
			templateBuilder.Append("      <td \r\n");
			templateBuilder.Append("    style=\"BACKGROUND-IMAGE: url(images/index1_8.gif); TEXT-ALIGN: right\"></td>\r\n");
			templateBuilder.Append("      <td width=11><img src=\"images/index1_9.gif\"></td>\r\n");
			templateBuilder.Append("    </tr>\r\n");
			templateBuilder.Append("  </tbody>\r\n");
			templateBuilder.Append("</table>\r\n");
			templateBuilder.Append("</body>\r\n");
			templateBuilder.Append("</html>\r\n");
			// The whole page goes out in this single write during OnInit.
			Response.Write(templateBuilder.ToString());



		}

		/// <summary>
		/// Encodes a value for a single-quoted JavaScript string that sits inside a double-quoted
		/// HTML attribute, used both for onclick and for a javascript: href.
		/// </summary>
		private static string ScriptArgument(string value)
		{
			return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025"));
		}
	}
}
