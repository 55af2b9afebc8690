/*
 * Maintains one introduction record per sort, keyed by the "sortid" query value. ShowPage limits
 * non-founders to the sorts in their group's AdminSorts. Page_Load loads any existing record into
 * the form. AddAnnounceInfo_Click inserts or updates the record, links its attachments and picks a
 * default image, then reloads this page.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Data;
using System.Data;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class instrmanage : AdminPage
    {
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected Focus.Control.TextBox title;
		protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
		protected System.Web.UI.HtmlControls.HtmlTextArea Content;
		protected System.Web.UI.HtmlControls.HtmlTextArea introdution;
		protected System.Web.UI.HtmlControls.HtmlInputHidden DefaultPic;
		protected Focus.Control.Button AddAnnounceInfo;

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
                Label1.Text = Sorts.GetSortName(sortid);
				// Looks the introduction up by sortid; a null result leaves the form empty for a
				// first entry.
				InstrInfo _instr=Instrs.GetInstrInfo(sortid);
				if(_instr!=null)
				{
					((TextBox)title).Text=_instr.Title;
					DefaultPic.Value=_instr.Img;
					Content.Value=_instr.Content;
					introdution.Value=_instr.Introdution;
					attachments.Value=_instr.Attachments;
				}
			}
        }

        protected void AddAnnounceInfo_Click(object sender, EventArgs e)
        {
			string _defaultpic=DefaultPic.Value.Trim();

			InstrInfo _instrinfo= new InstrInfo();
			// Title and Content are read from the raw request values by name, not from the
			// controls.
			_instrinfo.Title=FNTRequest.GetString("title");
			_instrinfo.Img=_defaultpic;
			_instrinfo.Content=FNTRequest.GetString("Content");
			_instrinfo.Introdution=introdution.Value;
			_instrinfo.Attachments=attachments.Value;
			_instrinfo.Sortid=sortid;
			// Inserts when the sort has no introduction yet and updates otherwise, so each sort
			// keeps a single record.
			if(!Instrs.IsInstrExist(sortid))
			{
				DatabaseProvider.GetInstance().AddInstr(_instrinfo);
			}
			else
			{
				DatabaseProvider.GetInstance().UpdateInstr(_instrinfo);
			}
			// The sort id serves as both the record id and the sort id when linking attachments.
			Attachments.UpdateAttachment(attachments.Value,sortid,sortid,7);
			if(_defaultpic=="")
			{
				//更新栏目所属图片
				string img=Attachments.GetFirstImageAttachByTid(sortid);
				if(img != "")
				{
					Instrs.UpdateInstrImg(img,sortid);
				}
			}


			// Reloads this page for the same sort so the saved values are shown.
			RegisterStartupScript("PAGE", Utils.Location("instrmanage.aspx?sortid=" + sortid.ToString()));
        }
    }
}
