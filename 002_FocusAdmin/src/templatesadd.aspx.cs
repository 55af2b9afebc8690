/*
 * Creates a new template file, for founders only. ShowPage reads path, dirpath and filename from
 * the query string, trims dirpath's slashes, maps templates/path/dirpath/ to m_templatepath, and
 * stops with a message if that folder is missing. On the first request Page_Load fills the name
 * box and a starter body chosen by the file extension. Button1_Click takes the possibly renamed
 * file, uses IsInsideFolder to require that its full path lies under the templates root, writes
 * the text as UTF-8, and opens templatesedit.aspx for it. It builds the target from
 * m_templatepath, which only ShowPage sets.
 */
using System;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using Focus.Web.UI.Pages;
using Focus.Control;
using Focus.Common;
using Focus.TemplateEngine;

namespace Focus.Admin
{
    public class templatesadd : AdminPage
    {
        public TemplateAboutInfo aboutinfo = new TemplateAboutInfo();
        public string path;
        public string dirpath;
        public string filename;
        public string m_templatepath;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected Focus.Control.TextBox m_filename;
        protected System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected Focus.Control.Button Button1;
        //页面初始化
        protected override void ShowPage()
        {
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, Next.LastPage);
            }
            else
            {
                path = FNTRequest.GetString("path");
                dirpath = FNTRequest.GetString("dirpath");
                // Only one leading and one trailing slash are removed. "/skin/css/" becomes
                // "skin/css": the last "/" sits at index 8, so Substring(8) is "/". "skin/css"
                // stays as it is.
                if (dirpath.StartsWith("/"))
                    dirpath = dirpath.Substring(1, dirpath.Length - 1);
                if (dirpath.LastIndexOf("/") >= 0)
                {
                    if (dirpath.Substring(dirpath.LastIndexOf("/")) == "/")
                    {
                        dirpath = dirpath.Substring(0, dirpath.LastIndexOf("/"));
                    }
                }
                filename = FNTRequest.GetString("filename");
                // An empty dirpath maps to templates/path/ itself; otherwise dirpath gets its
                // trailing slash back here.
                m_templatepath = Utils.GetMapPath(webpath + "templates/" + path + "/" + (dirpath == "" ? "" : dirpath + "/"));

                if (!Directory.Exists(m_templatepath))
                {
                    AddMsgLine("当前模板文件夹：" + path + "/" + (dirpath == "" ? "" : dirpath + "/") + "已不存在或被删除。");
                    SetShowClose(false);
                    ShowMessage(msgbox_text, Next.LastPage);
                    return;
                }
                aboutinfo = FocusTemplates.GetTemplateAboutInfo(m_templatepath);
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // HtmlEncode makes the query values in the label show as text rather than as
                // markup.
                Label1.Text = System.Web.HttpUtility.HtmlEncode("新建模板文件：/" + path + "/" + (dirpath == "" ? "" : dirpath + "/") + filename);
                m_filename.Text = filename;
                string tmpbody = "";
                // Extensions are lower-cased and compared exactly, so ".HTM" gets the page
                // skeleton. ".html", ".txt" or a name with no extension starts with an empty body.
                switch (System.IO.Path.GetExtension(filename).ToLower())
                {
                    case ".htm":
                        tmpbody = "<!DOCTYPE html PUBLIC \" -//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n<title>无标题文档</title>\r\n</head>\r\n\r\n<body>\r\n</body>\r\n</html>";
                        break;
                    case ".css":
                        tmpbody = "@charset \"utf-8\";\r\n/* CSS Document */\r\n";
                        break;
                    case ".js":
                        tmpbody = "// JavaScript Document\r\n";
                        break;
                    case ".xml":
                        tmpbody = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
                        break;
                }
                Content.Value = tmpbody;
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie()) //验证cookie
            {
                //修改模板文件名
                if (m_filename.Text != filename)
                {
                    // The name pattern is checked only when the new name contains ".htm" anywhere.
                    // It applies to the trimmed text before the first dot, so "my-page.htm" is
                    // refused for its "-", while "my-page.css" is not checked at all.
                    if (m_filename.Text.LastIndexOf(".htm") >= 0)
                    {
                        string val = "^[a-zA-Z0-9_]+$";
                        if (!(System.Text.RegularExpressions.Regex.IsMatch(m_filename.Text.Trim().Split('.')[0], val, System.Text.RegularExpressions.RegexOptions.IgnoreCase)))
                        {
                            Alert("模板文件名称只能由数字、字母、下划线组成!");
                            return;
                        }
                    }
                    filename = m_filename.Text;
                }
                // filename is appended directly, with no separator added here.
                string filepath = m_templatepath + filename;
                if (!IsInsideFolder(Utils.GetMapPath(webpath + "templates/"), filepath))
                {
                    Alert("模板文件路径不正确。");
                    return;
                }
                // FileMode.Create replaces any existing file of the same name with the new
                // content.
                FileStream fs = new FileStream(filepath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    // Encoding.UTF8.GetBytes emits no byte-order mark, so the file starts with the
                    // text itself.
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Content.Value);
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();
                }
                finally
                {
                    // Runs even when Write throws, so the handle is released before the exception
                    // leaves.
                    if (fs != null) ((IDisposable)fs).Dispose();
                }

                RegisterStartupScript("PAGE", "window.location.href='templatesedit.aspx?path=" + path + "&dirpath=" + dirpath + "&filename=" + filename + "';");
            }
        }

        private static bool IsInsideFolder(string basePath, string filePath)
        {
            // The root gets exactly one trailing separator, so a sibling such as "templates2"
            // cannot match the "templates" prefix. GetFullPath resolves ".." segments first, so a
            // name whose ".." parts climb above the templates folder gives false.
            string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // OrdinalIgnoreCase ignores letter case in the comparison, as Windows paths do.
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
