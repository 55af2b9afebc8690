/*
 * Keeps login state in one site cookie with several subkeys. WriteUserCookie copies any subkeys
 * the browser sent, then sets the user id, the encrypted password and the lifetime in minutes.
 * WriteCookie later reads that lifetime subkey so that each write keeps the same expiry. The
 * password is encrypted with AES in CBC mode, using a key and IV that both come from SHA-256 of
 * the secret, and is stored as URL-safe Base64. GetCookiePassword reverses these steps and returns
 * "" on any failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Focus.Common;
using Focus.Config;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 登录 Cookie 管理。站点 Cookie 名为 "fnt"，子键：userid、password（加密后的 MD5 密码）、
    /// expires、LeftUrl、MainUrl、UrlReferrer。子键的值都经过 UrlEncode。
    /// </summary>
    public class Logins
    {
        /// <summary>
        /// 站点 Cookie 名（logout 页用 new HttpCookie("fnt") 清除）
        /// </summary>
        public const string CookieName = "fnt";

        /// <summary>
        /// Guards the shared Random below, which is not safe for concurrent use from several
        /// request threads.
        /// </summary>
        private static readonly object lockHelper = new object();
        private static readonly Random random = new Random();

        #region Cookie 读写
        /// <summary>
        /// 读取站点 Cookie 的子键
        /// </summary>
        /// <param name="key">子键名</param>
        /// <returns>子键值，不存在返回 ""</returns>
        public static string GetCookie(string key)
        {
            HttpContext context = HttpContext.Current;
            // Returns "" both when there is no current request and when the cookie is missing, so
            // callers can't tell these apart from an empty value.
            if (context == null || context.Request.Cookies[CookieName] == null)
            {
                return "";
            }
            string value = context.Request.Cookies[CookieName][key];
            // Subkey values are stored UrlEncoded, so they are decoded here before being returned.
            return value == null ? "" : HttpUtility.UrlDecode(value);
        }

        /// <summary>
        /// 写站点 Cookie 的子键（其余子键保留）
        /// </summary>
        /// <param name="key">子键名</param>
        /// <param name="value">子键值</param>
        public static void WriteCookie(string key, string value)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return;
            }
            // Starts from the cookie the browser sent, so its other subkeys are sent back
            // unchanged.
            HttpCookie cookie = context.Request.Cookies[CookieName];
            if (cookie == null)
            {
                cookie = new HttpCookie(CookieName);
            }
            cookie.Values[key] = HttpUtility.UrlEncode(value == null ? "" : value);
            // Reapplies the lifetime that WriteUserCookie stored in the "expires" subkey. For
            // example, "30" sets the expiry to now plus 30 minutes, while 0 or an unparsable value
            // leaves a session cookie.
            int expires = Utils.StrToInt(HttpUtility.UrlDecode(cookie.Values["expires"] ?? ""), 0);
            if (expires > 0)
            {
                cookie.Expires = DateTime.Now.AddMinutes(expires);
            }
            SetCookieDomain(cookie);
            context.Response.AppendCookie(cookie);
        }

        /// <summary>
        /// 写登录 Cookie：userid 与加密后的密码
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="expires">有效期（分钟），0 为浏览器会话期</param>
        /// <param name="passwordkey">密码加密密钥（config.Passwordkey）</param>
        public static void WriteUserCookie(int uid, int expires, string passwordkey)
        {
            HttpContext context = HttpContext.Current;
            // If no user is found, nothing is written, even when a request is present.
            UserInfo userinfo = Users.GetUserInfo(uid);
            if (context == null || userinfo == null)
            {
                return;
            }
            HttpCookie cookie = new HttpCookie(CookieName);
            HttpCookie old = context.Request.Cookies[CookieName];
            if (old != null)
            {
                foreach (string k in old.Values.AllKeys)
                {
                    if (k != null)
                    {
                        // Copies values as stored, which are already encoded, so they are not
                        // encoded a second time.
                        cookie.Values[k] = old.Values[k];
                    }
                }
            }
            cookie.Values["userid"] = uid.ToString();
            // Encrypted and then UrlEncoded, which matches GetCookie decoding the value before
            // GetCookiePassword decrypts it.
            cookie.Values["password"] = HttpUtility.UrlEncode(SetCookiePassword(userinfo.Password, passwordkey));
            cookie.Values["expires"] = expires.ToString();
            if (expires > 0)
            {
                cookie.Expires = DateTime.Now.AddMinutes(expires);
            }
            SetCookieDomain(cookie);
            context.Response.AppendCookie(cookie);
        }

        /// <summary>
        /// 清除登录 Cookie（退出）
        /// </summary>
        public static void ClearUserCookie()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return;
            }
            // An empty cookie with an expiry in the past makes the browser drop it. The domain is
            // set the same way as on write, so the deletion reaches the same cookie.
            HttpCookie cookie = new HttpCookie(CookieName);
            cookie.Values.Clear();
            cookie.Expires = DateTime.Now.AddYears(-1);
            SetCookieDomain(cookie);
            context.Response.AppendCookie(cookie);
        }

        /// <summary>
        /// 设定了 Cookiedomain 且当前主机属于该域时，Cookie 写到该域
        /// </summary>
        private static void SetCookieDomain(HttpCookie cookie)
        {
            try
            {
                string domain = GeneralConfigs.GetConfig().Cookiedomain;
                // The configured domain is compared without its leading dot, so the bare host also
                // matches. Any error, such as having no request, is swallowed and the cookie stays
                // on the current host.
                if (domain != null && domain.Trim() != "" && HttpContext.Current.Request.Url.Host.EndsWith(domain.Trim().TrimStart('.'), StringComparison.OrdinalIgnoreCase))
                {
                    cookie.Domain = domain.Trim();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 密码加密
        /// <summary>
        /// 加密 Cookie 中的密码（AES，结果为 URL 安全的 Base64：- _ 代替 + /，无 = 填充）
        /// </summary>
        /// <param name="md5pwd">MD5 后的密码（“记住密码”时为密码本身）</param>
        /// <param name="key">密钥</param>
        public static string SetCookiePassword(string md5pwd, string key)
        {
            if (string.IsNullOrEmpty(md5pwd))
            {
                return "";
            }
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(md5pwd);
                // Makes the Base64 URL-safe by trimming the "=" padding and swapping "+" for "-"
                // and "/" for "_". For example, 16 bytes of ciphertext give 24 characters, which
                // become 22.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        /// <summary>
        /// 解密 Cookie 中的密码
        /// </summary>
        /// <param name="key">密钥</param>
        /// <returns>MD5 后的密码，无效时返回 ""</returns>
        public static string GetCookiePassword(string key)
        {
            return GetCookiePassword(GetCookie("password"), key);
        }

        /// <summary>
        /// 解密给定的 Cookie 密码
        /// </summary>
        /// <param name="cookiePassword">加密后的密码</param>
        /// <param name="key">密钥</param>
        /// <returns>加密前的密码，无效时返回 ""</returns>
        public static string GetCookiePassword(string cookiePassword, string key)
        {
            if (string.IsNullOrEmpty(cookiePassword))
            {
                return "";
            }
            try
            {
                using (Aes aes = CreateAes(key))
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    string base64 = cookiePassword.Trim().Replace('-', '+').Replace('_', '/');
                    // Restores the trimmed padding. A length of 22 gives (4 - 22 % 4) % 4 = 2, so
                    // two "=" are appended to reach 24, and a length that is already a multiple of
                    // 4 gets none.
                    base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
                    byte[] data = Convert.FromBase64String(base64);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch
            {
                // A wrong key, bad Base64 or bad padding all end here and give "".
                return "";
            }
        }

        /// <summary>
        /// 由密钥派生 AES 的 Key 与 IV
        /// </summary>
        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                // The 32-byte hash gives a 256-bit key. The IV is the first 16 bytes of a second
                // hash with a different prefix, so it is fixed for each secret: the same password
                // and secret always produce the same cookie value.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes("key:" + (key ?? "")));
                byte[] iv = new byte[16];
                Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes("iv:" + (key ?? ""))), iv, 16);
                aes.IV = iv;
            }
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
        #endregion

        /// <summary>
        /// 生成随机字符串
        /// </summary>
        /// <param name="length">长度</param>
        /// <param name="onlynum">为 true 时只含数字</param>
        public static string CreateAuthStr(int length, bool onlynum)
        {
            const string chars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // With onlynum set, only the first 10 characters, the digits, can be picked. For
            // example, a length of 4 gives four digits.
            int range = onlynum ? 10 : chars.Length;
            StringBuilder result = new StringBuilder(length);
            lock (lockHelper)
            {
                for (int i = 0; i < length; i++)
                {
                    result.Append(chars[random.Next(range)]);
                }
            }
            return result.ToString();
        }
    }
}
