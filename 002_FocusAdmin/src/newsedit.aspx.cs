/*
 * Edits an existing news article named by the "id" query value within the "sortid" sort. ShowPage
 * refuses non-founders who neither administer the sort nor may post, and refuses everyone but
 * founders when the article sits in a different sort. Page_Load copies the stored article into the
 * form and disables each flag the user's group may not set. Button1_Click writes the form back
 * into the _newsinfo field and sets the audit data and state according to the user's permissions.
 * It then updates the article, links attachments, may set a default image and refreshes the
 * image-news cache.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Focus.Common;
using Focus.Entity;
using Focus.Data;
using Focus.Factory;
using Focus.Cache;
using Focus.TemplateEngine;
using Focus.Config;
using Focus.UrlRewrite;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class newsedit : AdminPage
    {
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected Focus.Control.TextBox title;
		protected System.Web.UI.HtmlControls.HtmlInputHidden d_color;
		protected Focus.Control.DropDownList typeid;
		protected System.Web.UI.WebControls.CheckBox isrec;
		protected System.Web.UI.WebControls.CheckBox istop;
		protected System.Web.UI.WebControls.CheckBox isfocus;
		protected System.Web.UI.WebControls.CheckBox isnews;
		protected System.Web.UI.WebControls.CheckBox isimgnews;
		protected System.Web.UI.WebControls.CheckBox isindex;
		protected System.Web.UI.WebControls.CheckBox allowcomment;
		protected Focus.Control.TextBox keyword;
		protected Focus.Control.TextBox otherurl;
		protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
		protected System.Web.UI.HtmlControls.HtmlTextArea Content;
		protected System.Web.UI.HtmlControls.HtmlTextArea introdution;
		protected System.Web.UI.HtmlControls.HtmlInputHidden DefaultPic;
		protected Focus.Control.TextBox res;
		protected Focus.Control.TextBox author;
		protected Focus.Control.TextBox postdatetime;
		protected Focus.Control.TextBox editor;
		protected System.Web.UI.WebControls.Label Label2;
		protected Focus.Control.RadioButtonList status;
		protected Focus.Control.Button Button1;
       
		/// <summary>
		/// Assigned only in ShowPage from the query string; Button1_Click uses it for attachment
		/// linking and the redirect.
		/// </summary>
		public int sortid;

		protected override void ShowPage()
		{
			sortid=FNTRequest.GetInt("sortid",0);
			NewsInfo _iteminfo = NewsFactory.GetNewsInfo(FNTRequest.GetInt("id",0));
			// A non-founder gets in if sortid is in AdminSorts or AllowPost is 1, but is refused
			// whenever the article exists in another sort. For example, sortid=2 with an article
			// whose Sortid is 4 is refused regardless of those rights.
			if(!isfounder && ((!Utils.InArray(sortid.ToString(),usergroupinfo.AdminSorts) && usergroupinfo.AllowPost!=1) || (_iteminfo != null && _iteminfo.Sortid != sortid)))
			{
                AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text, MessageBoxType.MsgboxType1);
				return;
			}
		}
        /// <summary>
        /// Filled from the database only on the first load. A postback gets a new page instance, so
        /// there it is a fresh NewsInfo holding only what Button1_Click assigns.
        /// </summary>
        public NewsInfo _newsinfo = new NewsInfo();
        protected void Page_Load(object sender, EventArgs e)
        {
			if(!this.Page.IsPostBack)
			{
				_newsinfo=NewsFactory.GetNewsInfo(FNTRequest.GetInt("id",0));
				// The label uses the article's own Sortid, while the type list below uses the
				// query sortid.
				Label1.Text="["+DatabaseProvider.GetInstance().GetSortName(_newsinfo.Sortid)+"]";

				((WebControl)postdatetime).Attributes["onfocus"]="WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";
				
				((TextBox)title).Text = _newsinfo.Title;
				d_color.Value = _newsinfo.Color;
				DefaultPic.Value = _newsinfo.Img;
				typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(FNTRequest.GetInt("sortid",0)), _newsinfo.Typeid.ToString());
				((TextBox)keyword).Text= _newsinfo.Keywords;
				((TextBox)otherurl).Text = _newsinfo.Otherurl;
				attachments.Value = _newsinfo.Attachments;
				Content.Value = _newsinfo.Content;
				introdution.Value = _newsinfo.Introdution;
				((TextBox)res).Text = _newsinfo.Res;
				((TextBox)author).Text = _newsinfo.Author;
				((TextBox)postdatetime).Text = _newsinfo.Postdatetime;
				((TextBox)editor).Text = _newsinfo.Editor;
				attachments.Value = _newsinfo.Attachments;
				((ListControl)status).SelectedValue= _newsinfo.State.ToString();
				if(!isfounder && usergroupinfo.AllowState != 1)
				{
					((WebControl)status).Enabled = false;
				}

				// A stored flag of 1 checks its box; any other value leaves it unchecked.
				isrec.Checked = (_newsinfo.IsRec == 1 ? true : false);
				istop.Checked = (_newsinfo.IsTop == 1 ? true : false);
				isfocus.Checked = (_newsinfo.IsFocus == 1 ? true : false);
				isnews.Checked = (_newsinfo.IsNews == 1 ? true : false);
				isimgnews.Checked = (_newsinfo.IsImgnews == 1 ? true : false);
				isindex.Checked = (_newsinfo.IsIndex == 1 ? true : false);
				allowcomment.Checked = (_newsinfo.AllowComment == 1 ? true : false);
				// Each flag box is locked unless the user is a founder or the matching group
				// permission is 1; the comment box follows AdminComment.
				if(!isfounder && usergroupinfo.AllowRec != 1)
				{
					isrec.Enabled = false;
				}
				if(!isfounder && usergroupinfo.AllowTop != 1)
				{
					istop.Enabled = false;
				}
				if(!isfounder && usergroupinfo.AllowFocus != 1)
				{
					isfocus.Enabled = false;
				}
				if(!isfounder && usergroupinfo.AllowNews != 1)
				{
					isnews.Enabled = false;
				}
				if(!isfounder && usergroupinfo.AllowImgnews != 1)
				{
					isimgnews.Enabled = false;
				}
				if(!isfounder && usergroupinfo.AllowIndex != 1)
				{
					isindex.Enabled = false;
				}
				if(!isfounder && usergroupinfo.AdminComment != 1)
				{
					allowcomment.Enabled = false;
				}

				// Audit details appear only when the article has an auditor name and a positive
				// State.
				if(_newsinfo.Auditer!="" && _newsinfo.State>0)
				{
					Label2.Text="审核者："+_newsinfo.Auditer+"&nbsp;&nbsp;审核时间："+_newsinfo.Auditdatetime;
				}
				else
				{
					Label2.Text="";
				}
			}
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
			if(((TextBox)title).Text.Trim()=="")
			{
				Alert("文章标题不能为空！");
			}
			else
			{
                int _id=FNTRequest.GetInt("id",0);
				string _defaultpic=DefaultPic.Value.Trim();

				_newsinfo.Title=((TextBox)title).Text;
				_newsinfo.Color=d_color.Value;
				_newsinfo.Typeid=Utils.StrToInt(((ListControl)typeid).SelectedValue,0);
				_newsinfo.Keywords=((TextBox)keyword).Text;
				_newsinfo.Otherurl=((TextBox)otherurl).Text;
				_newsinfo.Content=Content.Value;
				_newsinfo.Introdution=introdution.Value;
				_newsinfo.Img=_defaultpic;
				_newsinfo.Res=((TextBox)res).Text;
				_newsinfo.Author=((TextBox)author).Text;
				// An empty date box stamps the current time; otherwise the typed text is
				// normalised.
				_newsinfo.Postdatetime= (((TextBox)postdatetime).Text=="" ? Utils.GetDateTime() : Utils.GetStandardDateTime(((TextBox)postdatetime).Text));
				_newsinfo.Attachments=attachments.Value;
				_newsinfo.Editor=((TextBox)editor).Text;
				// Users allowed to set state take it from the status list. A positive value
				// records them as auditor in the form "realname(username)", such as "A(a1)", while
				// 0 or less clears the auditor; both paths stamp the current time.
				if(isfounder || usergroupinfo.AllowState == 1)
				{
					if (Utils.StrToInt(((ListControl)status).SelectedValue,0) > 0)
					{
						_newsinfo.Auditer = realname + "(" + username + ")";
						_newsinfo.Auditdatetime = Utils.GetDateTime();
					}
					else
					{
						_newsinfo.Auditer="";
						_newsinfo.Auditdatetime = Utils.GetDateTime();
					}
					_newsinfo.State = Utils.StrToInt(((ListControl)status).SelectedValue,0);
				}
				else
				{
					// Other users get config.Newsstate; a positive configured state records the
					// auditor as "系统".
					if(config.Newsstate > 0)
					{
						_newsinfo.Auditer = "系统";
						_newsinfo.Auditdatetime = Utils.GetDateTime();
					}
					else
					{
						_newsinfo.Auditer="";
						_newsinfo.Auditdatetime = Utils.GetDateTime();
					}
					_newsinfo.State = config.Newsstate;
				}

				// A checked box stores 1 and an unchecked box 0, matching how Page_Load reads the
				// flags.
				_newsinfo.IsRec =(isrec.Checked ? 1 : 0);
				_newsinfo.IsTop =(istop.Checked ? 1 : 0);
				_newsinfo.IsFocus =(isfocus.Checked ? 1 : 0);
				_newsinfo.IsNews =(isnews.Checked ? 1 : 0);
				_newsinfo.IsImgnews =(isimgnews.Checked ? 1 : 0);
				_newsinfo.IsIndex =(isindex.Checked ? 1 : 0);
				_newsinfo.AllowComment =(allowcomment.Checked ? 1 : 0);
				_newsinfo.Id=_id;
                // An exception from the update or any later step shows the database alert and
                // skips the redirect.
                try
                {
                    DatabaseProvider.GetInstance().UpdateNews(_newsinfo);

                    // Attachments are linked to the article by its id and sortid after the update.
                    Attachments.UpdateAttachment(attachments.Value, _id, sortid, 1);

                    // When no default picture is set, the article's first image attachment, if it
                    // has one, becomes its image.
                    if (_defaultpic == "")
                    {
                        //更新栏目所属图片
                        string img = Attachments.GetFirstImageAttachByTid(_id);
                        if (img != "")
                        {
                            NewsFactory.UpdateNewsImg(img.ToString(), _id);
                        }
                    }
                    // Resets the cached image news after each successful save.
                    AdminCaches.ReSetImagesNews();
                    RegisterStartupScript("PAGE", Utils.Location("newsmanage.aspx?sortid=" + sortid.ToString()));
                }
                catch
                {
                    Alert("无法更新数据库,请检查输入是否正确");
                }
			}
        }
    }
}
