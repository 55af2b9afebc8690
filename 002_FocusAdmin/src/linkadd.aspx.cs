/*
 * Adds a link entry to a sort. ShowPage limits non-founders to the sorts in their group's
 * AdminSorts. Page_Load prepares the form with the sort name, the type list, a suggested display
 * order and a default status. AddAdInfo_Click validates the fields and may store an uploaded image
 * as the logo. It then inserts the link, ties the attachment to the new id and clears the cached
 * link list before redirecting.
 */
using System;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Data;
using Focus.Cache;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class linkadd : AdminPage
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
		protected Focus.Control.RadioButtonList status;
		protected Focus.Control.Button AddAdInfo;

		public int sortid;

		protected override void ShowPage()
		{
			sortid=FNTRequest.GetInt("sortid",0);
			if(!isfounder && !Utils.InArray(sortid.ToString(),usergroupinfo.AdminSorts))
			{
                AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
				return;
			}
		}
        protected void Page_Load(object sender, EventArgs e)
        {
			if(!this.Page.IsPostBack)
			{
				Label1.Text="["+DatabaseProvider.GetInstance().GetSortName(sortid)+"]";
				// Fills the type list with nothing preselected; the display order box is then
				// prefilled from GetLinkMaxDisplayOrder for this sort.
				typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid));
				((TextBox)displayorder).Text=DatabaseProvider.GetInstance().GetLinkMaxDisplayOrder(sortid).ToString();
				// Clicking the upload checkbox runs the page script showdiv().
				allowupload.Attributes.Add("onclick","showdiv();");
				((ListControl)status).SelectedValue= config.Newsstate.ToString();
				// New links start at the site-wide configured news state; users whose group lacks
				// AllowState cannot change it.
				if(!isfounder && usergroupinfo.AllowState != 1)
				{
					((WebControl)status).Enabled = false;
				}
			}
        }

        protected void AddAdInfo_Click(object sender, EventArgs e)
        {
			if (base.CheckCookie())
			{
				// The display-order message appears only when a name is given; with both boxes
				// empty, the name message below is shown instead.
				if(((TextBox)displayorder).Text.Trim()=="" && ((TextBox)name).Text.Trim()!="")
				{
					Alert("显示顺序不能为空");
					return;
				}
				if(((TextBox)name).Text.Trim()=="")
				{
					Alert("名称不能为空");
					return;
				}
				if(((TextBox)url).Text.Trim()=="")
				{
					Alert("链接地址不能为空");
					return;
				}
                
                string _logo = ((TextBox)logo).Text;
                // Builds the filter "[type]='image'", so only image attachment types are accepted
                // for the upload.
                string _attachments = "image";
                int _attachid = 0;

                System.Text.StringBuilder strb = new System.Text.StringBuilder();
                if (!_attachments.Equals(""))
                {
                    strb.Append("[type]='");
                    strb.Append(_attachments);
                    strb.Append("'");
                }

                string AllowExt = Attachments.GetAllowExt(strb.ToString());
                AllowExt = AllowExt.Replace("asp", "");
                if (Attachments.IsPostFile())
                {

                    string strType = Attachments.GetAttachmentTypeArray(strb.ToString());

                    int count = 0;
                    AttachmentInfo[] info = Attachments.SaveRequestFiles(userid, strType, count, config, "uploadfile");
                    if (info != null)
                    {
                        int[] result = Attachments.CreateAttachments(info);
                        _attachid = result[0];
                        // An uploaded image replaces the typed logo text with its path under
                        // "upload/", with backslashes turned into slashes.
                        _logo = "upload/" + info[0].Filename.Replace("\\", "/");
                    }

                }

				LinksInfo _linkinfo=new LinksInfo();
				_linkinfo.Uid=userid;
				_linkinfo.Sortid=sortid;
				_linkinfo.Typeid=Utils.StrToInt(((ListControl)typeid).SelectedValue,0);
				_linkinfo.State=Utils.StrToInt(((ListControl)status).SelectedValue,0);
				_linkinfo.Name=((TextBox)name).Text;
				_linkinfo.Displayorder=Utils.StrToInt(((TextBox)displayorder).Text,0);
				_linkinfo.Url=((TextBox)url).Text;
				_linkinfo.Note=((TextBox)note).Text;
				_linkinfo.Logo= _logo;
                // Stores the attachment id as text, or "" when nothing was uploaded.
                _linkinfo.Attachments = (_attachid == 0 ? "" : _attachid.ToString());

                // A positive return value is used as the new link's id; any other value counts as
                // failure.
                int linkid = Linkss.AddLink(_linkinfo);
                if (linkid > 0)
				{
                    // Linking waits until after the insert because it needs the new link id.
                    if (_attachid > 0)
                    {
                        //更新附件
                        Attachments.UpdateAttachment(_attachid.ToString(), linkid, sortid, 4);
                    }
                    
					// Removes the cached link list so the next read rebuilds it with the new
					// entry.
					FocusCache.GetCacheService().RemoveObject("/Focus/LinksList");
					RegisterStartupScript("PAGE", Utils.Location("linkmanage.aspx?sortid=" + sortid.ToString()));
				}
				else
				{
					Alert("无法更新数据库,请检查输入是否正确");
				}
			}
        }
    }
}
