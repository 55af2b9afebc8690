/*
 * Edits one product. ShowPage reads sortid from the query string and refuses non-founders whose
 * AdminSorts do not contain it. On first load, Page_Load fetches the product by the id query value
 * and fills the form controls from it. On postback, Button1_Click checks that the product still
 * belongs to sortid, copies the controls into a ProductInfo and saves it with its attachments. It
 * then fills a missing default picture from the first image attachment and redirects to the manage
 * page.
 */
using System;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;
using Focus.Data;

namespace Focus.Admin
{
    public class productedit : Focus.Web.UI.Pages.AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected Focus.Control.TextBox productname;
        protected Focus.Control.TextBox productno;
        protected Focus.Control.DropDownList typeid;
        protected System.Web.UI.WebControls.CheckBox isrec;
        protected System.Web.UI.WebControls.CheckBox isindex;
        protected Focus.Control.TextBox preprice;
        protected Focus.Control.TextBox nowprice;
        protected Focus.Control.TextBox keyword;
        protected System.Web.UI.HtmlControls.HtmlInputHidden attachments;
        protected System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected System.Web.UI.HtmlControls.HtmlTextArea Abstract;
        protected System.Web.UI.HtmlControls.HtmlInputHidden DefaultPic;
        protected Focus.Control.TextBox otherurl;
        protected Focus.Control.TextBox postdatetime;
        protected Focus.Control.RadioButtonList status;
        protected Focus.Control.Button Button1;

        /// <summary>
        /// Filled by ShowPage from the query string. Button1_Click reads it for the ownership
        /// check, the attachment update and the redirect.
        /// </summary>
        public int sortid;
        /// <summary>
        /// A page instance lives for one request, so on postback this starts as a fresh
        /// ProductInfo. It then holds only what Button1_Click assigns to it.
        /// </summary>
        private ProductInfo _productinfo = new ProductInfo();
        
        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            if (!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Controls are filled only on the first request. On postback they keep the submitted
            // values, which Button1_Click reads.
            if (!this.Page.IsPostBack)
            {

                _productinfo = Products.GetProductInfo(FNTRequest.GetInt("id", 0));
                Label1.Text = "[" + DatabaseProvider.GetInstance().GetSortName(_productinfo.Sortid) + "]";
                postdatetime.Attributes["onfocus"] = "WdatePicker({el:'postdatetime',dateFmt:'yyyy-MM-dd HH:mm:ss'})";            

                productname.Text = _productinfo.Productname;

                // The type list is loaded for the sortid in the query string, and the product's
                // current Typeid is preselected.
                typeid.AddTableData(DatabaseProvider.GetInstance().GetInfoTypeListStr(FNTRequest.GetInt("sortid", 0)), _productinfo.Typeid.ToString());
                productno.Text = _productinfo.Prouctno;
                preprice.Text = _productinfo.Preprice.ToString();
                nowprice.Text = _productinfo.Nowprice.ToString();

                keyword.Text = _productinfo.Keywords;
                otherurl.Text = _productinfo.Otherurl;
                Content.Value = _productinfo.Content;
                Abstract.Value = _productinfo.Abstract;
                DefaultPic.Value = _productinfo.Img;
                isrec.Checked = _productinfo.IsRec == 1 ? true : false;
                isindex.Checked = _productinfo.IsIndex == 1 ? true : false;
                postdatetime.Text = _productinfo.Postdatetime;
                status.SelectedValue = _productinfo.State.ToString();
                // The disabled control still shows the state. Only founders and users with
                // AllowState 1 can change it here.
                if (!isfounder && usergroupinfo.AllowState != 1)
                {
                    status.Enabled = false;
                }

                attachments.Value = _productinfo.Attachments;
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            // The picture URL is read from the posted form field named DefaultPic, not from the
            // hidden control's Value.
            string imgpicurl = FNTRequest.GetString("DefaultPic");
            int id = FNTRequest.GetInt("id", 0);            
            // Founders skip this check. Others are refused when the id matches no product, or when
            // the stored product's Sortid differs from the sortid field.
            if (!isfounder)
            {
                ProductInfo currentinfo = Products.GetProductInfo(id);
                if (currentinfo == null || currentinfo.Sortid != sortid)
                {
                    Alert("对不起，您没有权限。");
                    return;
                }
            }
            
         
            _productinfo.Typeid = Utils.StrToInt(typeid.SelectedValue, 0);
            _productinfo.Productname = productname.Text;
            _productinfo.Prouctno = productno.Text;

            _productinfo.Keywords = keyword.Text;
            _productinfo.Otherurl = otherurl.Text;
            _productinfo.Content = Content.Value;
            _productinfo.Abstract = Abstract.Value;
            _productinfo.Img = imgpicurl;
            // Each price goes through a float parse with 0 passed as the fallback and is then cast
            // to decimal, so "12.5" becomes 12.5m.
            _productinfo.Preprice = (decimal)Utils.StrToFloat(preprice.Text, 0);
            _productinfo.Nowprice = (decimal)Utils.StrToFloat(nowprice.Text, 0);
            _productinfo.IsRec = isrec.Checked ? 1 : 0;
            _productinfo.IsIndex = isindex.Checked ? 1 : 0;
            _productinfo.Postdatetime = postdatetime.Text;
            _productinfo.Attachments = attachments.Value;
            _productinfo.State = Utils.StrToInt(status.SelectedValue, 0);
            // Id comes from the query string and names the row that UpdateProduct writes.
            _productinfo.Id = id;
        
            
            try
            {
                DatabaseProvider.GetInstance().UpdateProduct(_productinfo);
                // Attachments are linked to the product id, together with sortid and the type code
                // 2.
                Attachments.UpdateAttachment(attachments.Value, id, sortid, 2);
                // This lookup runs after the attachment update. With no picture chosen, the first
                // image among the attachments saved for this id becomes the product image. If none
                // is found, the image stays empty.
                if (imgpicurl == "")
                {
                    //获取该产品的首个图片附件
                    string img = Attachments.GetFirstImageAttachByTid(id);
                    if (img != "")
                    {
                        Products.UpdateProductImg(img, id);
                    }

                }
                RegisterStartupScript("PAGE", "window.location.href='productmanage.aspx?sortid=" + sortid.ToString() + "';");
            }
            catch
            {
                // An exception from any of the writes lands here. A failure after UpdateProduct
                // leaves the product row already saved.
                Alert("无法更新数据库,请检查输入是否正确");
            }
        }

    }
}
