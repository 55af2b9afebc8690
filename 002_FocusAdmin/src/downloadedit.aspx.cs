/*
 * Edits an existing download record chosen by the "id" and "sortid" query values. ShowPage refuses
 * a non-founder who may not administer the sort or whose record belongs to another sort. Page_Load
 * fills the form from the stored record on the first request only. Button1_Click rebuilds the
 * record from the posted form, and an uploaded file can replace the first download link. It then
 * writes the update, links the attachments, may pick a default image and redirects to the manage
 * list. Only ShowPage assigns the shared sortid field; the other handlers read it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Entity;
using Focus.Data;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class downloadedit : AdminPage
    {
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected Focus.Control.TextBox softname;
		protected Focus.Control.DropDownList typeid;
		protected Focus.Control.TextBox keyword;
		protected Focus.Control.TextBox share;
		protected Focus.Control.TextBox system;
		protected Focus.Control.TextBox star;
		protected Focus.Control.TextBox filesize;
		protected Focus.Control.TextBox download1;
		protected System.Web.UI.WebControls.FileUpload uploadfile;
		protected Focus.Control.TextBox download2;
		protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
		protected System.Web.UI.HtmlControls.HtmlTextArea Content;
		protected System.Web.UI.HtmlControls.HtmlInputHidden DefaultPic;
		protected Focus.Control.RadioButtonList firstindex;
		protected Focus.Control.TextBox postdatetime;
		protected Focus.Control.RadioButtonList status;
		protected Focus.Control.Button Button1;

		/// <summary>
		/// Category id from the query string; Page_Load and Button1_Click use it for the label,
		/// type list, attachment linking and redirect.
		/// </summary>
		public int sortid;

		protected override void ShowPage()
		{
			sortid=FNTRequest.GetInt("sortid",0);
			DownLoadInfo _iteminfo = DownLoads.GetDownLoadInfo(FNTRequest.GetInt("id",0));
			// Founders skip the check. Others are refused when sortid is not in their group's
			// AdminSorts, or when the record exists but lives in another sort. For example,
			// sortid=3 with a record whose Sortid is 5 is refused even if sort 3 is allowed, so
			// changing the sort id in the query cannot reach another sort's item.
			if(!isfounder && (!Utils.InArray(sortid.ToString(),usergroupinfo.AdminSorts) || (_iteminfo != null && _iteminfo.Sortid != sortid)))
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
				DownLoadInfo _downinfo=new DownLoadInfo();
				_downinfo=DownLoads.GetDownLoadInfo(FNTRequest.GetInt("id",0));
				Label1.Text="["+DatabaseProvider.GetInstance().GetSortName(sortid)+"]";
				((WebControl)postdatetime).Attributes["onfocus"]="WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";
				((TextBox)softname).Text = _downinfo.Softname;
				((TextBox)star).Text = _downinfo.Star.ToString();
				((TextBox)keyword).Text= _downinfo.Keyword;
				((TextBox)share).Text = _downinfo.Share;
				((TextBox)system).Text = _downinfo.System;
				((TextBox)filesize).Text = _downinfo.FileSize;
				((TextBox)download1).Text= _downinfo.Download1;
				((TextBox)download2).Text = _downinfo.Download2;
				// Loads this sort's types into the dropdown and preselects the record's current
				// Typeid.
				typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid), _downinfo.Typeid.ToString());
				Content.Value = _downinfo.Note;
				((TextBox)postdatetime).Text= _downinfo.Postdatetime;
				DefaultPic.Value = _downinfo.Img;
				((ListControl)firstindex).SelectedValue= _downinfo.Firstindex.ToString();
				attachments.Value = _downinfo.Attachments;
				((ListControl)status).SelectedValue= _downinfo.State.ToString();
				// Users whose group lacks AllowState see the status but cannot change it; founders
				// always can.
				if(!isfounder && usergroupinfo.AllowState != 1)
				{
					((WebControl)status).Enabled = false;
				}
			}
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
			// Nothing is saved unless CheckCookie passes.
			if (base.CheckCookie())
			{
				//标题为空
				if(((TextBox)softname).Text.Trim()=="")
				{
					Alert("下载标题不能为空");
				}
				else
				{
                    int _id=FNTRequest.GetInt("id",0);
					string _download=((TextBox)download1).Text;
					string _filesize=((TextBox)filesize).Text;

                    // Fixed attachment type, which builds the filter "[type]='File'" below, so the
                    // emptiness test always passes.
                    string _attachments = "File";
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

                        // Allowed file types for "File" attachments, which SaveRequestFiles
                        // applies to the "uploadfile" input.
                        string strType = Attachments.GetAttachmentTypeArray(strb.ToString());

                        int count = 0;
                        AttachmentInfo[] info = Attachments.SaveRequestFiles(userid,strType,count,config,"uploadfile");
                        // A null result means no file was saved, so the typed download link and
                        // the attachment list are kept as posted.
                        if (info != null)
                        {
                            // Only the first saved file's id and name are used.
                            int[] result = Attachments.CreateAttachments(info);
                            _attachid = result[0];
                            // An uploaded file overrides the typed Download1; a Filename of
                            // "soft\a.zip" becomes "upload/soft/a.zip".
                            _download = "upload/" + info[0].Filename.Replace("\\", "/");
                            // Appends the new id to the comma list: "" becomes "12", and "5,7"
                            // becomes "5,7,12".
                            attachments.Value = attachments.Value.Trim() == "" ? _attachid.ToString() : attachments.Value + "," + _attachid;
                        }
                        
                    }
					string _defaultpic=DefaultPic.Value.Trim();

					DownLoadInfo _downinfo=new DownLoadInfo();
					// Sortid is read from the request again rather than copied from the stored
					// record.
					_downinfo.Sortid=FNTRequest.GetInt("sortid",0);
					_downinfo.Typeid=Utils.StrToInt(((ListControl)typeid).SelectedValue,0);
					_downinfo.Softname=((TextBox)softname).Text;
					// Poster is the current admin's real name, or the username when the real name
					// is empty.
					_downinfo.Poster= (realname=="" ? username : realname);
					_downinfo.Share=((TextBox)share).Text;
					_downinfo.System=((TextBox)system).Text;
					// Star text that StrToInt cannot turn into a number gives its default of 1;
					// type, first-index and state default to 0.
					_downinfo.Star=Utils.StrToInt(((TextBox)star).Text,1);
					_downinfo.Keyword=((TextBox)keyword).Text;
					_downinfo.FileSize=_filesize;
					_downinfo.Download1=_download;
					_downinfo.Download2=((TextBox)download2).Text;
					// An empty date box stamps the current time; otherwise GetStandardDateTime
					// normalises the typed text.
					_downinfo.Postdatetime= (((TextBox)postdatetime).Text=="" ? Utils.GetDateTime() : Utils.GetStandardDateTime(((TextBox)postdatetime).Text));
					_downinfo.Note=Content.Value;
					_downinfo.Img=_defaultpic;
					_downinfo.Firstindex=Utils.StrToInt(((ListControl)firstindex).SelectedValue,0);
					_downinfo.Attachments=attachments.Value;
					_downinfo.State=Utils.StrToInt(((ListControl)status).SelectedValue,0);
					_downinfo.Id=_id;
					if(DownLoads.UpdateDownLoad(_downinfo))
					{
						// Attachments are linked to the record by its id and sortid only after the
						// update succeeds.
						Attachments.UpdateAttachment(attachments.Value,_id,sortid,9);
						// When no default picture was chosen, this record's first image
						// attachment, if it has one, becomes its image.
						if(_defaultpic=="")
						{
							//更新栏目所属图片
							string img=Attachments.GetFirstImageAttachByTid(_id);
							if(img != "")
							{
								DownLoads.UpdateDownLoadImg(img,_id);
							}
						}
						// On success the browser returns to the manage list for the same sort.
						RegisterStartupScript("PAGE", Utils.Location("downloadmanage.aspx?sortid=" + sortid.ToString()));
					}
					else
					{
						Alert("无法更新数据库,请检查输入是否正确");
					}
				}
			}
        }

    }
}
