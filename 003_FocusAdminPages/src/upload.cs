/*
 * Renders a minimal file picker for use inside a frame: one multipart form whose action carries
 * the upload type and sort id. Client script checks the chosen file's extension against an allowed
 * list and reports failures through parent.UploadError, so the hosting window must define that
 * function. The check is attached to the form's submit event and also queued behind a replacement
 * submit method, because a host page that submits this form from script does not raise the submit
 * event.
 */
namespace Focus.Admin.Pages
{
    using Focus.Admin;
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI;

    public class upload : Focus.Admin.upload
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.templateBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
            this.templateBuilder.Append("<head>\r\n");
            this.templateBuilder.Append("<title>文件上传</title>\r\n");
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
            // The inherited script value is emitted as-is into the head, ahead of dialog.js.
            // IsExt, used by the check below, is not defined in this markup and must be available
            // from script loaded before the check runs.
            this.templateBuilder.Append(this.script.ToString() + "\r\n");
            this.templateBuilder.Append("<script language=\"JavaScript\" src=\"dialog/dialog.js\"></script>\r\n");
            this.templateBuilder.Append("</head>\r\n");
            this.templateBuilder.Append("<body bgcolor=menu>\r\n");
            StringBuilder builder = this.templateBuilder;
            // Both query values are URL-encoded so that characters such as & or spaces cannot
            // break the action: sType "image" and sSortid "3 4" give ?type=image&sortid=3+4. The
            // multipart encoding is needed for the file contents to be posted.
            string[] formParts = new string[] { "<form action=\"?type=", HttpUtility.UrlEncode(this.sType.ToString()), "&sortid=", HttpUtility.UrlEncode(this.sSortid.ToString()), "\" method=\"post\" name=\"myform\" enctype=\"multipart/form-data\" >\r\n" };
            builder.Append(string.Concat(formParts));
            this.templateBuilder.Append("  <table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\r\n");
            this.templateBuilder.Append("    <tr>\r\n");
            // On change, the selected path is copied into the hidden originalfile field and the
            // extension check runs at once, so a bad choice is reported before any submit.
            this.templateBuilder.Append("      <td align=\"center\"><input type=file id=\"uploadfile\" name=\"uploadfile\" style=\"width:100%\" onchange=\"originalfile.value=this.value;CheckUploadForm();\">\r\n");
            this.templateBuilder.Append("        <input type=hidden name=originalfile value=\"\">\r\n");
            this.templateBuilder.Append("        </td>\r\n");
            this.templateBuilder.Append("    </tr>\r\n");
            this.templateBuilder.Append("  </table>\r\n");
            this.templateBuilder.Append("</form>\r\n");
            this.templateBuilder.Append("<script language=javascript>\r\n");
            // The allowed extension list is placed verbatim inside a JavaScript string literal and
            // is used both for the check and for the error text.
            this.templateBuilder.Append("      var sAllowExt = \"" + this.sAllowExt.ToString() + "\";\r\n");
            this.templateBuilder.Append("      // 检测上传表单\r\n");
            this.templateBuilder.Append("      function CheckUploadForm() {\r\n");
            this.templateBuilder.Append("          if (!IsExt(document.myform.uploadfile.value,sAllowExt)){\r\n");
            this.templateBuilder.Append("              parent.UploadError(\"提示：\\n\\n请选择一个有效的文件，\\n支持的格式有（\"+sAllowExt+\"）！\");\r\n");
            this.templateBuilder.Append("              return false;\r\n");
            this.templateBuilder.Append("          }\r\n");
            this.templateBuilder.Append("          return true\r\n");
            this.templateBuilder.Append("      }\r\n");
            this.templateBuilder.Append("      // 提交事件加入检测表单\r\n");
            this.templateBuilder.Append("      var oForm = document.myform ;\r\n");
            // A script call to form.submit() does not fire the submit event, so the check is also
            // queued in submitUpload and the native submit is wrapped below.
            this.templateBuilder.Append("      oForm.attachEvent(\"onsubmit\", CheckUploadForm) ;\r\n");
            this.templateBuilder.Append("      if (! oForm.submitUpload) oForm.submitUpload = new Array() ;\r\n");
            this.templateBuilder.Append("      oForm.submitUpload[oForm.submitUpload.length] = CheckUploadForm ;\r\n");
            // The guard saves the native submit only once. Without it, a second run would store
            // the wrapper as the original, and the wrapper would then call itself.
            this.templateBuilder.Append("      if (! oForm.originalSubmit) {\r\n");
            this.templateBuilder.Append("          oForm.originalSubmit = oForm.submit ;\r\n");
            // The wrapper calls each queued check in order and then the saved native submit,
            // whatever the checks returned. A caller that must stop on a failed check has to test
            // it first, as the image dialog's ok() does.
            this.templateBuilder.Append("          oForm.submit = function() {\r\n");
            this.templateBuilder.Append("              if (this.submitUpload) {\r\n");
            this.templateBuilder.Append("                  for (var i = 0 ; i < this.submitUpload.length ; i++) {\r\n");
            this.templateBuilder.Append("                      this.submitUpload[i]() ;\r\n");
            this.templateBuilder.Append("                  }\r\n");
            this.templateBuilder.Append("              }\r\n");
            this.templateBuilder.Append("              this.originalSubmit() ;\r\n");
            this.templateBuilder.Append("          }\r\n");
            this.templateBuilder.Append("      }\r\n");
            this.templateBuilder.Append("  </script>\r\n");
            this.templateBuilder.Append("</body>\r\n");
            this.templateBuilder.Append("</html>\r\n");
            // Sends the assembled page in one write at the end of Init.
            this.Response.Write(this.templateBuilder.ToString());
        }
    }
}
