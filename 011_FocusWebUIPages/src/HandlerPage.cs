using System;
using System.Web;

using Focus.Config;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Web.UI.Pages
{
	public class HandlerPage:IHttpHandler
	{
		protected internal GeneralConfigInfo config;
		protected internal UserGroupInfo usergroupinfo;
		protected internal OnlineUserInfo oluserinfo;

		protected internal string username;
		protected internal string realname;
		protected internal string password;
		protected internal string userkey;

		protected internal int olid;
		protected internal int userid;
		protected internal int usergroupid;
		protected internal string grouptitle;
		protected internal string ip;

		protected internal bool ispost;
		protected internal bool isget;

		public HandlerPage() {

			config = GeneralConfigs.GetConfig();	

			/*解决Access上传并发锁问题*/
			try
			{
				oluserinfo = OnlineUsers.UpdateInfo(config.Passwordkey,config.Onlinetimeout);
			}
			catch
			{
				System.Threading.Thread.Sleep(2000);
				oluserinfo = OnlineUsers.UpdateInfo(config.Passwordkey,config.Onlinetimeout);
			}

			olid = oluserinfo.Olid;
			userid = oluserinfo.Userid;
			usergroupid = oluserinfo.Groupid;
			username = oluserinfo.Username;
			realname = oluserinfo.Realname;
			password = oluserinfo.Password;

			usergroupinfo = UserGroups.GetUserGroupInfo(usergroupid);
			grouptitle = usergroupinfo.Groupname;

			ip = FNTRequest.GetIP();

			//如果设置了站点关闭则停止会员访问
			if (config.Closed == 1) {
				EndForbidden();
			}
            //IP 允许检查
			if (config.Ipaccess.Trim() != "") {
				string[] access;
				access = Utils.SplitString(config.Ipaccess, "\n");
				if (!Utils.InIPArray(FNTRequest.GetIP(), access)) {
					EndForbidden();
				}
			}

            //IP 禁止检查
			if (config.Ipdenyaccess.Trim() != "") {
				string[] badip;
				badip = Utils.SplitString(config.Ipdenyaccess, "\n");
				if (Utils.InIPArray(FNTRequest.GetIP(), badip)) {
					EndForbidden();
				}
			}

			//检查用户组访问权限
			if (usergroupinfo.AllowVisit != 1) {
				EndForbidden();
			}
			ispost = FNTRequest.IsPost();
			isget = FNTRequest.IsGet();
		}

		public virtual void ProcessRequest(HttpContext context)
		{
		}

		/// <summary>
		/// 以 403 结束本次请求（构造函数里抛出的异常会被包装成 500）
		/// </summary>
		internal static void EndForbidden()
		{
			HttpContext.Current.Response.StatusCode = 403;
			HttpContext.Current.Response.End();
		}

		public bool IsReusable
		{
			get { return false; }
		}
	}
}
