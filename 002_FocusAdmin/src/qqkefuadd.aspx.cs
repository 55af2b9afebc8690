/*
 * Adds one QQ customer-service entry from a form and stores it. The form is shown only to the
 * founder, and on first load it is prefilled with defaults. On submit the page checks that the
 * required fields are filled and builds a QQKefuInfo from the controls and the raw posted values.
 * After a successful insert it clears the cached entry list, may write an admin log entry, and
 * sends the browser to the management page.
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

namespace Focus.Admin
{
	public class qqkefuadd : Focus.Web.UI.Pages.AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Focus.Control.TextBox displayorder;		
		protected Focus.Control.TextBox qq;
		protected Focus.Control.TextBox qqname;
		protected System.Web.UI.HtmlControls.HtmlInputText d_color;
		protected System.Web.UI.HtmlControls.HtmlInputHidden face;
		protected System.Web.UI.HtmlControls.HtmlTextArea code;
		protected Focus.Control.Button Button1;

        #region 不自动生成的代码
		/// <summary>
		/// Only the founder may use this page; anyone else gets the permission message through the
		/// base page's message helpers.
		/// </summary>
		protected override void ShowPage()
		{
			if(!isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
				return;
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
        {
            // Defaults are set only on the first GET, so on postback the values the user edited
            // survive.
            if (!Page.IsPostBack)
            {
                // Starts the new entry at the current maximum display order from the factory.
                displayorder.Text = global::Focus.Factory.QQKefus.GetQQKefuMaxDisplayOrder().ToString();
                face.Value = "images/face/1_m.gif";
                d_color.Value = "#000000";
            }
		}
        #endregion

        protected void Button1_Click(object sender, System.EventArgs e)
		{
			// Every step of saving runs only when the base page's cookie check passes.
			if (this.CheckCookie())
			{
				// These checks trim the text, but the values stored below are the untrimmed
				// control text.
				if (this.qq.Text.Trim() == "")
				{
					Alert("qq号码不能为空。");
					return;
				}
				if (this.qqname.Text.Trim() == "")
				{
					Alert("名称不能为空。");
					return;
				}
				if (this.code.Value == "")
				{
					Alert("客服QQ代码不能为空，请到腾迅客服QQ代码生成页面获取。");
					return;
				}
				QQKefuInfo kefuinfo = new QQKefuInfo();
				kefuinfo.QQ = qq.Text;
				// The signature key is derived from the pasted QQ code, so Sign and Code always
				// come from the same input.
				kefuinfo.Sign = QQKefus.GetQQCodeSigkey(this.code.Value);
				kefuinfo.Name = qqname.Text;
				// Colour and face are read from the posted form fields by name rather than from
				// the controls.
				kefuinfo.Color = FNTRequest.GetString("d_color");
				// Strips the site path plus "admin/" so the stored face path is relative; with web
				// path "/site/", "/site/admin/images/face/1_m.gif" becomes "images/face/1_m.gif".
				kefuinfo.Face = FNTRequest.GetString("face").Replace(global::Focus.Config.BaseConfigs.GetWebpath + "admin/", "");
				// A display order that isn't numeric is stored as 0.
				kefuinfo.Displayorder = Utils.StrToInt(displayorder.Text,0);
				kefuinfo.Code = this.code.Value;
				if (QQKefus.AddQQKefu(kefuinfo))
				{
					//刷新客服QQ缓存
					global::Focus.Cache.FocusCache.GetCacheService().RemoveObject("/Focus/QQKefuList");

					// An admin log entry is written only when Adminvistlog is 1 in the page's
					// config.
					if(this.config.Adminvistlog==1)

						AdminVistLogs.InsertLog(this.userid,this.username,this.usergroupid,this.grouptitle,this.ip,"添加客服QQ","添加客服QQ:"+this.qq.Text,StateType.Succeed);
		
					// Redirecting through a startup script returns the browser to the list, which
					// rebuilds from the cleared cache.
					RegisterStartupScript("PAGE","window.location.href='qqkefumanage.aspx';");
				}
				else
				{
					if(this.config.Adminvistlog==1)

						AdminVistLogs.InsertLog(this.userid,this.username,this.usergroupid,this.grouptitle,this.ip,"添加客服QQ","添加客服QQQQ:"+this.qq.Text,StateType.Failed);
		
					Alert("无法更新数据库，添加失败。");
				}
			}
		}
    }
}
