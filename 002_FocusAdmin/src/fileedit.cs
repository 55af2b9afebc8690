/*
 * Lets a founder view and rewrite a text file under the site root, named by the path and filename
 * query values. ShowPage turns away non-founders, trims path and builds m_filepath, then reports a
 * file that is missing or lies outside the site. Page_Load loads the file as UTF-8 into the text
 * area on the first request. Button1_Click writes the text back and renames the file when the name
 * box was changed. Each file access is first tested with IsInsideSite.
 */
using System;
using System.IO;
using Focus.Common;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.Pages;
using System.Data.SqlClient;
using Focus.Cache;
using Focus.Entity;
using Focus.Config;
using Focus.Data;
using Focus.Factory;

namespace Focus.Admin
{
	public class fileedit : AdminPage
	{
		/// <summary>
		/// ShowPage fills these fields, and Page_Load and Button1_Click read them. m_filepath is
		/// mapped from a path ending in "/", so filename is appended to it directly.
		/// </summary>
		public string path, filename, m_filepath;
		protected HtmlHead Head1;
		protected HtmlForm Form1;
        protected Label Label1;
        protected Focus.Control.TextBox m_filename;
		protected HtmlTextArea Content;
        protected Focus.Control.Button Button1;

		protected override void ShowPage()
		{
			if(! isfounder)
			{
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);

                ShowMessage(msgbox_text, 0);

			}
			else
			{
				path = FNTRequest.GetString("path");
				// One leading and one trailing slash are stripped, so "/skin/default/" becomes
				// "skin/default". This keeps the later path + "/" joins from doubling slashes.
				if(path.StartsWith("/"))
					path = path.Substring(1, path.Length-1);
				if(path.LastIndexOf("/")>=0)
				{
					if(path.Substring(path.LastIndexOf("/")) == "/")
						path = path.Substring(0, path.LastIndexOf("/"));
				}
				filename = FNTRequest.GetString("filename");
				m_filepath = Utils.GetMapPath(webpath + "/" + (path==""?"":path + "/"));

				if(!IsInsideSite(m_filepath + filename) || !File.Exists(m_filepath+filename))
				{
                    AddMsgLine("文件：" + (path == "" ? "/" : path + "/") + filename + "已不存在或被删除。");
                    SetShowClose(false);
                    ShowMessage(msgbox_text, 0);
                    
				}
			}
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(! this.Page.IsPostBack)
			{
                // Returns quietly for a file outside the site, because ShowPage has already
                // written the message for that case.
                if (!IsInsideSite(m_filepath + filename))
                    return;

                Label1.Text = "编辑文件：/" + (path == "" ? "" : path + "/") + filename;
                this.m_filename.Text = filename;


                // The file is opened read-only with FileShare.Read so other readers are not
                // blocked, and its text is decoded as UTF-8.
                FileStream fs = new FileStream(m_filepath + filename, FileMode.Open, FileAccess.Read,FileShare.Read);
                StreamReader sr = new StreamReader(fs, System.Text.Encoding.UTF8);

				Content.Value = sr.ReadToEnd();
				sr.Close();
                fs.Close();
	
			}
		}
		protected void Button1_Click(object sender, System.EventArgs e)
		{
            if (CheckCookie())
            {
                if (!IsInsideSite(m_filepath + filename) || !IsInsideSite(m_filepath + this.m_filename.Text))
                {
                    Alert("文件路径不正确");
                    return;
                }

                // FileMode.Create truncates the file, and the text is always saved under the old
                // name first; a changed name is applied afterwards by moving that path.
                // Encoding.UTF8.GetBytes adds no byte-order mark.
                FileStream fs = new FileStream(m_filepath + filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(Content.Value);
                fs.Write(buffer, 0, buffer.Length);
                fs.Close();

                if (this.m_filename.Text != filename)
                {
                    DirectoryInfo di = new DirectoryInfo(m_filepath + filename);
                    di.MoveTo(m_filepath + this.m_filename.Text);
                    filename = this.m_filename.Text;
                }
                // Reloads the editor with the filename that may now be new, so the page reads the
                // saved file back from disk.
                RegisterStartupScript("PAGE", "window.location.href='fileedit.aspx?path=" + path + "&filename=" + filename + "';");
            }
		}

		private bool IsInsideSite(string filepath)
		{
			try
			{
				// Both the root and the file path go through GetFullPath, which resolves ".."
				// segments. The root gets a trailing separator so that a sibling folder such as
				// "site2" does not pass as inside "site". Any exception from a bad path counts as
				// outside.
				string root = Path.GetFullPath(Utils.GetMapPath(webpath));
				if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
					root += Path.DirectorySeparatorChar;
				return Path.GetFullPath(filepath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
