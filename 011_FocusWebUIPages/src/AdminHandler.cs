using System;
using System.Web;

using Focus.Config;
using Focus.Common;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Web.UI.Pages
{
	public class AdminHandler:IHttpHandler
	{
		protected internal GeneralConfigInfo config;
		protected internal UserGroupInfo usergroupinfo;
		protected internal int userid;
		protected internal int usergroupid;
		protected internal string ip;
		protected internal bool ispost;
		protected internal bool isget;

		public AdminHandler()
		{
			config = GeneralConfigs.GetConfig();

			userid = Utils.StrToInt(Logins.GetCookie("userid"), -1);
			ip = FNTRequest.GetIP();

			//是否为系统管理员
			if (userid > 0)
			{
				usergroupid = Users.GetUserGroupId(userid);
				usergroupinfo = UserGroups.GetUserGroupInfo(usergroupid);

				//如果设置了站点关闭则停止会员访问
				if (!IsFounderUid(userid) && config.Closed == 1)
				{
					HandlerPage.EndForbidden();
				}

				//IP 禁止检查
				string[] badip;
				if (!IsFounderUid(userid) && config.Ipdenyaccess.Trim() != "")
				{
					badip = Utils.SplitString(config.Ipdenyaccess, "\n");
					if (Utils.InIPArray(FNTRequest.GetIP(), badip))
					{
						HandlerPage.EndForbidden();
					}
				}

				///允许管理员访问
				if (!IsFounderUid(userid))
				{
					///不允许访问
					if (usergroupid == 3)
					{
						HandlerPage.EndForbidden();
					}
					///不允许访问
					if (usergroupid == 4)
					{
						HandlerPage.EndForbidden();
					}
					///不允许访问
					if (usergroupid == 5)
					{
						HandlerPage.EndForbidden();
					}
					///不允许访问;
					if (usergroupinfo.AllowAdmin == 0)
					{
						HandlerPage.EndForbidden();
					}
				}

				ispost = FNTRequest.IsPost();
				isget = FNTRequest.IsGet();


			}
		}
		public virtual void ProcessRequest(HttpContext context)
		{
		}

		public bool IsFounderUid(int uid)
		{
			if (BaseConfigs.GetBaseConfig().Founderuid == 0)
			{
				return true;
			}
			if (BaseConfigs.GetBaseConfig().Founderuid == uid)
			{
				return true;
			}
			return false;
		}

		public bool IsReusable
		{
			get { return false; }
		}

	}
}
