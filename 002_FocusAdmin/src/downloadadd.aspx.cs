/*
 * Adds a download entry under the column given by the sortid query value. ShowPage checks that the
 * user may manage that column, and Page_Load fills the defaults on first load. The submit handler
 * optionally saves an uploaded file as an attachment and builds a DownLoadInfo from the form.
 * After saving the entry it links attachments to the new id, picks a thumbnail when none was
 * chosen, and redirects to the manage list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

using Focus;
using Focus.Config;
using Focus.Entity;
using Focus.Data;
using Focus.Factory;
using Focus.Web.UI.Pages;
using Focus.Common;

namespace Focus.Admin
{
    public class downloadadd : AdminPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Label Label1;

        protected Focus.Control.TextBox softname;
        protected Focus.Control.DropDownList typeid;
        protected Focus.Control.TextBox keyword;
        protected Focus.Control.TextBox share;
        protected Focus.Control.TextBox system;
        protected Focus.Control.TextBox star;
        protected Focus.Control.TextBox filesize;
        protected Focus.Control.TextBox download1;
        protected FileUpload uploadfile;
        protected Focus.Control.TextBox download2;
        protected HtmlInputHidden attachments;
        protected HtmlTextArea Content;
        protected HtmlInputHidden DefaultPic;
        protected Focus.Control.RadioButtonList firstindex;
        protected Focus.Control.TextBox postdatetime;
        protected Focus.Control.RadioButtonList status;
        protected Focus.Control.Button Button1;

        /// <summary>
        /// Read from the query string in ShowPage on every request, including postbacks, and used
        /// by Page_Load and the click handler.
        /// </summary>
        public int sortid;

        #region 权限验证
        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            // The user passes if they are the founder or if the column id appears in their group's
            // AdminSorts list.
            if (!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
            {//是否是管理员，是否有管理该栏目的权限
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                Label1.Text = "[" + DatabaseProvider.GetInstance().GetSortName(sortid) + "]";
                // The type dropdown is filled from the info types defined for this column.
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid));
                postdatetime.Attributes["onfocus"] = "WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";
                postdatetime.Text = Utils.GetDateTime();
                // The default publish state comes from config.Newsstate. Users who are neither
                // founder nor have AllowState set to 1 cannot change it.
                status.SelectedValue = config.Newsstate.ToString();
                if (!isfounder && usergroupinfo.AllowState != 1)
                {
                    status.Enabled = false;
                }
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie() == false)
            {
                return;
            }
            if (softname.Text.Trim() == "")
            {
                Alert("软件标题不能为空");
                return;
            }
            // Defaults taken from the form. If a file is uploaded, filename is replaced with the
            // upload path.
            string filename = download1.Text;
            string size = filesize.Text;
            int newattachmentid = 0;

            #region 处理附件

            #region 上传附件

            string attachmenttype = "File";
            string attachmentextlist;
            int[] attachmentid;
            StringBuilder builder = new StringBuilder();
            // attachmenttype is always "File", so the filter passed to the attachment queries is
            // [type]='File'.
            if (!attachmenttype.Equals(""))
            {
                builder.Append("[type]='");
                builder.Append(attachmenttype);
                builder.Append("'");
            }
            attachmentextlist = Attachments.GetAllowExt(builder.ToString()).Replace("asp", "");

            // Only runs when the request carries a posted file, and then the allowed list is
            // rebuilt as an array string for the save call.
            if (Attachments.IsPostFile())
            {
                int maxAttachmentTypeId = 0;
                attachmentextlist = Attachments.GetAttachmentTypeArray(builder.ToString());

                //上传文件部分,更新TID

                AttachmentInfo[] arrAttachmentInfo = Attachments.SaveRequestFiles(userid, attachmentextlist, maxAttachmentTypeId, config, "uploadfile");
                if (arrAttachmentInfo != null)
                {
                    attachmentid = Attachments.CreateAttachments(arrAttachmentInfo);
                    // Only the first created attachment is used, both for its id and for the
                    // download path.
                    newattachmentid = attachmentid[0];
                    // Saved file names use backslashes, which are converted to forward slashes to
                    // make a URL-style path under upload/.
                    filename = "upload/" + (arrAttachmentInfo[0].Filename).Replace("\\", "/");
                    // Appends the new id to the hidden comma list. An empty list becomes "15",
                    // while "3,7" becomes "3,7,15".
                    attachments.Value = attachments.Value.Trim() == "" ? newattachmentid.ToString() : attachments.Value + "," + newattachmentid;
                }
            }

            #endregion

            #endregion

           
            // An empty DefaultPic means no thumbnail was picked, and one may be chosen from the
            // attachments after saving.
            string imgfilename = this.DefaultPic.Value.Trim();
            DownLoadInfo mInfo = new DownLoadInfo();
            mInfo.Uid = userid;
            mInfo.Sortid = sortid;
            // A missing or non-numeric selection falls back to 0. The star rating falls back to 1.
            mInfo.Typeid = Utils.StrToInt(typeid.SelectedValue, 0);
            // The poster name prefers the real name and uses the login name only when the real
            // name is empty.
            mInfo.Poster = realname == "" ? username : realname;
            mInfo.Softname = softname.Text;
            mInfo.Share = share.Text;
            mInfo.System = system.Text;
            mInfo.Star = Utils.StrToInt(star.Text, 1);
            mInfo.Keyword = keyword.Text;
            mInfo.FileSize = size;
            mInfo.Download1 = filename;
            mInfo.Download2 = download2.Text;
            // A blank date uses the current time, and any other value is converted to the standard
            // date format.
            mInfo.Postdatetime = postdatetime.Text == "" ? Utils.GetDateTime() : Utils.GetStandardDateTime(postdatetime.Text);
            mInfo.Note = Content.Value;
            mInfo.Img = imgfilename;
            mInfo.Firstindex = Utils.StrToInt(firstindex.SelectedValue, 0);
            mInfo.Attachments = attachments.Value;
            mInfo.State = Utils.StrToInt(status.SelectedValue, 0);

            // A positive return is the new record id, and any other value is treated as a failed
            // insert.
            int newdownloadid = DownLoads.PostDownLoad(mInfo);
            if (newdownloadid > 0)
            {
                //处理附件
                 Attachments.UpdateAttachment(attachments.Value, newdownloadid, sortid, 9);

                // When no thumbnail was chosen, the first image attachment of the new record is
                // used, if one exists.
                if (imgfilename == "")
                {
                    //处理imgfilename小图
                    string smallpic = Attachments.GetFirstImageAttachByTid(newdownloadid);
                    if (smallpic != "")
                    {
                        DownLoads.UpdateDownLoadImg(smallpic, newdownloadid);
                    }
                }

                // Returns to the download list for the same column.
                RegisterStartupScript("PAGE", Utils.Location("downloadmanage.aspx?sortid=" + sortid.ToString()));
            }
            else
            {
                Alert("无法更新数据库,请检查输入是否正确");
            }
        }
    }
}
