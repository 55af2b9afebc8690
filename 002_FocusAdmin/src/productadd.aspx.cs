/*
 * Adds a product under the column given by the sortid query value, with the same permission check
 * and first-load defaults as the other add pages. On submit, a ProductInfo is built from the form
 * and saved. The new id is then used to link the listed attachments and to pick a thumbnail from
 * them when none was chosen, and the page redirects to the product list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus;
using Focus.Config;
using Focus.Data;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;
using Focus.Common;

namespace Focus.Admin
{
    public class productadd : AdminPage
    {
        public int sortid;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Label Label1;
        protected Focus.Control.TextBox productname;
        protected Focus.Control.TextBox productno;
        protected Focus.Control.DropDownList typeid;
        protected CheckBox isrec;
        protected CheckBox isindex;
        protected Focus.Control.TextBox preprice;
        protected Focus.Control.TextBox nowprice;
        protected Focus.Control.TextBox keyword;
        protected HtmlInputHidden attachments;
        protected HtmlTextArea Content;
        protected HtmlTextArea Abstract;
        protected HtmlInputHidden DefaultPic;
        protected Focus.Control.TextBox otherurl;
        protected Focus.Control.TextBox postdatetime;
        protected Focus.Control.RadioButtonList status;
        protected Focus.Control.Button Button1;

        protected override void ShowPage()
        {
            // Read on every request so that the click handler on postback still sees the column
            // id.
            sortid = FNTRequest.GetInt("sortid", 0);
            // Users other than the founder need this column id in their group's AdminSorts list.
            if (!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
            {//是否是管理员，是否有管理该栏目的权限
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (this.Page.IsPostBack == false)
            {
                Label1.Text = "[" + DatabaseProvider.GetInstance().GetSortName(sortid) + "]";
                postdatetime.Attributes["onfocus"] = "WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";
                postdatetime.Text = Utils.GetDateTime();
                status.SelectedValue = config.Newsstate.ToString();
                // Only the founder or a group with AllowState equal to 1 may change the publish
                // state, and all other users keep the config.Newsstate default.
                if (!isfounder && usergroupinfo.AllowState != 1)
                {
                    status.Enabled = false;
                }
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(sortid));
            }
        }

        /// <summary>
        /// Unlike the download page, this handler does not check the cookie, and empty names or
        /// blank dates reach PostProduct unchanged.
        /// </summary>
        protected void Button1_Click(object sender, System.EventArgs e)
        {
            ProductInfo mInfo = new ProductInfo();
            string imgfilename = this.DefaultPic.Value.Trim();

            mInfo.Uid = userid;
            mInfo.Sortid = sortid;
            mInfo.Typeid = Utils.StrToInt(typeid.SelectedValue, 0);
            mInfo.Productname = productname.Text;
            mInfo.Prouctno = productno.Text;
            mInfo.Keywords = keyword.Text;
            mInfo.Otherurl = otherurl.Text;
            mInfo.Content = Content.Value;
            mInfo.Abstract = Abstract.Value;
            mInfo.Img = imgfilename;
            // Non-numeric prices fall back to 0, and the float result is then cast to decimal.
            mInfo.Preprice =(decimal)Utils.StrToFloat(preprice.Text, 0);
            mInfo.Nowprice =(decimal)Utils.StrToFloat(nowprice.Text, 0);
            // Check boxes are stored as 1 or 0.
            mInfo.IsRec = this.isrec.Checked == true ? 1 : 0;
            mInfo.IsIndex = this.isindex.Checked == true ? 1 : 0;
            mInfo.State = Utils.StrToInt(status.SelectedValue, 0);
            // The date text is stored as typed, without the normalisation the download page
            // applies.
            mInfo.Postdatetime = postdatetime.Text;
            mInfo.Attachments = attachments.Value;

            // A result greater than 0 is the new product id.
            int newproductid = Products.PostProduct(mInfo);
            if (newproductid > 0)
            {
                //处理附件
                Attachments.UpdateAttachment(attachments.Value, newproductid, sortid, 2);

                // With no thumbnail selected, the first image attachment of the new product
                // becomes its image, if one exists.
                if (imgfilename == "")
                {
                    //处理imgfilename小图
                    string smallpic = Attachments.GetFirstImageAttachByTid(newproductid);
                    if (smallpic != "")
                    {
                        Products.UpdateProductImg(smallpic, newproductid);
                    }
                }
                RegisterStartupScript("PAGE", "window.location.href='productmanage.aspx?sortid=" + sortid.ToString() + "';");
            }
            else
            {
                Alert("无法更新数据库,请检查输入是否正确");
            }
        }
    }
}
