/*
 * Lets a founder edit the extra "other" online-service code kept in the QQ service config.
 * Non-founders only see a refusal. On a post, the "othercode" form value replaces the config's
 * Other field and is saved. A log entry may be written, and the page redirects to itself so that a
 * reload does not post the form again.
 */
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// otherkefucode 的摘要说明。
	/// </summary>
	public class otherkefucode : AdminPage
	{
        public QQKefuConfigInfo qqkefuconfiginfo = new QQKefuConfigInfo();

		#region 显示页面
		protected override void ShowPage()
		{
			if(!this.isfounder)
			{
				AddMsgLine("对不起，您没有权限。");
				this.SetShowClose(false);
				this.ShowMessage(this.msgbox_text, 0);
			}
			else
			{
				// The config is loaded before the post check, so the page displays current values
				// on a plain GET.
				qqkefuconfiginfo = global::Focus.Config.QQKefuConfigs.GetConfig();
				if(ispost)
				{
                    qqkefuconfiginfo.Other = FNTRequest.GetString("othercode");
					global::Focus.Config.QQKefuConfigs.SaveConfig(qqkefuconfiginfo);
					if(this.config.Adminvistlog == 1)
					{
						AdminVistLogs.InsertLog(this.userid, this.username, this.usergroupid, this.grouptitle, this.ip, "其它客服参数设置", "修改其它在线客服设置", StateType.Succeed);
					}
					this.Context.Response.Redirect("otherkefucode.aspx");
				}

			}
		}

		#endregion

	}
}
