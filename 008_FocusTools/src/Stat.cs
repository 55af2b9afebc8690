/*
 * Answers a request with one JavaScript document.write statement that shows visit counters. The
 * constructor reads the configuration and the user id cookie. OnInit builds a visitor record from
 * the IP, location, referrer and user agent, then bumps the counters and optionally stores them.
 * It picks an online-user count, optionally turns each number into digit images, and writes the
 * script before ending the response.
 */
using System;
using System.Web;
using System.Web.UI;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Tools
{
    public class Stat : Page
    {
        protected internal GeneralConfigInfo config;
        protected internal int userid;
        /// <summary>
        /// Falls back to -1 when the userid cookie can't be read as a number; that value later
        /// decides which online-user count is used.
        /// </summary>
        public Stat()
        {
            config = GeneralConfigs.GetConfig();
            userid = Utils.StrToInt(Logins.GetCookie("userid"), -1);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e); //调用了父类即Page类的OnInit方法
            string ip = global::Focus.Common.FNTRequest.GetIP(); //先得到客户端用户的IP
            // The lookup result is split on "|", with part 0 taken as the country and part 1 as
            // the local area.
            string[] location = Utils.SplitString(IpSearch.GetAddressWithIP(ip), "|"); //获取用户的IP国家地区
            VisitorInfo onLineUserInfo = new VisitorInfo(); //建立一个用户在线查询类
            onLineUserInfo.Ip = FNTRequest.GetIP(); 
            onLineUserInfo.Logtime = Utils.GetDateTime();
            onLineUserInfo.Country = location[0];
            onLineUserInfo.Locals = location[1];
            onLineUserInfo.Referer = Logins.GetCookie("UrlReferrer");
            onLineUserInfo.Site = FNTRequest.GetSearchEngines(onLineUserInfo.Referer);
            onLineUserInfo.Browser = Utils.Agent(1);
            onLineUserInfo.Os = Utils.Agent(2);

            //访客量统计
            CounterInfo counterInfo = Counters.GetCounterInfo();
            // These increments happen on every request, but they reach storage only through the
            // Counters calls inside the Counterbreak check.
            counterInfo.Counter = counterInfo.Counter + 1;
            counterInfo.Daynum = counterInfo.Daynum + 1;

            if (config.Counterbreak == 1) //只统计没一个IP的访问第一次
            {
                Counters.UpdateVisitorCount(onLineUserInfo); //更新访问的信息

                //更新counterInfo
                if (counterInfo.Oto.Trim() != Utils.GetDate())
                {
                    Counters.UpdateNewCounter(counterInfo.Today); //更新昨日的访问量
                    counterInfo.Oto = Utils.GetDate();
                    counterInfo.Yesterday = counterInfo.Today;
                    counterInfo.Today = 1;
                }
                else
                {
                    counterInfo.Today = counterInfo.Today + 1;
                    //如果今日访问量大于纪录的访问量
                    if (counterInfo.Tops < counterInfo.Today) //'如果超过当日最高纪录,记下数量和日期
                    {
                        Counters.UpdateCounter(counterInfo.Today);
                        counterInfo.Tops = counterInfo.Today;
                        counterInfo.Topdate = Utils.GetDate();
                    }
                    else
                    {
                        Counters.UpdateCounter();
                    }
                }
            }

            // Pageview is added to the stored total, so Counter 1000 and Pageview 500 show 1500.
            string totalText = Convert.ToString(counterInfo.Counter + config.Pageview); //总访问量
            string todayText = counterInfo.Today.ToString(); //今天访问量
            string yesterdayText = counterInfo.Yesterday.ToString(); //昨日访问量
            string onlineText = "1"; //在线用户的数量
            
            //取用户的数量
            if (config.Onlinetimeout > 0 && userid != -1) //强制用户退出时间大于0，且用户id不为－1
            {
                onlineText = OnlineUsers.GetOnlineAllUserCount().ToString(); //取得在线用户数量
            }
            else
            {
                onlineText = OnlineUsers.GetCacheOnlineAllUserCount().ToString(); //取得在线用户数量
            }

            // Counterstyle is also the image folder name, and each digit becomes its own img tag,
            // so "105" becomes 1.gif, 0.gif and 5.gif from that folder.
            if (Utils.StrToInt(config.Counterstyle, 0) > 0) //让统计的量以图片方式显示
            {
                char[] digits = totalText.ToCharArray();
                totalText = "";
                for (int i = 0; i < digits.Length; i++)
                {
                    totalText = totalText + "<img border=0 src=\"" + BaseConfigs.GetWebpath + "images/counter/" + config.Counterstyle + "/" + digits[i].ToString() + ".gif\">";
                }

                digits = todayText.ToCharArray();
                todayText = "";
                for (int i = 0; i < digits.Length; i++)
                {
                    todayText = todayText + "<img border=0 src=\"" + BaseConfigs.GetWebpath + "images/counter/" + config.Counterstyle + "/" + digits[i].ToString() + ".gif\">";
                }

                digits = yesterdayText.ToCharArray();
                yesterdayText = "";
                for (int i = 0; i < digits.Length; i++)
                {
                    yesterdayText = yesterdayText + "<img border=0 src=\"" + BaseConfigs.GetWebpath + "images/counter/" + config.Counterstyle + "/" + digits[i].ToString() + ".gif\">";
                }

                digits = onlineText.ToCharArray();
                onlineText = "";
                for (int i = 0; i < digits.Length; i++)
                {
                    onlineText = onlineText + "<img border=0 src=\"" + BaseConfigs.GetWebpath + "images/counter/" + config.Counterstyle + "/" + digits[i].ToString() + ".gif\">";
                }
            }

            //入口数据
            System.Text.StringBuilder sShowNum = new System.Text.StringBuilder();
            // Clearing the buffer and disabling caching keeps the reply to just the script, and
            // makes each view fetch it again and reach the counting code.
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.Expires = 0;
            HttpContext.Current.Response.Cache.SetNoStore(); //HTTP1.1不缓存实现

            // Countertype 1 shows only the total, 2 shows all four labelled figures, and any other
            // value writes an empty reply.
            if (config.Countertype == 1)
            {                
                sShowNum.Append("document.write('" + totalText + "')");
            }
            else if (config.Countertype == 2)
            {
                sShowNum.Append("document.write('总访问量：" + totalText + "，今日访问：" + todayText + "，昨日访问：" + yesterdayText + "，在线：" + onlineText + "')");
            }            
            HttpContext.Current.Response.Write(sShowNum.ToString());
            HttpContext.Current.Response.End();
        }
    }
}
