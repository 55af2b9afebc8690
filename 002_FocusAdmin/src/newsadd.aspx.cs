/*
 * Adds a news article to one category, identified by sortid, from the admin area. ShowPage reads
 * sortid and blocks users who lack permission. Page_Load fills the form on first display and
 * disables the option controls that the user's group may not set. Button1_Click turns the form
 * into a NewsInfo and stores it through NewsFactory. It then links the uploaded attachments, picks
 * a default image, refreshes the image-news cache and redirects to the category's management list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Factory;
using Focus.Entity;
using Focus.Data;
using Focus;
using Focus.Collections.Generic;
using Focus.Web.UI;
using Focus.Web.UI.Pages;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.HtmlControls;

namespace Focus.Admin
{
    public partial class newsadd : AdminPage
    {
        /// <summary>
        /// Read from the query string with a default of 0; it is also used for the category label,
        /// the type list and the redirect after saving.
        /// </summary>
        public int sortid;
        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            // Because the ifs are nested, the message shows only when all three tests fail: the
            // user is not the founder, sortid is not in the group's AdminSorts, and AllowPost is
            // not 1. Passing any one of them grants access.
            if (!isfounder)
                if (!Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
                if (usergroupinfo.AllowPost != 1)
                {
                    AddMsgLine("对不起，您没有权限。");
                    SetShowClose(false);
                    ShowMessage(msgbox_text, 0);
                }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Uses the sortid field that ShowPage sets to fill the category name and its type
                // list.
                Label1.Text = "["+DatabaseProvider.GetInstance().GetSortName(sortid)+"]";
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid));

                postdatetime.Attributes["onfocus"] = "WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";
                // Defaults on first display: the current time, the site title in res, the user's
                // real name as author and editor, the index flag checked, and the status taken
                // from config.Newsstate.
                postdatetime.Text = Utils.GetDateTime();
                res.Text = config.Webtitle;
                author.Text = realname;
                editor.Text = realname;
                isindex.Checked = true;
                status.SelectedValue = config.Newsstate.ToString();
                // This control and each flag below are disabled unless the user is the founder or
                // the group's matching permission value is 1.
                if (!isfounder && usergroupinfo.AllowState != 1)
                    status.Enabled = false;

                d_color.Value = "#000000";
                if (!isfounder && usergroupinfo.AllowRec != 1)
                    isrec.Enabled = false;
                if (!isfounder && usergroupinfo.AllowTop != 1)
                    istop.Enabled = false;
                if (!isfounder && usergroupinfo.AllowFocus != 1)
                    isfocus.Enabled = false;
                if (!isfounder && usergroupinfo.AllowNews != 1)
                    isnews.Enabled = false;
                if (!isfounder && usergroupinfo.AllowImgnews != 1)
                    isimgnews.Enabled = false;
                if (!isfounder && usergroupinfo.AllowIndex != 1)
                    isindex.Enabled = false;
                if (!isfounder && usergroupinfo.AdminComment != 1)
                    allowcomment.Enabled = false;
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Only the title is required, and a title made only of spaces is rejected.
            if (title.Text.Trim() == "")
            {
                Alert("文章标题不能为空！");
                return;
            }
            string p_img = DefaultPic.Value.Trim();
            NewsInfo info = new NewsInfo();
            info.Uid = userid;
            info.Sortid = sortid;
            info.Title = title.Text;
            info.Color = d_color.Value;
            info.Typeid = Utils.StrToInt(typeid.SelectedValue, 0);
            info.Keywords = keyword.Text;
            info.Otherurl = otherurl.Text;
            info.Content = Content.Value;
            info.Introdution = introdution.Value;
            info.Img = p_img;
            info.Res = res.Text;
            info.Author = author.Text;
            // An empty date falls back to the current time; otherwise the entered text is
            // normalised by Utils.GetStandardDateTime.
            info.Postdatetime = postdatetime.Text == "" ? Utils.GetDateTime() : Utils.GetStandardDateTime(postdatetime.Text);
            info.Attachments = attachments.Value;
            info.Editor = editor.Text;
            // Only users who may set the state get the radio value. All others get
            // config.Newsstate, whatever the form posted.
            if (isfounder || usergroupinfo.AllowState == 1)
            {
                // A state above 0 records the current user as auditor, so real name R and user
                // name u give "R(u)". State 0 leaves the auditor empty, but the audit time is set
                // in both cases.
                if (Utils.StrToInt(status.SelectedValue, 0) > 0)
                {
                    info.Auditer =  realname+"("+username+")";
                    info.Auditdatetime = Utils.GetDateTime(); 
                }
                else
                {
                    info.Auditer = "";
                    info.Auditdatetime = Utils.GetDateTime(); 
                }
                info.State = Utils.StrToInt(status.SelectedValue, 0);
            }
            else
            {
                // Without state permission, a positive default state is credited to a fixed system
                // label instead of a person.
                if (config.Newsstate > 0)
                {
                    info.Auditer = "系统";
                    info.Auditdatetime = Utils.GetDateTime(); 
                }
                else
                {
                    info.Auditer = "";
                    info.Auditdatetime = Utils.GetDateTime(); 
                }
                info.State = config.Newsstate;
            }
            info.IsRec = isrec.Checked ? 1 : 0;
            info.IsTop = istop.Checked ? 1 : 0;
            info.IsFocus = isfocus.Checked ? 1 : 0;
            info.IsNews = isnews.Checked ? 1 : 0;
            info.IsImgnews = isimgnews.Checked ? 1 : 0;
            info.IsIndex = isindex.Checked ? 1 : 0;
            info.AllowComment = allowcomment.Checked ? 1 : 0;
            // A positive id means the insert worked. Anything else shows an error, and no
            // attachment or cache work is done.
            int tid = NewsFactory.PostNews(info);
            if (tid > 0)
            {
                // The attachments listed in the hidden field are tied to the new article id and
                // sortid.
                Attachments.UpdateAttachment(attachments.Value, tid, sortid, 1);
                // When no default picture was chosen, the article's first image attachment becomes
                // its image, if it has one.
                if(p_img=="")
                {
                    string First_Img = Attachments.GetFirstImageAttachByTid(tid);
                    if (First_Img != "")
                        NewsFactory.UpdateNewsImg(First_Img, tid);
                }
               
                // The image-news cache is reset only when this article is flagged as image news.
                if (info.IsImgnews == 1)
                    AdminCaches.ReSetImagesNews();
                RegisterStartupScript("PAGE", Utils.Location("newsmanage.aspx?sortid=" + sortid.ToString()));
            }
            else
            {
                Alert("无法更新数据库,请检查输入是否正确");
                return;
            }
        }
    }
}
