/*
 * Lets a logged-in user view or edit their own profile. A GET loads the user into the user field.
 * A POST must pass a cross-site check, then builds a fresh UserInfo from form fields and saves it.
 */
using Focus.Common;
using Focus.Factory;
using Focus.Entity;
using Focus.Web.UI.Pages;

namespace Focus.Web
{
	public class userprofile : BasePage
	{
		public UserInfo user = new UserInfo();

		protected override void ShowPage()
		{
			pagetitle = "修改用户信息";
			// A userid of -1 is treated as not logged in and pointed at the configured login
			// return URL.
			if (userid == -1)
			{
				SetUrl(config.Loginback);
				AddErrLine("您尚未登录。");
				return;
			}
			if (ispost)
			{
				if (Utils.IsCrossSitePost())
				{
					SetUrl("userprofile.aspx");
					AddErrLine("您的请求来路不正确，无法提交。如果您安装了某种默认屏蔽来路信息的个人防火墙软件(如 Norton Internet Security)，请设置其不要禁止来路信息后再试。");
					return;
				}

				UserInfo info = new UserInfo();
				info.Realname = FNTRequest.GetString("realname");
				info.Email = FNTRequest.GetString("email");
				info.Phone = FNTRequest.GetString("phone");
				info.Province = FNTRequest.GetString("province");
				info.City = FNTRequest.GetString("city");
				info.Address = FNTRequest.GetString("address");
				info.Zipcode = FNTRequest.GetString("zipcode");
				// Uid comes from the page's userid, not from the form, so the update targets the
				// caller's own record.
				info.Uid = userid;
				if (Users.UpdateUserProfile(info))
				{
					SetUrl("userprofile.aspx");
					AddMsgLine("资料修改成功。");
				}
				else
				{
					AddErrLine("资料修改失败，请检查输入是否正确。");
				}
			}
			else
			{
				user = Users.GetUserInfo(userid);
			}
		}
	}
}
