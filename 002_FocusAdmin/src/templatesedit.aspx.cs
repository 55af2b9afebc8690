/*
 * Lets a founder view, save and rename one template file. ShowPage sets path, dirpath, filename
 * and m_templatepath, and checks that the file exists under the templates root. Page_Load and
 * Button1_Click rely on those fields already being set. On first load, Page_Load reads the file as
 * UTF-8 into the text area. Button1_Click validates any new name, rewrites the file from the text
 * area, renames it if the name changed, and reloads the editor.
 */
namespace Focus.Admin
{
    using Focus.Common;
    using Focus.Control;
    using Focus.Entity;
    using Focus.Entity.Enum;
    using Focus.Factory;
    using Focus.TemplateEngine;
    using Focus.Web.UI.Pages;
    using System;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    /// <summary>
    ///templatesedit 的摘要说明。
    /// </summary>
    public class templatesedit : AdminPage
    {
        public TemplateAboutInfo aboutinfo = new TemplateAboutInfo();
        protected Focus.Control.Button Button1;
        protected System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected Focus.Control.TextBox m_filename;

        public string dirpath;
        public string filename;
        public string m_templatepath;
        public string path;

        protected override void ShowPage()
        {
            if (!isfounder)
            {
                base.AddMsgLine("对不起，您没有权限。");
                base.SetShowClose(false);
                base.ShowMessage(msgbox_text, Titletype.Error);
            }
            else
            {
                this.path = FNTRequest.GetString("path");
                this.dirpath = FNTRequest.GetString("dirpath");
                // One leading and one trailing slash are removed, so "/css/" becomes "css".
                if (this.dirpath.StartsWith("/"))
                {
                    this.dirpath = this.dirpath.Substring(1, this.dirpath.Length - 1);
                }
                if (this.dirpath.LastIndexOf("/") >= 0)
                {
                    if (this.dirpath.Substring(this.dirpath.LastIndexOf("/")) == "/")
                    {
                        this.dirpath = this.dirpath.Substring(0, this.dirpath.LastIndexOf("/"));
                    }
                }
                this.filename = FNTRequest.GetString("filename");
                // Holds the folder only. The file name or new name is appended directly at each
                // use, which is why the path is built ending in a slash.
                this.m_templatepath = Utils.GetMapPath(webpath + "templates/" + this.path + "/" + ((this.dirpath == "") ? "" : (this.dirpath + "/")));
                if (!this.IsInTemplateFolder(this.m_templatepath + this.filename) || !File.Exists(this.m_templatepath + this.filename))
                {
                    base.AddMsgLine("模板文件：" + this.path + "/" + ((this.dirpath == "") ? "" : (this.dirpath + "/")) + this.filename + "已不存在或被删除。");
                    base.SetShowClose(false);
                    base.ShowMessage(msgbox_text, Titletype.Error);
                }
                else
                {
                    // Loaded only when the file check passes; otherwise aboutinfo stays the empty
                    // object created with the field.
                    this.aboutinfo = FocusTemplates.GetTemplateAboutInfo(this.m_templatepath);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The file is read only on the first load, so the edited text survives postback and
            // Button1_Click saves what the user typed.
            if (!base.Page.IsPostBack)
            {
                this.Label1.Text = "编辑模板文件：/" + this.path + "/" + ((this.dirpath == "") ? "" : (this.dirpath + "/")) + this.filename;
                this.m_filename.Text = this.filename;
                StreamReader reader = new StreamReader(this.m_templatepath + this.filename, Encoding.UTF8);
                try
                {
                    // Read as UTF-8 to match the encoding Button1_Click uses when writing the file
                    // back.
                    this.Content.Value = reader.ReadToEnd();
                    reader.Close();
                }
                finally
                {
                    if (reader != null)
                    {
                        ((IDisposable)reader).Dispose();
                    }
                }
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            if (base.CheckCookie())
            {
                // A name is pattern-checked only when it changed and contains ".htm". Its part
                // before the first dot must be letters, digits or underscores.
                if ((this.m_filename.Text != this.filename) && (this.m_filename.Text.LastIndexOf(".htm") >= 0))
                {
                    string pattern = @"^[a-zA-Z0-9_]+$";
                    if (!Regex.IsMatch(this.m_filename.Text.Trim().Split(new char[] { '.' })[0], pattern, RegexOptions.IgnoreCase))
                    {
                        base.Alert("模板文件名称只能由数字、字母、下划线组成!");
                        return;
                    }
                }
                // Both the old and the new name must resolve under the templates root before
                // anything is written.
                if (!this.IsInTemplateFolder(this.m_templatepath + this.filename) || !this.IsInTemplateFolder(this.m_templatepath + this.m_filename.Text))
                {
                    base.Alert("模板文件名称不正确!");
                    return;
                }
                // FileMode.Create truncates the existing file, so the text area replaces the whole
                // old content. The write goes to the old name, before any rename.
                FileStream stream = new FileStream(this.m_templatepath + this.filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    // UTF8.GetBytes adds no byte order mark to the written bytes.
                    byte[] bytes = Encoding.UTF8.GetBytes(this.Content.Value);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();
                }
                finally
                {
                    if (stream != null)
                    {
                        ((IDisposable)stream).Dispose();
                    }
                }
                if (this.m_filename.Text != this.filename)
                {
                    // The rename follows the save, and filename is updated so the redirect below
                    // opens the file under its new name.
                    new DirectoryInfo(this.m_templatepath + this.filename).MoveTo(this.m_templatepath + this.m_filename.Text);
                    this.filename = this.m_filename.Text;
                }
                // Reloads the editor with the current query values, so the saved content is read
                // back from disk.
                base.RegisterStartupScript("PAGE", Utils.Location("templatesedit.aspx?path=" + this.path + "&dirpath=" + this.dirpath + "&filename=" + this.filename));
            }
        }

        /// <summary>
        /// Resolves both paths and accepts only a candidate starting with the templates root plus a
        /// separator, ignoring case. Any exception during resolution returns false.
        /// </summary>
        private bool IsInTemplateFolder(string fullpath)
        {
            try
            {
                string root = Path.GetFullPath(Utils.GetMapPath(webpath + "templates/")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(fullpath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
