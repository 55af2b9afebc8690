/*
 * Lets a founder edit a template's about information and rename its folder under templates. On
 * first load the form is filled from the info read in the folder named by m_path, which ShowPage
 * sets from the path query value only for founders. Saving checks the new folder name and the base
 * class, then writes the info into the old folder. It moves the folder when the name differs and
 * sends the browser to templatesgrid.aspx.
 */
namespace  Focus.Admin
{
	using System;
	using System.Data;
	using System.Text;
	using System.IO;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Focus.Config;
	using Focus.Entity;
	using Focus.Common;
	using Focus.Factory;
	using Focus.Control;
	using Focus.TemplateEngine;
	using Focus.Web.UI.Pages;
	using Button = Focus.Control.Button;
	using TextBox = Focus.Control.TextBox;
	using RadioButtonList = Focus.Control.RadioButtonList;

	//模板编辑
	public class templatesconfig : AdminPage
	{
		protected HtmlHead Head1;
		protected HtmlForm Form1;
		protected TextBox name;
		protected TextBox path;
		protected TextBox m_copyright;
		protected TextBox author;
		protected TextBox createdate;
		protected TextBox inherits;
		protected TextBox importnamespace;
		protected TextBox aspxpath;
		protected RadioButtonList istemplatepath;
		protected RadioButtonList buildtype;
		public string m_path;
		protected Button Button1;

		protected override void ShowPage()
		{
			if(!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
			else
				m_path = FNTRequest.GetString("path");
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				TemplateAboutInfo tai = new TemplateAboutInfo();
				// The folder path is webpath plus templates/ plus the folder name, mapped to a
				// disk path.
				tai = FocusTemplates.GetTemplateAboutInfo(Utils.GetMapPath(webpath + "templates/" + m_path + "/"));
				path.Text = m_path;
				name.Text = tai.name;
				m_copyright.Text = tai.copyright;
				author.Text = tai.author;
				createdate.Text = tai.createdate;
				inherits.Text = tai.inherits;
				importnamespace.Text = tai.importnamespace;					
				aspxpath.Text = tai.aspxpath;
				istemplatepath.SelectedValue = tai.istemplatepath.ToString();
				buildtype.SelectedValue = tai.buildtype.ToString();
			}
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// Tested against the untrimmed text, so leading or trailing spaces fail the match
				// even though the empty check trims.
				string regex = @"^[a-zA-Z0-9_\w]+$";
				if(path.Text.Trim() == "")
				{
					Alert("登录名不能为空。");
				}
				else if(!System.Text.RegularExpressions.Regex.IsMatch(path.Text,regex,System.Text.RegularExpressions.RegexOptions.IgnoreCase))
				{
					Alert("模板存放路径只能由数字、字母、下划线组成。");
				}
				else if(inherits.Text.Trim() == "")
				{
					Alert("基础类库不能为空。");
				}
				else
				{
					TemplateAboutInfo tai = new TemplateAboutInfo();
					tai.name = name.Text;
					tai.copyright = m_copyright.Text;
					tai.author = author.Text;
					tai.createdate = createdate.Text;
					tai.inherits = inherits.Text;
					tai.importnamespace = importnamespace.Text;					
					tai.aspxpath = aspxpath.Text;
					tai.istemplatepath = Utils.StrToInt(istemplatepath.SelectedValue,1);
					tai.forver = Utils.GetAssemblyVersion();
					tai.buildtype = Utils.StrToInt(buildtype.SelectedValue,0);//编译类型
					// Written before the move, so the saved info lands in the old folder and
					// travels with it when the folder is renamed.
					FocusTemplates.CreateTemplateAboutInfo(m_path,tai);
					// Case-insensitive compare: changing only letter case, such as Blue to blue,
					// leaves the folder where it is.
					if(m_path.ToLower() != path.Text.ToLower())
					{
						DirectoryInfo d = new DirectoryInfo(Utils.GetMapPath(webpath + "templates/" + m_path + "/"));
						// DirectoryInfo.MoveTo throws an IOException when the target folder
						// already exists, which would stop the handler after the info was already
						// saved.
						d.MoveTo(Utils.GetMapPath(webpath + "templates/" + path.Text.Trim() + "/"));
					}
					RegisterStartupScript( "PAGE", Utils.Location( "templatesgrid.aspx" ) );
				}
			}
		}				
	}
}
