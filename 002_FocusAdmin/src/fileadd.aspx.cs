/*
 * Lets a founder create a new text file in a site folder. ShowPage checks access, normalises the
 * path query value and resolves it to a physical folder in m_filepath. Page_Load fills the editor
 * with a starter body chosen by the file extension on first load. Button1_Click writes the editor
 * text to disk using path, filename and m_filepath as set by ShowPage, refuses any target that
 * resolves outside the site root, and then redirects to the edit page.
 */
using System;
using System.Web.UI;
using Focus.Common;
using Focus.Web.UI.Pages;
using System.IO;

namespace Focus.Admin
{
	/// <summary>
	/// 新建文件
	/// </summary>
	public class fileadd : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected Focus.Control.TextBox m_filename;
		protected System.Web.UI.HtmlControls.HtmlTextArea Content;
		protected Focus.Control.Button Button1;
		public string path;
		public string filename;
		public string m_filepath;

		#region 页面初始化,Load
		protected override void ShowPage()
		{
			if (!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
			else
			{
				// One leading and one trailing slash are stripped, so "/a/b/" becomes "a/b" and
				// "/" becomes the empty string, which stands for the site root below.
				path = FNTRequest.GetString("path");
				if(path.StartsWith("/"))
				{
					path=path.Substring(1,path.Length-1);
				}
				if(path.LastIndexOf("/")>=0)
				{
					if(path.Substring(path.LastIndexOf("/"))=="/")
						path=path.Substring(0,path.LastIndexOf("/"));
				}
				filename = FNTRequest.GetString("filename");

				// An empty path maps to webpath itself; otherwise a slash is appended, so "a/b"
				// maps webpath + "a/b/".
				m_filepath = Utils.GetMapPath(webpath + (path==""?"":path+"/"));
				if(!Directory.Exists(m_filepath))
				{
					AddMsgLine("当前文件夹："+"/"+path+"已不存在或被删除。");
					SetShowClose(false);
					ShowMessage(msgbox_text,0);
				}
			}
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //判断是否第一次被加载
            if(!this.Page.IsPostBack) 
			{
				Label1.Text=System.Web.HttpUtility.HtmlEncode("新建文件："+"/"+(path==""?"":path+"/")+filename);
				m_filename.Text=filename;
				string str="";
				// The extension is lowercased, so "Page.HTML" gets the HTML skeleton; a name with
				// no listed extension leaves the editor empty.
				switch(Path.GetExtension(filename).ToLower())
				{
					case ".html":
						str="<!DOCTYPE html PUBLIC \" -//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n"+
							"<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n"+
							"<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n"+
							"<title>无标题文档</title>\r\n"+
							"</head>\r\n\r\n"+
							"<body>\r\n"+
							"</body>\r\n"+
							"</html>";
						break;
					case ".css":
						str="@charset \"utf-8\";\r\n"+
							"/* CSS Document */\r\n";
						break;
					case ".js":
						str="// JavaScript Document\r\n";
						break;
					case ".xml":
						str="<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
						break;
					case ".config":
						str="<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
						break;
					default:
						break;
				}
				Content.Value=str;
			}
		}
		#endregion

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			if (CheckCookie())
			{
				if(m_filename.Text!=filename)
				{
					filename=m_filename.Text;
				}
				// The user may have edited the name, so the check runs on the final combined path;
				// a name such as "../x" that resolves above the site root is rejected.
				if(!IsInsideFolder(Utils.GetMapPath(webpath), m_filepath+filename))
				{
					AddMsgLine("文件名不正确。");
					SetShowClose(false);
					ShowMessage(msgbox_text,0);
					return;
				}
				byte[] bytes;
				// FileMode.Create overwrites an existing file of the same name, and the text is
				// written as UTF-8 bytes with no byte order mark.
				using(FileStream myStream = new FileStream(m_filepath+filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
				{
					bytes = System.Text.UnicodeEncoding.UTF8.GetBytes(Content.Value);
					myStream.Write(bytes, 0, bytes.Length);
					myStream.Close();
				}
				RegisterStartupScript("PAGE", "window.location.href='fileedit.aspx?path="+path+"&filename="+filename+"';");
			}
		}

		private static bool IsInsideFolder(string basePath, string fullPath)
		{
			// A separator is appended to the root so a sibling such as "C:\site2\x" does not pass
			// as inside "C:\site"; GetFullPath resolves ".." segments first, and the comparison
			// ignores case.
			string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string target = Path.GetFullPath(fullPath);
			return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}
	}
}
