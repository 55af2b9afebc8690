/*
 * Edits the URL of one sort, chosen by the sortid query value. The first load fills the text box
 * from Sorts. The button saves the text and reloads the page with the same sortid, or shows an
 * alert if the update fails. ShowPage applies the same founder or AdminSort check as the sort tree
 * page.
 */
using System;
using System.Web;
using System.Data;
using Focus.Common;
using Focus.Factory;
using Focus.Web;
using Focus.Config;
using Focus.Control;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
public class sorturlmanage : AdminPage
{
	protected System.Web.UI.HtmlControls.HtmlHead Head1;

	protected System.Web.UI.HtmlControls.HtmlForm form1;

	protected Focus.Control.TextBox sorturl;

	protected Focus.Control.Button Button1;


	protected override void ShowPage()
	{
		//检查权限
		if ( !isfounder && usergroupinfo.AdminSort != 1)
		{
			this.AddMsgLine("对不起，您没有权限。");
			this.SetShowClose(false);
			this.ShowMessage(msgbox_text);
		
		}
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		if(!this.Page.IsPostBack )
		{
			// Filled only on the first load, so a postback keeps the text the user typed.
			this.sorturl.Text = Sorts.GetSortUrl(FNTRequest.GetInt("sortid", 0));
		}
		
	}

	

	protected void Button1_Click(object sender, System.EventArgs e)
	{
		
		// Both the update and the reload use the sortid from the query string, which defaults to 0
		// when missing.
		if(Sorts.UpdateSortUrl(FNTRequest.GetInt("sortid", 0),this.sorturl.Text))
		{
			RegisterStartupScript("PAGE", Utils.Location("sorturlmanage.aspx?sortid="+FNTRequest.GetInt("sortid", 0).ToString()));
        }
		else 
		{
			this.Alert("无法更新数据库,请检查输入是否正确");
		}
	}
}
}
