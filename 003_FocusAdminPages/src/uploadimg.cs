/*
 * Renders the image upload dialog, whose file picker lives in an iframe loading upload.aspx with
 * type=image and the current sort id. The dialog's script coordinates with that frame. ok() asks
 * the frame to validate, locks the confirm button, shows a progress banner and submits the frame's
 * form. UploadError, which the upload form calls through parent, undoes those steps and shows the
 * message. ReturnValue hands a result object back to the opener and closes the window.
 */
namespace Focus.Admin.Pages
{
    using Focus.Admin;
    using System;
    using System.Web;
    using System.Web.UI;

    public class uploadimg : Focus.Admin.uploadimg
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
            this.templateBuilder.Append("<head>\r\n");
            this.templateBuilder.Append("<title>上传图片</title>\r\n");
            this.templateBuilder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n");
            this.templateBuilder.Append("<link href=\"styles/style.css\" type=\"text/css\" rel=\"stylesheet\">\r\n");
            this.templateBuilder.Append("<style type=\"text/css\">\r\n");
            this.templateBuilder.Append("body, a, table, div, span, td, th, input, select {\r\n");
            this.templateBuilder.Append("\tfont:9pt;\r\n");
            this.templateBuilder.Append("\tfont-family: \"宋体\", Verdana, Arial, Helvetica, sans-serif;\r\n");
            this.templateBuilder.Append("}\r\n");
            this.templateBuilder.Append("body {\r\n");
            this.templateBuilder.Append("\tpadding:0px;\r\n");
            this.templateBuilder.Append("\tmargin:0px\r\n");
            this.templateBuilder.Append("}\r\n");
            this.templateBuilder.Append("</style>\r\n");
            // The inherited script value is written raw into the head before dialog.js. BaseAlert,
            // used in UploadError, is not defined in this markup.
            this.templateBuilder.Append(this.script.ToString() + "\r\n");
            this.templateBuilder.Append("<script language=\"JavaScript\" src=\"dialog/dialog.js\"></script>\r\n");
            this.templateBuilder.Append("<script language=javascript>      \r\n");
            this.templateBuilder.Append("\t  function ok(){\r\n");
            // Returns before any state changes when the framed form rejects the file, so the
            // button stays enabled and the banner stays hidden.
            this.templateBuilder.Append("\t\t\t  if (!d_file.CheckUploadForm()) return false;\r\n");
            this.templateBuilder.Append("\t\t\t  DisableItems();\r\n");
            this.templateBuilder.Append("\t\t\t  divProcessing.style.display=\"\";\r\n");
            // Submits the iframe's form through its submit method. The framed page wraps that
            // method, so its queued checks still run even though no submit event fires.
            this.templateBuilder.Append("\t\t\t  d_file.myform.submit();\r\n");
            this.templateBuilder.Append("\t  }\r\n");
            // Packs the three arguments into one object and sets it as window.returnValue, the
            // value a modal dialog hands back to its opener, before closing.
            this.templateBuilder.Append("\t  function ReturnValue(aid,filename,sfilename)\r\n");
            this.templateBuilder.Append("\t  {\r\n");
            this.templateBuilder.Append("\t\t  var parm = new Object();\r\n");
            this.templateBuilder.Append("\t\t  parm.aid=aid;\t\r\n");
            this.templateBuilder.Append("\t\t  parm.filename=filename;\t\r\n");
            this.templateBuilder.Append("\t\t  parm.sfilename=sfilename;\r\n");
            this.templateBuilder.Append("\t\t  window.returnValue=parm;\r\n");
            this.templateBuilder.Append("\t\t  window.close();\r\n");
            this.templateBuilder.Append("\t  }\r\n");
            this.templateBuilder.Append("\t  function DisableItems(){\r\n");
            // Ok is the confirm button's id. Disabling it blocks a second submit while the upload
            // is in progress.
            this.templateBuilder.Append("\t\t  Ok.disabled=true;\r\n");
            this.templateBuilder.Append("\t  }\r\n");
            this.templateBuilder.Append("\t  function AbleItems(){\r\n");
            this.templateBuilder.Append("\t\t  Ok.disabled=false;\r\n");
            this.templateBuilder.Append("\t  }  \r\n");
            // Reverses what ok() did: it re-enables the button and hides the banner, then shows
            // the message beside the file input inside the frame.
            this.templateBuilder.Append("\t  function UploadError(sErrDesc){\r\n");
            this.templateBuilder.Append("\t\t  AbleItems();\r\n");
            this.templateBuilder.Append("\t\t  divProcessing.style.display=\"none\";\r\n");
            this.templateBuilder.Append("\t\t  try {\r\n");
            this.templateBuilder.Append("\t\t\t  BaseAlert(d_file.myform.uploadfile,sErrDesc);\r\n");
            this.templateBuilder.Append("\t\t  }\r\n");
            // Any exception thrown while showing the alert is ignored. The button and banner have
            // already been reset above, so the dialog remains usable.
            this.templateBuilder.Append("\t\t  catch(e){}\r\n");
            this.templateBuilder.Append("\t  }\r\n");
            this.templateBuilder.Append("  </script>\r\n");
            this.templateBuilder.Append("</head>\r\n");
            this.templateBuilder.Append("<body bgcolor=menu>\r\n");
            this.templateBuilder.Append("<table border=0 cellpadding=0 cellspacing=0 align=center>\r\n");
            this.templateBuilder.Append("<tr><td height=\"10\"></td></tr>\r\n");
            this.templateBuilder.Append("<tr>\r\n");
            this.templateBuilder.Append("\t<td>\r\n");
            this.templateBuilder.Append("\t<fieldset>\r\n");
            this.templateBuilder.Append("\t<legend>上传图片</legend>\r\n");
            this.templateBuilder.Append("\t<table border=0 cellpadding=0 cellspacing=0>\r\n");
            this.templateBuilder.Append("\t<tr><td colspan=9 height=5></td></tr>\r\n");
            this.templateBuilder.Append("\t<tr>\r\n");
            this.templateBuilder.Append("\t\t<td width=7></td>\r\n");
            this.templateBuilder.Append("\t\t<td width=54 align=right onclick=\"RadioClick('file')\">上传:</td>\r\n");
            this.templateBuilder.Append("\t\t<td width=5></td>\r\n");
            this.templateBuilder.Append("\t\t<td colspan=5>\r\n");
            this.templateBuilder.Append("\t\t<script language=JavaScript>\r\n");
            // The iframe tag is written from script, with the sort id URL-encoded into its query
            // string and the type fixed to image. The id d_file is how ok() and UploadError reach
            // the framed form.
            this.templateBuilder.Append("\t\tdocument.write('<iframe id=d_file frameborder=0 src=\"upload.aspx?type=image&sortid=" + HttpUtility.UrlEncode(this.sortid.ToString()) + "\" width=\"100%\" height=\"22\" scrolling=no></iframe>');\r\n");
            this.templateBuilder.Append("\t\t</script>\r\n");
            this.templateBuilder.Append("\t\t</td>\r\n");
            this.templateBuilder.Append("\t\t<td width=7></td>\r\n");
            this.templateBuilder.Append("\t</tr>\r\n");
            this.templateBuilder.Append("\t<tr><td colspan=9 height=5></td></tr>\r\n");
            this.templateBuilder.Append("\t</table>\r\n");
            this.templateBuilder.Append("\t</fieldset>\r\n");
            this.templateBuilder.Append("\t</td>\r\n");
            this.templateBuilder.Append("</tr>\r\n");
            this.templateBuilder.Append("<tr><td height=5></td></tr>\r\n");
            // This confirm button sits outside any form on this page, so clicking it only runs
            // ok().
            this.templateBuilder.Append("<tr><td align=right><input type=submit value=' 确 定 ' id=Ok onclick=\"ok()\">&nbsp;&nbsp;<input type=button value=' 取 消 ' onclick=\"window.close();\"></td></tr>\r\n");
            this.templateBuilder.Append("</table>\r\n");
            // Stays hidden until ok() shows it, and UploadError hides it again. It is absolutely
            // positioned over the dialog while the upload runs.
            this.templateBuilder.Append("<div id=divProcessing style=\"width:200px;height:30px;position:absolute;left:70px;top:30px;display:none\">\r\n");
            this.templateBuilder.Append("<table border=0 cellpadding=0 cellspacing=1 bgcolor=\"#000000\" width=\"100%\" height=\"100%\"><tr><td bgcolor=#3A6EA5><marquee align=\"middle\" behavior=\"alternate\" scrollamount=\"5\"><font color=#FFFFFF>...文件上传中...请等待...</font></marquee></td></tr></table>\r\n");
            this.templateBuilder.Append("</div>\r\n");
            this.templateBuilder.Append("</body>\r\n");
            this.templateBuilder.Append("</html>\r\n");
            // Sends the whole dialog in one write at the end of Init.
            this.Response.Write(this.templateBuilder.ToString());
        }
    }
}
