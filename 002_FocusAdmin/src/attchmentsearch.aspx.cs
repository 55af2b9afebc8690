/*
 * Collects attachment search criteria and passes them on to the attachment manage page. Only
 * founders or users with AdminAttach equal to 1 get past ShowPage. Page_Load fills the sort tree
 * once, and the button turns the criteria into a filter string from SearchAttachment, stores it in
 * the session and redirects.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Data;
using Focus.Web.UI.Pages;
using Focus.Factory;
using Focus.Common;

namespace Focus.Admin
{
    /// <summary>
    /// attchmentsearch 的摘要说明。
    /// </summary>
    public class attchmentsearch : AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Focus.Control.DropDownTreeList sortid;
        protected Focus.Control.TextBox poster;
        protected Focus.Control.TextBox filename;
        protected Focus.Control.TextBox filetype;
        protected Focus.Control.TextBox filesizemin;
        protected Focus.Control.TextBox filesizemax;
        protected Focus.Control.TextBox postdatetime;
        protected Focus.Control.Button SaveSearchCondition;

        protected override void ShowPage()
        {
            if (!this.isfounder && this.usergroupinfo.AdminAttach != 1)
            {
                this.AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The tree is built only on first load so that a postback keeps the chosen sort.
                sortid.BuildTrees(Sorts.GetSortTree(), "--请选择--");
            }
        }

        protected void SaveSearchCondition_Click(object sender, EventArgs e)
        {
            if (!base.CheckCookie()) return;
            // Sizes and date are passed as raw text, and an unselected sort becomes 0.
            string other = DatabaseProvider.GetInstance().SearchAttachment(Utils.StrToInt(sortid.SelectedValue, 0), poster.Text, filename.Text, filetype.Text, filesizemin.Text, filesizemax.Text, postdatetime.Text);
            // The filter reaches the redirect target only through this session key.
            Session["attchmentwhere"] = other;
            Response.Redirect("attchemntmanage.aspx");
        }
    }
}
