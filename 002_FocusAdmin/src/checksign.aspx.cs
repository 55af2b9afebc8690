/*
 * Handles the sign-in handoff into the admin backend. OnInit reads username and sign from the
 * request and validates them through Users.CheckSign. It then runs the user through site-closed,
 * admin IP allowlist, IP denylist and group admin-permission checks in turn. Every path ends in a
 * redirect to the forum path with Userid, UserKey and Message pairs appended. For a recognised
 * user, UserKey is an MD5 of the user id, the sign and a fresh five-character code that
 * GenerateCheckCode also stores in a server cookie. IsFounderUid lets founders skip all four
 * checks.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Focus;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Admin
{
    public class checksign : System.Web.UI.Page
    {
        /// <summary>
        /// Starts at -1 so the redirect for a disallowed login type reports -1 as the user id.
        /// </summary>
        private int userid = -1;
        /// <summary>
        /// Overwritten by the out parameter of Users.CheckSign before any use.
        /// </summary>
        private int groupid = 4;

        private string message = "";
        private string username = "";
        private string sign = "";

        protected internal GeneralConfigInfo config;


        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            config = GeneralConfigs.GetConfig();

            username = FNTRequest.GetString("username");
            sign = FNTRequest.GetString("sign");

            StringBuilder returnurl = new StringBuilder();
            // Only login types 0 and 2 reach the sign check; any other value redirects at once
            // with an empty UserKey.
            if (config.Logintype != 0 && config.Logintype != 2)//只允许通过标准登录方式确定是否可以进入后台
            {
                returnurl.Append("Userid=" + userid.ToString() + "&");
                returnurl.Append("UserKey=&");
                returnurl.Append("Message=对不起，系统不允许这种方式登录后台。");
                this.Context.Response.Redirect(Utils.GetTrueForumPath() + "/" + returnurl.ToString());
            }
            else
            {
                // CheckSign yields the user id and fills groupid; a result of zero or below is
                // treated as a failed sign-in.
                userid = Users.CheckSign(username, sign, out groupid);
                if (userid > 0)
                {
                    //检查其当前组ID是否指定到某个团队，如果没有，那么将不能登录后台
                    bool flag = true;

                    UserGroupInfo mUserGroupinfo = UserGroups.GetUserGroupInfo(groupid);
                    if (flag)//系统已经关闭
                    {
                        // The checks are chained through flag, so only the first failing check
                        // sets message and later checks are skipped.
                        if (!IsFounderUid(userid) && config.Closed == 1)
                        {
                            message = config.Closedreason;
                            flag = false;
                        }
                    }

                    //是否被禁止访问后台
                    if (flag)
                    {
                        if (!IsFounderUid(userid) && config.Adminipaccess.Trim() != "")
                        {
                            string[] iparray;
                            // Adminipaccess holds one entry per line; when it is blank there is no
                            // restriction, otherwise the request IP must match an entry.
                            iparray = Utils.SplitString(config.Adminipaccess, "\n");
                            if (!Utils.InIPArray(FNTRequest.GetIP(), iparray))
                            {
                                message = "抱歉， 系统设置了后台IP访问限制，您无法访问本网站后台。";
                                flag = false;
                            }
                        }
                    }
                    //是否是禁止的IP用户
                    if (flag)
                    {
                        if (!IsFounderUid(userid) && config.Ipdenyaccess.Trim() != "")
                        {
                            string[] iparray;
                            iparray = Utils.SplitString(config.Ipdenyaccess, "\n");
                            // Ipdenyaccess works the opposite way: a match against any line blocks
                            // the user.
                            if (Utils.InIPArray(FNTRequest.GetIP(), iparray))
                            {
                                message = "由于您严重违反了网站的相关规定， 已被禁止访问。";
                                flag = false;
                            }
                        }
                    }
                    //组是否是管理员，如果不是那么跳转
                    if (flag)
                    {
                        // AllowAdmin of 0 on the user's group denies backend access to everyone
                        // except founders.
                        if (!IsFounderUid(userid) && mUserGroupinfo.AllowAdmin == 0)
                        {
                            message = "抱歉，您的帐户没有登陆后台管理系统的权限。";
                            flag = false;
                        }
                    }
                    //回写返回数据到页面
                    //生成KEY
                    string checkkey = Utils.MD5(userid.ToString() + sign + GenerateCheckCode());
                    // UserKey carries the MD5 built just above; Message stays empty only when
                    // every check passed.
                    returnurl.Append("Userid=" + userid.ToString() + "&");
                    returnurl.Append("UserKey=" + checkkey + "&");
                    returnurl.Append("Message=" + message);
                }
                else
                {
                    returnurl.Append("Userid=" + userid.ToString() + "&");
                    returnurl.Append("UserKey=&");
                    returnurl.Append("Message=用户名或密码错误！");
                }
                this.Context.Response.Redirect(Utils.GetTrueForumPath() + "/" + returnurl.ToString());
            }
        }

        /// <summary>
        /// 检查是否为创始人，未设置创始人时均视为创始人
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public bool IsFounderUid(int uid)
        {
            // A Founderuid of 0 means no founder is configured, so every uid counts as a founder
            // and bypasses the checks.
            if (BaseConfigs.GetBaseConfig().Founderuid == 0)
                return true;
            if (BaseConfigs.GetBaseConfig().Founderuid == uid)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private string GenerateCheckCode()
        {
            int number;
            char code;
            string checkCode = String.Empty;

            byte[] buffer = new byte[4];
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                // Builds five characters, each from its own four random bytes.
                for (int i = 0; i < 5; i++)
                {
                    random.GetBytes(buffer);
                    // Masking with int.MaxValue clears the sign bit so the modulo below never
                    // yields a negative offset.
                    number = BitConverter.ToInt32(buffer, 0) & int.MaxValue;

                    // Even numbers give a digit and odd numbers a letter, e.g. 12 gives '2' and 7
                    // gives 'A'+7, which is 'H'.
                    if (number % 2 == 0)
                        code = (char)('0' + (char)(number % 10));
                    else
                        code = (char)('A' + (char)(number % 26));

                    checkCode += code.ToString();
                }
            }
            // Stored under SignKey for config.Onlinetimeout; config must already be loaded, as it
            // is at the start of OnInit.
            Utils.WriteServerCookie("SignKey", checkCode, config.Onlinetimeout);
            return checkCode;
        }

    }
}
