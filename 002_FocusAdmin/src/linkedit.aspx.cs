/*
 * Edits a link record chosen by "id" in the sort "sortid", with an optional logo image upload.
 * ShowPage loads the record into _iteminfo and refuses users who lack the sort or whose record
 * belongs to another sort. Page_Load fills the form on first load. AddAdInfo_Click validates the
 * form and saves any uploaded image as a new attachment whose path becomes the logo. It then
 * updates the record, replaces the old attachment with the new one and clears the link cache.
 */
using System;
using System.Text;
using Focus.Cache;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;
using Focus.Data;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// linkedit 的摘要说明。
	/// </summary>
	public class linkedit : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label Label1;

		protected Focus.Control.TextBox name;
		protected Focus.Control.DropDownList typeid;
		protected Focus.Control.TextBox displayorder;
		protected Focus.Control.TextBox url;
		protected Focus.Control.TextBox note;
		protected Focus.Control.TextBox logo;
		protected System.Web.UI.WebControls.CheckBox allowupload;
		protected System.Web.UI.WebControls.FileUpload uploadfile;
		protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
		protected Focus.Control.RadioButtonList status;

		protected Focus.Control.Button AddAdInfo;

        public int sortid = 0;
		/// <summary>
		/// Record as loaded in ShowPage; the click handler reads its old attachment ids from here
		/// before saving.
		/// </summary>
		private LinksInfo _iteminfo;

		#region 显示页面
		protected override void ShowPage()
		{
			sortid=FNTRequest.GetInt("sortid",0);
			_iteminfo = Linkss.GetLinksInfo(FNTRequest.GetInt("id",0));
			// Non-founders are refused when the sort is not theirs or when the record's own sort
			// differs from the requested one; a record that cannot be found skips the second test.
			if(!this.isfounder && (!Utils.InArray(sortid.ToString(),this.usergroupinfo.AdminSorts) || (_iteminfo != null && _iteminfo.Sortid != sortid)))
			{
				AddMsgLine("对不起，您没有权限。");
				this.SetShowClose(false);
				this.ShowMessage(this.msgbox_text, 0);
			}
		}
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				this.Label1.Text = "["+DatabaseProvider.GetInstance().GetSortName(sortid)+"]";
				
				// Ticking the upload box runs a client script that shows the upload area.
				this.allowupload.Attributes.Add("onclick","showdiv();");
 
				LinksInfo info = new LinksInfo();
				info=Linkss.GetLinksInfo(FNTRequest.GetInt("id",0));

				this.typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid),info.Typeid.ToString());
				this.status.SelectedValue=info.State.ToString();
				if(!this.isfounder && this.usergroupinfo.AllowState != 1)
				{
					this.status.Enabled = false;
				}
				this.displayorder.Text = info.Displayorder.ToString();
				this.name.Text = info.Name;
				this.logo.Text = info.Logo;
				this.attachments.Value=info.Attachments;
				this.url.Text = info.Url;
				this.note.Text = info.Note;
			}
		}

		protected void AddAdInfo_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// Display order is only required when a name is given; an empty name falls through
				// to the name check below.
				if(this.displayorder.Text.Trim()=="" && this.name.Text.Trim()!="")
				{
					Alert("显示顺序不能为空");
					return;
				}
				if(this.name.Text.Trim()=="")
				{
					Alert("名称不能为空");
					return;
				}
				if(this.url.Text.Trim()=="")
				{
					Alert("链接地址不能为空");
					return;
				}

				string logo=this.logo.Text;
				// Uploads are limited to the "image" attachment type; the value is fixed, so the
				// filter below is always built.
				string sortidstr="image";
				int createid=0;
				#region 上传文件
				StringBuilder SearchString=new StringBuilder();
				if(!sortidstr.Equals(""))
				{
					// Builds a filter such as "[type]='image'" for the attachment-type lookups.
					SearchString.Append("[type]='");
					SearchString.Append(sortidstr);
					SearchString.Append("'");
				}
				string strUploadFileType=Attachments.GetAllowExt(SearchString.ToString()).Replace("asp","");
				bool isUpload=false;
				// Upload handling runs only when the request actually carries a posted file.
				if(Attachments.IsPostFile())
				{
					isUpload=true;
				}
                if (isUpload)
				{
					string AttachmentTypeArray= Attachments.GetAttachmentTypeArray(SearchString.ToString());
					int degight=0;//水印
					// Saves the "uploadfile" field under the user's id with watermark option 0; a
					// null result means nothing was saved.
					AttachmentInfo[] attachinfo=Attachments.SaveRequestFiles(this.userid,AttachmentTypeArray,degight,this.config,"uploadfile");
					if (attachinfo!=null)
					{
						int[] intReids=Attachments.CreateAttachments(attachinfo);
						// Only the first saved file is used: its new attachment id is kept and its
						// path becomes the logo.
						createid=intReids[0];
						// Backslashes become forward slashes for a web path, e.g. "img\a.png"
						// becomes "upload/img/a.png".
						logo="upload/"+attachinfo[0].Filename.Replace("\\","/");
					}
				}
				#endregion

				LinksInfo info = new LinksInfo();
				info.State = Utils.StrToInt(this.status.SelectedValue,0);
				info.Typeid = Utils.StrToInt(this.typeid.SelectedValue,0);
				info.Name = this.name.Text;
				info.Displayorder = Utils.StrToInt(this.displayorder.Text,0);
				info.Url = this.url.Text;
				info.Note = this.note.Text;
				info.Logo = logo;
				// A new upload replaces the attachment list with its single id; otherwise the
				// hidden field's value is kept.
				info.Attachments = (createid==0)?this.attachments.Value:createid.ToString();

				info.Id = FNTRequest.GetInt("id",0);
				try
				{
					// The old attachment ids are taken before the update; a null list is treated
					// as empty.
					string oldattachments = _iteminfo.Attachments ?? "";
					DatabaseProvider.GetInstance().UpdateLinksInfo(info);
					if (createid > 0)
					{
						// The new attachment is bound to this link under category 4, and only then
						// are the old attachments deleted.
						Attachments.UpdateAttachment(createid.ToString(), info.Id, sortid, 4);
						if (oldattachments.Trim() != "")
						{
							Attachments.DeleteAttachment(oldattachments.Trim());
						}
					}
					FocusCache.GetCacheService().RemoveObject("/Focus/LinksList");
					RegisterStartupScript("PAGE", Utils.Location("linkmanage.aspx?sortid="+sortid.ToString()));
				}
				catch
				{
					Alert("无法更新数据库,请检查输入是否正确");
				}
			}
		}
	}
}
