/*
 * Tracks visitors through an online table kept by the database provider, with one row per visitor
 * identified by an olid. UpdateInfo purges expired rows and then matches the caller by the user id
 * cookie, the cookie password and the IP. If that fails, it falls back to a guest row for the IP,
 * and otherwise inserts a new guest through CreateGuestUser. Guests carry user id -1, so the
 * counting methods split rows into registered users (id above zero) and guests. Cookies hold a
 * cached online count and the tick of the last refresh.
 */
using System;
using System.Collections.Generic;
using Focus.Common;
using Focus.Data;
using Focus.Entity;
using System.Data;
namespace Focus.Factory
{
    /// <summary>
    /// 在线用户管理类.
    /// </summary>
    public class OnlineUsers
    {
        /// <summary>
        ///  用于锁定不同线程的对象
        /// </summary>
        private static object SynObject=new object();

        /// <summary>		
        /// 读取缓存的在线用户人数
        /// </summary>
        /// <returns>总在线用户数</returns>
        public static int GetCacheOnlineAllUserCount()
        {
            // A missing or non-numeric cookie parses to 0, which forces a database count.
            int total=Utils.StrToInt(Focus.Common.Utils.GetCookie("onlineusercount"),0);
            if (total==0)
            {
                // The database count is never 0 (see GetOnlineAllUserCount), so while this cookie
                // is present it stops further queries.
                total=OnlineUsers.GetOnlineAllUserCount();
                Focus.Common.Utils.WriteCookie("onlineusercount",total.ToString(),3);
            }
            return total;
        }

        /// <summary>
        /// 获得在线用户数
        /// </summary>
        /// <returns>在线用用户数</returns>
        public static int GetOnlineAllUserCount()
        {
            int total=DatabaseProvider.GetInstance().GetOnlineAllUserCount();
            // An empty table reports 1: 0 rows gives 1, and 12 rows gives 12. This keeps the
            // cookie cache above from ever storing 0.
            return (total==0)?1:total;
        }

        /// <summary>
        /// 在线表初始化.清空在线表,并插入一个'所有人'
        /// </summary>
        /// <returns>int</returns>
        public static int InitOnlineList()
        {
            return DatabaseProvider.GetInstance().CreateOnlineTable();
        }

