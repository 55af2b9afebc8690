/*
 * Receives an attachment upload posted from a frame and reports back to the parent window through
 * the script field. The type query value narrows which attachment types apply. The category's
 * settings decide whether a watermark is added. The saved file's id, URL and thumbnail are passed
 * to parent.ReturnValue.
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
using Focus.Common.Net;
using Focus.Factory;
using Focus.Entity;
using Focus.Data;
using Focus;
using Focus.Collections.Generic;
using Focus.Web;
using Focus.Web.UI;
using Focus.Web.UI.Pages;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.HtmlControls;

namespace Focus.Admin
{
    public partial class upload : AdminPage
    {
        public string sType;//上传文件类型
        public int sSortid;//栏目ID
        public string sAllowExt;//允许上传的文件类型
        public string attachextensions;

        protected override void ShowPage()
        {
            sType = FNTRequest.GetString("type").ToLower();
            sSortid = FNTRequest.GetInt("sortid", 0);
            SortInfo s_info = new SortInfo();
            s_info = Sorts.GetSortInfo(sSortid);
            // The type becomes a SQL condition with single quotes doubled, so a'b gives
            // [type]='a''b'. An empty type leaves the condition empty.
            System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();
            if (!sType.Equals(""))
            {
                sbWhere.Append("[type]='");
                sbWhere.Append(sType.Replace("'", "''"));
                sbWhere.Append("'");
            }
            // Every occurrence of "asp" is removed from the allowed-extension text.
            sAllowExt = Attachments.GetAllowExt(sbWhere.ToString()).Replace("asp", "");

            if (ispost)
            {
                if (Utils.IsCrossSitePost())
                {
                    script = "<script>alert('您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。');</script>";
                    script += "<script language=javascript>parent.AbleItems();parent.divProcessing.style.display='none';history.back();</script>";
                }
                else if (Attachments.IsPostFile())
                {
                    attachextensions = Attachments.GetAttachmentTypeArray(sbWhere.ToString());
                    // Watermarking follows the site setting unless the category sets
                    // Disablewatermark to 1.
                    int wm = config.Allowwatermark;
                    if (s_info.Disablewatermark == 1)
                        wm = 0;
                    AttachmentInfo[] attachs = Attachments.SaveRequestFiles(userid, attachextensions, wm, config, "uploadfile");
                    // Success needs at least one saved attachment whose Sys_noupload is empty.
                    // Only the first attachment and its first id are reported back.
                    if (attachs != null && attachs.Length > 0 && attachs[0].Sys_noupload == "")
                    {
                        int[] aids = Attachments.CreateAttachments(attachs);
                        // Backslashes become forward slashes so the file name can be used as a
                        // URL. A thumbnail is requested only for image file names; otherwise an
                        // empty string is sent.
                        string aurl = attachs[0].Filename.Replace("\\", "/");
                        string att_thumbnail = Utils.IsImgFilename(aurl) ? Attachments.GetThumbnail(aurl, 140) : "";
                        script += "<script language=javascript>parent.ReturnValue('" + aids[0].ToString() + "','" + aurl + "','" + att_thumbnail + "');</script>";
                    }
                    else
                    {
                        // On failure, the page calls parent.AbleItems, hides the parent's
                        // divProcessing element and goes back in history.
                        script += "<script>alert('上传文件失败！');</script>";
                        script += "<script language=javascript>parent.AbleItems();parent.divProcessing.style.display='none';history.back();</script>";
                    }
                }
            }
        }
    }
}
