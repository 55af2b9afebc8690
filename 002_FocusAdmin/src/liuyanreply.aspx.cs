/*
 * Shows one guestbook message for an admin to reply to, and saves the reply, its type and its
 * review state. ShowPage reads sortid and the message record from the query string and stops users
 * who lack rights to that sort. Page_Load fills the labels from the record on first load, and
 * Button1_Click writes the edited fields back and returns to the list page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Cache;
using Focus.Entity;
using Focus.Web.UI;
using Focus.Web.UI.WebControls;
using Focus.Control;
using System.Web.UI.HtmlControls;

namespace Focus.Admin
{
	public class liuyanreply : Focus.Web.UI.Pages.AdminPage
	{
		public int sortid;
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected Focus.Control.DropDownList typeid;
		protected System.Web.UI.WebControls.Label Username;
		protected System.Web.UI.WebControls.Label name;
		protected System.Web.UI.WebControls.Label phone;
		protected System.Web.UI.WebControls.Label title;
		protected System.Web.UI.WebControls.Label note;
		protected System.Web.UI.WebControls.Label postdatetime;
		protected System.Web.UI.WebControls.Label Ip;
		protected System.Web.UI.WebControls.Label address;
		protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
		protected HtmlTextArea Content;
		protected Focus.Control.RadioButtonList status;
		protected Focus.Control.Button Button1;

		private LiuyanInfo _liuyaninfo;

		protected override  void ShowPage()
		{
			sortid = FNTRequest.GetInt("sortid", 0);
			_liuyaninfo = global::Focus.Factory.Liuyans.GetLiuyanInfo(FNTRequest.GetInt("id", 0));
			// Founders always pass; others need sortid listed in AdminSorts and, when the record
			// exists, a matching Sortid: with sortid=3 and record Sortid=5 access is refused.
			if (!isfounder && (!Utils.InArray(sortid.ToString(),usergroupinfo.AdminSorts) || (_liuyaninfo != null && _liuyaninfo.Sortid != sortid)) )
			{
			  	this.AddMsgLine("对不起，您没有权限。");
				this.SetShowClose(false);
		       	this.ShowMessage(msgbox_text);
				return;
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			if (! this.Page.IsPostBack)
			{
			  	//初始化页面
				LiuyanInfo _Info=new LiuyanInfo();
				// The record loaded by ShowPage replaces the fresh instance, so every field below
				// comes from the stored message.
				_Info=_liuyaninfo;
				Label1.Text="["+DatabaseProvider.GetInstance().GetSortName(sortid)+"]";
				typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid),_Info.Typeid.ToString());
				Username.Text=_Info.UserName;
				name.Text=_Info.Name;
				phone.Text=_Info.Phone;
				title.Text=_Info.Title;
				note.Text=_Info.Content;
				postdatetime.Text=_Info.Postdatetime;
				Ip.Text=_Info.Ip;
				// Address parts from the IP lookup are joined by "|", which is shown as spaces.
				address.Text=global::Focus.Factory.IpSearch.GetAddressWithIP(_Info.Ip).Replace("|"," ");
				Content.Value=_Info.Reply;
				
				status.SelectedValue =_Info.State.ToString();
				// Only founders or groups with AllowState 1 may change the review state.
				if ((! isfounder) && usergroupinfo.AllowState!=1)
				{
					status.Enabled = false;
				}
			}
		}

		protected void Button1_Click(object sender, EventArgs e)
		{
			// Only Typeid, Reply, State and Id are set; the id is read again from the query
			// string, and dropdown or radio values that are not numbers give 0.
			LiuyanInfo _Info=new LiuyanInfo();
			_Info.Typeid=Utils.StrToInt(typeid.SelectedValue,0);
			_Info.Reply=Content.Value;
			_Info.State=Utils.StrToInt(status.SelectedValue,0);
			_Info.Id=FNTRequest.GetInt("id", 0);
			DatabaseProvider.GetInstance().UpdateReply(_Info);
			RegisterStartupScript("PAGE", "window.location.href='liuyanmanage.aspx?sortid="+sortid.ToString()+"';");
		}
	}
}
