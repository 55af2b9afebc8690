/*
 * Admin page that shows and saves the payment account settings, and only for founders. On a post
 * it loads the stored settings and overwrites every field except Tradename from the form. It then
 * saves, logs when admin logging is on, and redirects back to itself. A plain request just leaves
 * the loaded settings in the public tradeconfiginfo field.
 */
using System;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    ///<summary>
    ///在线支付帐号设置
    ///</summary>
    public class tradeconfig : AdminPage
    {
        /// <summary>
        /// Starts as defaults so the field is never null, even when the permission check fails and
        /// nothing is loaded.
        /// </summary>
        public TradeConfigInfo tradeconfiginfo = new TradeConfigInfo();

        #region 显示页面
        protected override void ShowPage()
        {
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
            else
            {
                // Loading before copying form values keeps Tradename as stored, since no form
                // field sets it.
                tradeconfiginfo = TradeConfigs.GetConfig();
                if (ispost)
                {
                    tradeconfiginfo.Inputcharset = FNTRequest.GetString("Inputcharset");
                    tradeconfiginfo.Acount = FNTRequest.GetString("Acount");
                    tradeconfiginfo.Partner = FNTRequest.GetString("Partner");
                    tradeconfiginfo.Sign = FNTRequest.GetString("Sign");
                    tradeconfiginfo.Returnurl = FNTRequest.GetString("ReturnUrl");
                    tradeconfiginfo.Notifyurl = FNTRequest.GetString("NotifyUrl");
                    TradeConfigs.SaveConfig(tradeconfiginfo);
                    if (config.Adminvistlog == 1)
                    {
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "支付帐号设置", "修改" + ShowParam(tradeconfiginfo.Tradename) + "帐号设置", StateType.Succeed);
                    }
                    // Redirecting after the save turns the post into a fresh GET, so refreshing
                    // the browser does not resubmit the form.
                    this.Context.Response.Redirect("tradeconfig.aspx");
                }
            }
        }
        #endregion

        /// <summary>
        /// 支付接口的显示名称
        /// </summary>
        public static string ShowParam(string tradename)
        {
            // The null guard, Trim and ToLower let a padded or upper-case name still match one of
            // the two known interfaces. Any other value, null included, is returned unchanged.
            switch ((tradename ?? "").Trim().ToLower())
            {
                case "alipay":
                    return "支付宝";
                case "tenpay":
                    return "财付通";
                default:
                    return tradename;
            }
        }
    }
}
