/*
 * Edits one QQ service entry chosen by "id"; only founders may use the page. Page_Load copies the
 * stored entry into the form on first load. Button1_Click requires the number, name and code, and
 * derives the Sign from the code. It saves an entry with the same Id, then on success clears the
 * cached service list, logs and redirects, or on failure logs and alerts.
 */
using System;
using System.Data;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;
using Focus.Cache;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// qqkefuedit 的摘要说明。
	/// </summary>
	public class qqkefuedit : AdminPage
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

		#region 显示页面
		protected override void ShowPage()
		{
			if(!this.isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				this.SetShowClose(false);
				this.ShowMessage(this.msgbox_text, 0);
			}
		}
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!this.Page.IsPostBack)
            {
                QQKefuInfo qqkefuinfo = new QQKefuInfo();
                qqkefuinfo = QQKefus.GetQQKefuInfo(FNTRequest.GetInt("id", 0));
                this.displayorder.Text=qqkefuinfo.Displayorder.ToString();
                this.qq.Text=qqkefuinfo.QQ;
                this.qqname.Text=qqkefuinfo.Name;
                this.d_color.Value=qqkefuinfo.Color;
                this.face.Value=qqkefuinfo.Face;
                this.code.Value=qqkefuinfo.Code;
            }
        }

        protected void Button1_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                if (this.qq.Text.Trim() == "")
                {
                    this.Alert("qq号码不能为空。");
                    return;
                }
                if (this.qqname.Text.Trim() == "")
                {
                    this.Alert("名称不能为空。");
                    return;
                }
                // The code is required because the Sign field is derived from it below.
                if (this.code.Value == "")
                {
                    this.Alert("客服QQ代码不能为空，请到腾迅客服QQ代码生成页面获取。");
                    return;
                }
                QQKefuInfo qqkefuinfo = new QQKefuInfo();
                qqkefuinfo.QQ = this.qq.Text;
                // The signature key is extracted from the pasted service code rather than typed
                // in.
                qqkefuinfo.Sign = QQKefus.GetQQCodeSigkey(this.code.Value);
                qqkefuinfo.Name = this.qqname.Text;
                // Colour is read from the posted "d_color" field, the same input the form fills on
                // load.
                qqkefuinfo.Color = FNTRequest.GetString("d_color");
                // Strips the site's web path plus "admin/" so a relative path is stored, e.g. with
                // a web path of "/", "/admin/images/f1.gif" becomes "images/f1.gif".
                qqkefuinfo.Face = 
FNTRequest.GetString("face").Replace(BaseConfigs.GetWebpath+"admin/","");

                qqkefuinfo.Displayorder= Utils.StrToInt(this.displayorder.Text,0);
                qqkefuinfo.Code = this.code.Value;
                qqkefuinfo.Id= FNTRequest.GetInt("id",0);
                // UpdateQQKefu reports success as a bool; both outcomes are logged when logging is
                // on, marked Succeed or Failed.
                if (QQKefus.UpdateQQKefu(qqkefuinfo))
                {
                    FocusCache.GetCacheService().RemoveObject("/Focus/QQKefuList");
                    if(this.config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(this.userid, this.username, this.usergroupid, this.grouptitle, this.ip, "修改客服QQ", "QQ:"+this.qq.Text, StateType.Succeed);
                    }
                    RegisterStartupScript("PAGE", "window.location.href='qqkefumanage.aspx';");
                }
                else
                {
                    if(this.config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(this.userid, this.username, this.usergroupid, this.grouptitle, this.ip, "修改客服QQ", "修改客服QQ:"+this.qq.Text, StateType.Failed);
                    }
                    this.Alert("无法更新数据库，更新失败。");
                }
            }
        }
	}
}