        /// <summary>
        /// 清空在线表
        /// </summary>
        /// <returns>int</returns>
        public static int ResetOnlineList()
        {
            try
            {
                // Environment.TickCount is milliseconds since the machine started. The table is
                // therefore rebuilt only within the first 600000 ms (10 minutes) of uptime, and
                // later calls return -1 without touching it.
                if (System.Environment.TickCount<600000)
                {
                    return OnlineUsers.InitOnlineList();
                }
                return -1;
            }
            catch
            {
                // If the first attempt throws, one immediate retry is made. A second failure is
                // reported as -1 instead of propagating.
                try
                {
                    return OnlineUsers.InitOnlineList();
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// 获得在线用户列表
        /// </summary>
        /// <param name="totaluser">总人数</param>
        /// <param name="guest">游客数</param>
        /// <param name="user">注册用户数</param>
        /// <returns>在线用户表</returns>
        public static DataTable GetOnlineUserList(int totaluser,out int guest,out int user)
        {
            DataTable dt=DatabaseProvider.GetInstance().GetOnlineUserListTable();
            // Rows with userid above zero are registered users; guests carry -1, as set in
            // CreateGuestUser.
            DataRow[] drinfo=dt.Select("userid>0");
            if(drinfo==null)
            {
                user=0;
            }
            else
            {
                user=drinfo.Length;
            }
            // Guests are derived from the caller's total, not from the table. A totaluser of 5
            // with 2 registered rows gives guest 3, and a totaluser of 1 with 2 registered rows
            // gives guest 0 rather than -1.
            if(totaluser>user)
            {
                guest=totaluser-user;
            }
            else
            {
                guest=0;
            }
            return dt;
        }

        private static OnlineUserInfo GetOnlineUser(int userid,string password,string ip) 
        {
            DataTable dt=DatabaseProvider.GetInstance().GetOnlineUser(userid,password,ip);
            // Only the first matching row is used. Userid and Password come from the arguments and
            // the other fields from the row. int.Parse and short.Parse throw if olid or groupid is
            // not numeric.
            if (dt.Rows.Count > 0) 
            {				
                DataRow dr = dt.Rows[0];
                OnlineUserInfo __onlineuserinfo = new OnlineUserInfo();
                __onlineuserinfo.Olid = int.Parse(dr["olid"].ToString());
                __onlineuserinfo.Userid = userid;
                __onlineuserinfo.Username = dr["username"].ToString();
                __onlineuserinfo.Password = password;
                __onlineuserinfo.Realname = dr["realname"].ToString();
                __onlineuserinfo.Ip = dr["ip"].ToString();
                __onlineuserinfo.Groupid = short.Parse(dr["groupid"].ToString());
                __onlineuserinfo.Lastupdatetime = dr["lastupdatetime"].ToString();
                __onlineuserinfo.Verifycode = dr["verifycode"].ToString();
                return __onlineuserinfo;
            } else return null;		
        }

        private static OnlineUserInfo GetOnlineUserByIP(int userid,string ip) 
        {
            DataTable dt=DatabaseProvider.GetInstance().GetOnlineUserByIP(userid,ip);
            if (dt.Rows.Count > 0) 
            {
				
                // Unlike GetOnlineUser, every field, including userid and password, is read from
                // the row. Passing -1 therefore returns the guest row for that IP.
                DataRow dr = dt.Rows[0];
                OnlineUserInfo __onlineuserinfo = new OnlineUserInfo();
                __onlineuserinfo.Olid = int.Parse(dr["olid"].ToString());
                __onlineuserinfo.Userid = int.Parse(dr["userid"].ToString());
                __onlineuserinfo.Username = dr["username"].ToString();
                __onlineuserinfo.Password = dr["password"].ToString();
                __onlineuserinfo.Realname = dr["realname"].ToString();
                __onlineuserinfo.Ip = dr["ip"].ToString();
                __onlineuserinfo.Groupid = short.Parse(dr["groupid"].ToString());
                __onlineuserinfo.Lastupdatetime = dr["lastupdatetime"].ToString();
                __onlineuserinfo.Verifycode = dr["verifycode"].ToString();
                return __onlineuserinfo;
            } else return null;		
        }

        /// <summary>
        /// 检查验证码和在线表的是否一致.（权限等级5，使用auth解码）
        /// </summary>
        /// <param name="olid">olid</param>
        /// <param name="verifycode">通过onlineuserinfo的verifycode字段直接传入,如果verifycode跟数据库中一致,将返回true,否则返回false</param>
        /// <returns>true : false </returns>
        public static bool CheckUserVerifyCode(int olid,string verifycode)
        {
            // The result comes entirely from the provider. The third argument is a fresh value
            // from Logins.CreateAuthStr(5,false), created on each call.
            return DatabaseProvider.GetInstance().CheckUserVerifyCode(olid,verifycode,Logins.CreateAuthStr(5,false));
        }


        /// <summary>
        /// 往在线表中增加记录.在任何情况下游客和用户均可使用
        /// </summary>
        /// <param name="__onlineuserinfo">OnlineUserInfo</param>
        /// <param name="timeout">timeout</param>
        /// <returns>新记录的 olid</returns>
        private static int Add(OnlineUserInfo __onlineuserinfo,int timeout) 
        {
            // Callers store the provider's return value as the new record's Olid.
            return DatabaseProvider.GetInstance().AddOnlineUser(__onlineuserinfo,timeout);
		
        }


        /// <summary>
        /// 将游客转为在线表记录
        /// </summary>
        /// <param name="timeout">timeout</param>
        /// <returns>写入到在线表的游客记录</returns>
        public static OnlineUserInfo CreateGuestUser(int timeout) 
        {
            OnlineUserInfo __onlineuserinfo = new OnlineUserInfo();
            // User id -1 marks a guest. It is what GetOnlineUserByIP(-1, ip) in UpdateInfo looks
            // for, and what the userid>0 counts exclude.
            __onlineuserinfo.Userid = -1;
            __onlineuserinfo.Username = "游客";
			__onlineuserinfo.Realname = "游客";
			__onlineuserinfo.Password = "";
            __onlineuserinfo.Groupid = 4;
            __onlineuserinfo.Ip =FNTRequest.GetIP();
            __onlineuserinfo.Lastupdatetime = Utils.GetDateTime();
            // The verify code is generated here and stored with the row, so it is the value
            // CheckUserVerifyCode later compares against.
            __onlineuserinfo.Verifycode = Logins.CreateAuthStr(5,false);
            int result=OnlineUsers.Add(__onlineuserinfo,timeout);
            // Olid is known only after the insert, so it is set last.
            __onlineuserinfo.Olid = result;
            return __onlineuserinfo;
        }


		///<summary>
		/// 将登陆用户转为在线表记录
		/// </summary>
		/// <param name="uid">uid</param>
		/// <param name="timeout">timeout</param>
		/// <returns>写入到在线表</returns>
		public static OnlineUserInfo CreateUser(int uid,int timeout) 
		{
			OnlineUserInfo __onlineuserinfo = new OnlineUserInfo();
			// Any uid of zero or below is treated as a guest and gets a new guest row.
			if (uid > 0) 
			{
                UserInfo __memberinfo = Users.GetUserInfo(uid);
				// If no user is found for a positive uid, an empty OnlineUserInfo is returned.
				// Nothing is written to the table, and Olid keeps its default.
				if (__memberinfo != null) 
				{
					__onlineuserinfo.Userid = uid;
					__onlineuserinfo.Username = __memberinfo.Username.Trim();
					__onlineuserinfo.Realname = __memberinfo.Realname;
					__onlineuserinfo.Password = __memberinfo.Password.Trim();
					// The group id passes through its string form into a short, so a value outside
					// the short range throws here.
					__onlineuserinfo.Groupid = short.Parse(__memberinfo.Groupid.ToString());
					__onlineuserinfo.Ip = FNTRequest.GetIP();
					__onlineuserinfo.Lastupdatetime = Utils.GetDateTime();
					__onlineuserinfo.Verifycode = Logins.CreateAuthStr(5,false);
					int result = OnlineUsers.Add(__onlineuserinfo,timeout);
					DatabaseProvider.GetInstance().SetUserOnlineState(uid,1);//应该设置的状态说明：1正常
					__onlineuserinfo.Olid = result;
				}
			}
			else
			{
				__onlineuserinfo=CreateGuestUser(timeout);
			}
            return __onlineuserinfo;
		}


		/// <summary>
        /// 更新用户在线表信息
		/// </summary>
		/// <param name="passwordkey">passwordkey</param>
		/// <param name="timeout">timeout</param>
		/// <param name="uid">uid</param>
		/// <param name="passwd">passwd</param>
		/// <returns>在线用户信息</returns>
		public static OnlineUserInfo UpdateInfo(string passwordkey,int timeout,int uid, string passwd) 
		{
			lock(SynObject)
			{
				// Expired rows are purged first, so the lookups below cannot match a row that has
				// already timed out.
				DatabaseProvider.GetInstance().DeleteExpriedOnlineCache(timeout);

				OnlineUserInfo __onlineuserinfo = new OnlineUserInfo();

				string ip = FNTRequest.GetIP();
				// The cookie user id takes precedence. uid is used only when the cookie is missing
				// or not numeric, so no cookie and uid 15 gives 15.
				int userid = Utils.StrToInt(Logins.GetCookie("userid"), uid);
				// An empty passwd reads the password from the cookie with the key alone. A
				// non-empty passwd is passed along with the key to the two-argument overload
				// instead.
				string password = passwd == string.Empty ? Logins.GetCookiePassword(passwordkey) : Logins.GetCookiePassword(passwd, passwordkey);
				// An empty or non-Base64 password turns the caller into a guest (-1), whatever
				// user id was found.
				if(password.Length == 0) 
					 userid=-1;
					 else
					 {
						 if (Utils.IsBase64String(password)==false)
						 {
							 userid=-1;
						 }
					 }

				if(userid != -1) 
				{
					//验证userid,password,ip,是否使用者持有者
					__onlineuserinfo = OnlineUsers.GetOnlineUser(userid, password, ip);
					// When no row matches the id, password and IP, every row for this IP is
					// deleted. A guest row for the IP is then sought, and a new guest is created
					// if none exists.
					if (__onlineuserinfo == null) 
					{
						//寻找相同ip，自动删除以前痕迹，无痕登陆
						OnlineUsers.DeleteRowsByIP(ip);
						__onlineuserinfo = OnlineUsers.GetOnlineUserByIP(-1,ip);
						if (__onlineuserinfo == null) 
						{
							// Returning the new guest here skips the last-update refresh below,
							// because the row was just written.
							return OnlineUsers.CreateGuestUser(timeout);
						}
					}
				} 
				else 
				{
					__onlineuserinfo = OnlineUsers.GetOnlineUserByIP(-1, ip);
					if (__onlineuserinfo == null) 
					{
						return OnlineUsers.CreateGuestUser(timeout);
					}
				}
				// A found row has its time stamped both in the returned object and in the table,
				// and it keeps its existing olid.
				__onlineuserinfo.Lastupdatetime = Focus.Common.Utils.GetDateTime() ;
				OnlineUsers.UpdateLastTime(__onlineuserinfo.Olid,timeout);
				return __onlineuserinfo;
			}
		}



        /// <summary>
        /// 这是另一个重载
        /// </summary>
        /// <param name="passwordkey">passwordkey</param>
        /// <param name="timeout">timeout</param>
        /// <returns>UpdateInfo</returns>
        public static OnlineUserInfo UpdateInfo(string passwordkey,int timeout) 
        {
            // Passes uid -1 and an empty passwd, so identity comes only from cookies. A missing
            // user id cookie with no valid password means guest.
            return OnlineUsers.UpdateInfo(passwordkey,timeout,-1,"");
        }


        /// <summary>
        /// 更新在线表时间
        /// </summary>
        /// <param name="olid">olid</param>
        /// <param name="timeout">timeout</param>
        private static void UpdateLastTime(int olid,int timeout) 
        {
            //在线倒计时(说明:登陆过后 300秒内再登录其实本可以不必在插入数据表)
            if (timeout >=0 || (System.Environment.TickCount -Utils.StrToInt(Utils.GetCookie("lastolupdate"),System.Environment.TickCount))>=300000)
            {
                // Any timeout of zero or above always writes to the table. For a negative timeout,
                // the write happens only once at least 300000 ms (5 minutes) of TickCount have
                // passed since the lastolupdate cookie. For example, a cookie of 1000000 and a
                // current tick of 1400000 gives 400000 ms elapsed, so it writes.
                DatabaseProvider.GetInstance().UpdateLastTime(olid);
            }
            else
            {
                // A missing cookie parses to the current tick, which gives 0 elapsed and lands
                // here. Only this branch records the tick; the write branch above leaves the
                // cookie unchanged.
                Utils.WriteCookie("lastolupdate",System.Environment.TickCount.ToString());
            }
        }


		/// <summary>
		/// 更新密码
		/// </summary>
		/// <param name="olid">olid</param>
		/// <param name="password">password</param>
		public static void UpdatePassword(int olid,string password) 
		{
			DatabaseProvider.GetInstance().UpdatePassword(olid,password);
		}


		/// <summary>
		/// 更新IP
		/// </summary>
		/// <param name="olid">olid</param>
		/// <param name="ip">ip</param>
		public static void UpdateIP(int olid,string ip) 
		{
			DatabaseProvider.GetInstance().UpdateIP(olid,ip);
		}


		/// <summary>
		/// 更新用户组
		/// </summary>
		/// <param name="userid">userid</param>
		/// <param name="groupid">groupid</param>
		public static void UpdateGroupid(int userid,int groupid) 
		{
			DatabaseProvider.GetInstance().UpdateGroupid(userid,groupid);
		}


		/// <summary>
		/// 删除IP
		/// </summary>
		/// <param name="ip">ip</param>
		/// <returns>成功返回1 失败返回0</returns>
		public static int DeleteRowsByIP(string ip) 
		{
			return DatabaseProvider.GetInstance().DeleteRowsByIP(ip);
		}


		/// <summary>
		/// 删除行
		/// </summary>
		/// <param name="olid">olid</param>
		/// <returns>成功返回1 失败返回0</returns>
		public static int DeleteRows(int olid) 
		{
			return DatabaseProvider.GetInstance().DeleteRows(olid);
		}


		/// <summary>
		/// 在线用户信息列表
		/// </summary>
		/// <param name="totaluser">totaluser</param>
		/// <param name="guest">guest</param>
		/// <param name="user">user</param>
		/// <returns>OnlineUserInfo Collection</returns>
		public static Focus.Common.Generic.List<OnlineUserInfo> GetOnlineUserCollection(out int totaluser,out int guest,out int user) 
		{
			user = 0;
			totaluser = 0;
			Focus.Common.Generic.List<OnlineUserInfo> list = new Focus.Common.Generic.List<OnlineUserInfo>();
            // Rows are streamed from a reader. A null reader yields an empty list, with all three
            // counts at 0.
            System.Data.IDataReader ir = DatabaseProvider.GetInstance().GetOnlineUserList();
			if (ir != null) 
			{
				while (ir.Read()) 
				{
					OnlineUserInfo __onlineuserinfo = new OnlineUserInfo();
					__onlineuserinfo.Olid = int.Parse(ir["olid"].ToString());
					__onlineuserinfo.Userid = int.Parse(ir["userid"].ToString());
					__onlineuserinfo.Ip = ir["ip"].ToString();
					__onlineuserinfo.Username = ir["username"].ToString();
					__onlineuserinfo.Realname = ir["realname"].ToString();
					__onlineuserinfo.Password = ir["password"].ToString();
					__onlineuserinfo.Groupid = short.Parse(ir["groupid"].ToString());
					__onlineuserinfo.Lastupdatetime = ir["lastupdatetime"].ToString();
					__onlineuserinfo.Verifycode = ir["verifycode"].ToString();
					// Only rows with userid above zero count as registered, while every row adds
					// to the total. For example, 10 rows with 3 such ids give total 10, user 3 and
					// guest 7.
					if(__onlineuserinfo.Userid>0)
					{
						user++;
					}
					totaluser++;
					list.Add(__onlineuserinfo);
				}
				ir.Close();
			}
			// Guests are the rows that are not registered, and the count is kept from going
			// negative.
			if(totaluser>user)
			{
				guest=totaluser-user;
			}
			else
			{
				guest=0;
			}
			return list;
		}
	}
}
