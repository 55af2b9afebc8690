/*
 * Edits an existing advertisement chosen by the "id" query value, within the sort given by
 * "sortid". ShowPage fills sortid and blocks users who may not manage that sort. On first load,
 * Page_Load copies the stored record into the form. AddAdInfo_Click validates the form, checks the
 * stored record's sort against the user's sorts, and writes a new AdvsInfo with the same Id back
 * to the database. It then links attachments, clears the advert caches and redirects to the manage
 * list.
 */
using System;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;
using Focus.Data;
using Focus.Cache;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// advsedit 的摘要说明。
	/// </summary>
	public class advsedit : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label Label1;

		protected Focus.Control.TextBox title;
		protected Focus.Control.DropDownList typeid;
		protected Focus.Control.TextBox displayorder;
		protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
		protected System.Web.UI.HtmlControls.HtmlTextArea Content;
		protected System.Web.UI.HtmlControls.HtmlInputHidden DefaultPic;
		protected Focus.Control.TextBox url;
		protected System.Web.UI.WebControls.CheckBox allowdatetime;
		protected Focus.Control.Calendar starttime;
		protected Focus.Control.Calendar endtime;
		protected Focus.Control.RadioButtonList status;

		protected Focus.Control.Button AddAdInfo;

        /// <summary>
        /// Set from the query string in ShowPage; later handlers read this field, so it stays 0 if
        /// ShowPage has not run first.
        /// </summary>
        public int sortid = 0;

		#region 显示页面
		protected override void ShowPage()
		{
			sortid=FNTRequest.GetInt("sortid",0);
			// Founders pass every check; other users need the requested sortid in their AdminSorts
			// list.
			if(!this.isfounder && !Utils.InArray(sortid.ToString(),this.usergroupinfo.AdminSorts))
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
				// Shows the sort's name in brackets, e.g. "[Banners]", above the form.
				this.Label1.Text = "["+DatabaseProvider.GetInstance().GetSortName(sortid)+"]";
	 
				this.allowdatetime.Attributes.Add("onclick","showdatetimes();");

				AdvsInfo info = new AdvsInfo();
				info=Advss.GetAdvsInfo(FNTRequest.GetInt("id",0));
				// Fills the type list for this sort and preselects the record's current type id.
				this.typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid),info.Typeid.ToString());
			
				this.title.Text = info.Title;
				this.displayorder.Text = info.Displayorder.ToString();
				this.Content.Value = info.Code; 
				this.DefaultPic.Value=info.Img;

				this.url.Text = info.Url;

				this.allowdatetime.Checked = (info.Allowdatetime==1?true:false);
				// A stored start time containing "1900" means no start date, so the calendar is
				// left empty rather than showing that year.
				if(info.Starttime.IndexOf("1900")<0)
				{
					this.starttime.SelectedDate = System.Convert.ToDateTime(info.Starttime);
				}
				// An end time containing "1900" or "2555" means no end date, which mirrors the
				// placeholders written on save.
				if(info.Endtime.IndexOf("1900")<0 && info.Endtime.IndexOf("2555")<0)
				{
					this.endtime.SelectedDate = System.Convert.ToDateTime(info.Endtime);
				}
				this.attachments.Value=info.Attachments;
				this.status.SelectedValue=info.State.ToString();
				// Users whose group lacks AllowState 1 see the status but cannot change it; a
				// disabled list keeps its loaded value.
				if(!this.isfounder && this.usergroupinfo.AllowState != 1)
				{
					this.status.Enabled = false;
				}
			}
		}

		protected void AddAdInfo_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// Both dates are turned into strings first because the checks and stored fields
				// below work on text, looking for "1900".
				string starttimestr = this.starttime.SelectedDate.ToString();
				string endtimestr = this.endtime.SelectedDate.ToString();
				
				if(this.title.Text.Trim()=="")
				{
					Alert("广告标题不能为空");
					return;
				}
				if(this.displayorder.Text.Trim()=="")
				{
					Alert("显示顺序不能为空");
					return;
				}
				if(this.allowdatetime.Checked)
				{
					// The order check only runs when the date limit is on and both calendars hold
					// a real date; an empty calendar skips it.
					if(starttimestr.IndexOf("1900")<0 && endtimestr.IndexOf("1900")<0)
					{
						if(Convert.ToDateTime(this.starttime.SelectedDate.ToString())>=Convert.ToDateTime(this.endtime.SelectedDate.ToString()))
						{
							Alert("生效时间应该早于结束时间");
							return;
						}
					}
				}
				int advsid = FNTRequest.GetInt("id",0);
				AdvsInfo oldinfo = Advss.GetAdvsInfo(advsid);
				// Permission is checked against the sort of the record as stored, read again by
				// id, not against the sortid in the query.
				if(!this.isfounder && !Utils.InArray(oldinfo.Sortid.ToString(),this.usergroupinfo.AdminSorts))
				{
					Alert("对不起，您没有权限。");
					return;
				}
				string filepath = this.DefaultPic.Value.Trim();

				AdvsInfo info = new AdvsInfo();
				info.Uid = this.userid;
				info.Sortid = FNTRequest.GetInt("sortid",0);
				info.Typeid = Utils.StrToInt(this.typeid.SelectedValue,0);
				info.Displayorder = Utils.StrToInt(this.displayorder.Text,0);
				info.Title = this.title.Text;
				// The parameter type is always saved as "code", so the Content text is stored as
				// the ad's code.
				info.Parameters = "code";
				info.Code = this.Content.Value;
				info.Img=filepath;
				info.Url = this.url.Text;
				info.Allowdatetime = this.allowdatetime.Checked?1:0;
				// An unset start is saved as "1900-1-1" and an unset end as "2555-1-1", the
				// placeholders that Page_Load skips when loading.
				info.Starttime = starttimestr.IndexOf("1900")>=0?"1900-1-1":starttimestr;
				info.Endtime = endtimestr.IndexOf("1900")>=0?"2555-1-1":endtimestr;
				info.Attachments = this.attachments.Value;
				info.State =Utils.StrToInt(this.status.SelectedValue,0);
				info.Id = advsid;

				try
				{
					DatabaseProvider.GetInstance().UpdateAdvsInfo(info);

					// Binds the listed attachment ids to this advert under category 6 in this
					// sort.
					Attachments.UpdateAttachment(this.attachments.Value, advsid,sortid, 6);

					// With no picture chosen, the first image attachment of the advert, if any,
					// becomes its picture.
					if(filepath=="")
					{
						string firstimgattch = Attachments.GetFirstImageAttachByTid(advsid);
						if(firstimgattch!="")
						{
							Advss.UpdateAdvsImg(firstimgattch,advsid);
						}
					}
					// Drops the cached advert list and resets the image-news cache so the change
					// shows on the site.
					FocusCache.GetCacheService().RemoveObject("/Focus/AdvsList");
					AdminCaches.ReSetImagesNews();
					RegisterStartupScript("PAGE", Utils.Location("advsmanage.aspx?sortid="+sortid.ToString()));
				}    
				catch
				{
					Alert("无法更新数据库，请检查输入是否正确");
				}
			}
		}
	}
}
