/*
 * Adds an advertisement to a sort after checking that the admin may manage that sort. ShowPage
 * reads sortid from the request and stops with a message when the user is not a founder and the
 * sort is not in AdminSorts. Page_Load fills the form for that sortid on first load. On submit,
 * AddAdInfo_Click validates the input, builds an AdvsInfo, saves it and links uploaded attachments
 * to the new id. It then picks a default image if none was given and clears cached advert data
 * before redirecting to the manage list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Data;
using Focus.Cache;
using Focus.Web.UI.Pages;
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
    /// <summary>
    /// advsadd 的摘要说明。
    /// </summary>
    public class advsadd : AdminPage
    {
        /// <summary>
        /// Category id from the query string; it scopes the permission check, the form defaults,
        /// the saved record and the redirect.
        /// </summary>
        public int sortid;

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

        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            // Founders bypass the check; everyone else needs the sort id, as text, among their
            // AdminSorts entries.
            if (!this.isfounder && !Utils.InArray(sortid.ToString(), this.usergroupinfo.AdminSorts))
            {
                this.AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }        
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Label1.Text = "[" + DatabaseProvider.GetInstance().GetSortName(sortid) + "]";
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid));
                // Prefills the display order with the current maximum for this sort.
                displayorder.Text = DatabaseProvider.GetInstance().GetAdvsMaxDisplayOrder(sortid).ToString();
                status.SelectedValue = config.Newsstate.ToString();
                // Non-founders whose AllowState is not 1 cannot change the state, so the
                // configured default state is what gets posted.
                if (!this.isfounder && this.usergroupinfo.AllowState != 1)
                    this.status.Enabled = false;
                // Clicking the checkbox runs a client-side script.
                allowdatetime.Attributes.Add("onclick", "showdatetimes();");
            }
        }

        protected void AddAdInfo_Click(object sender, System.EventArgs e)
        {
            // Stops before any validation if the cookie check fails.
            if (!base.CheckCookie()) return;
            string _starttime = starttime.SelectedDate.ToString();
            string _endtime = endtime.SelectedDate.ToString();
            if (title.Text.Trim() == "")
            {
                Alert("广告标题不能为空");
                return;
            }
            if (displayorder.Text.Trim() == "")
            {
                Alert("显示顺序不能为空");
                return;
            }
            if (allowdatetime.Checked)
            {
                // A date whose text contains "1900" is treated as not chosen, so the order check
                // runs only when both dates were set.
                if (_starttime.IndexOf("1900") < 0 && _endtime.IndexOf("1900") < 0)
                {
                    if (System.Convert.ToDateTime(starttime.SelectedDate.ToString()) >= System.Convert.ToDateTime(endtime.SelectedDate.ToString()))
                    {
                        // The startup script calls history.back, so the browser returns to the
                        // form instead of staying on the posted page.
                        RegisterStartupScript("", "<script>alert('开始时间应该早于结束时间');history.back();</script>");
                        return;
                    }
                }
            }
            string img = DefaultPic.Value.Trim();
            Focus.Entity.AdvsInfo advsinfo = new Focus.Entity.AdvsInfo();
            advsinfo.Uid = userid;
            advsinfo.Sortid = sortid;
            advsinfo.Typeid = Utils.StrToInt(typeid.SelectedValue, 0);
            advsinfo.Displayorder = Utils.StrToInt(displayorder.Text, 0);
            advsinfo.Title = title.Text;
            // Fixed value; the ad body itself is taken from the Content textarea as code.
            advsinfo.Parameters = "code";
            advsinfo.Code = Content.Value;
            advsinfo.Img = img;
            advsinfo.Url = url.Text;
            advsinfo.Allowdatetime = allowdatetime.Checked ? 1 : 0;
            // Unset dates are stored as 1900-1-1 for the start and 2555-1-1 for the end, which
            // gives an open range; both dates are written whether or not allowdatetime is checked.
            advsinfo.Starttime = _starttime.IndexOf("1900") >= 0 ? "1900-1-1" : _starttime;
            advsinfo.Endtime = _endtime.IndexOf("1900") >= 0 ? "2555-1-1" : _endtime;
            advsinfo.Attachments = attachments.Value;
            advsinfo.State = Utils.StrToInt(status.SelectedValue, 0);

            try
            {
                // The id returned by AddAdvs is needed for the attachment link and the image
                // lookup, so those steps must come after it.
                int aid = DatabaseProvider.GetInstance().AddAdvs(advsinfo);
                Attachments.UpdateAttachment(attachments.Value, aid, sortid, 6);
                // When no default picture was posted, the new ad's first image attachment, if
                // there is one, becomes its image.
                if (img == "")
                {
                    string firstimg = Attachments.GetFirstImageAttachByTid(aid);
                    if (firstimg != "")
                    {
                        Advss.UpdateAdvsImg(firstimg, aid);
                    }
                }
                // Clearing the cached ad list and resetting the image news cache lets readers see
                // the new ad.
                FocusCache.GetCacheService().RemoveObject("/Focus/AdvsList");
                AdminCaches.ReSetImagesNews();
                RegisterStartupScript("PAGE", Utils.Location("advsmanage.aspx?sortid=" + sortid.ToString()));
            }
            catch
            {
                // Any exception from the save, attachment or cache steps lands here; an ad
                // inserted before the failure stays saved.
                Alert("无法更新数据库,请检查输入是否正确");
            }
        }
    }
}
