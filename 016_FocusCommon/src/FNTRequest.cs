/*
 * Reads values from the current ASP.NET request through static helpers: HTTP method checks, named
 * parameters, page name, host and client IP. Members that read the request go through the Request
 * property, which is null outside a request. In that case IsPost and IsGet return false, the
 * string getters return an empty string and GetIP returns the loopback address. GetInt and
 * GetFloat build on GetString and share its query-before-form order. GetSearchEngines works only
 * on the referer string it is given.
 */
using System;
using System.IO;
using System.Net;
using System.Web;

namespace Focus.Common
{
    /// <summary>
    /// Request操作类：读取当前请求的参数、方法、地址等。没有HttpContext时返回空值或默认值。
    /// </summary>
    public class FNTRequest
    {
        /// <summary>
        /// 搜索引擎来路：域名关键字与名称。
        /// </summary>
        private static readonly string[,] searchEngines = {
            { "baidu.", "百度" }, { "google.", "Google" }, { "bing.com", "Bing" },
            { "sogou.com", "搜狗" }, { "soso.com", "搜搜" }, { "so.com", "360搜索" },
            { "sm.cn", "神马" }, { "youdao.com", "有道" }, { "yahoo.", "Yahoo" } };

        private static HttpRequest Request
        {
            // HttpContext.Current is read on every access, so the value follows whichever request
            // the calling thread is serving.
            get { return HttpContext.Current == null ? null : HttpContext.Current.Request; }
        }

        #region 请求方法

        /// <summary>
        /// 判断当前请求是否为POST。
        /// </summary>
        public static bool IsPost()
        {
            // The method name is compared exactly, so only the upper-case form "POST" counts.
            return Request != null && Request.HttpMethod == "POST";
        }

        /// <summary>
        /// 判断当前请求是否为GET。
        /// </summary>
        public static bool IsGet()
        {
            return Request != null && Request.HttpMethod == "GET";
        }

        #endregion

        #region 参数

        /// <summary>
        /// 读取参数：先取URL参数，为空时取表单参数，都没有返回空串。
        /// </summary>
        /// <param name="strName">参数名</param>
        public static string GetString(string strName)
        {
            HttpRequest request = Request;
            if (request == null || strName == null)
                return "";
            string value = request.QueryString[strName];
            // An empty query value also falls through to the form. With "?id=" in the URL and id=5
            // posted, the result is "5".
            if (string.IsNullOrEmpty(value))
                value = request.Form[strName];
            return value ?? "";
        }

        /// <summary>
        /// 读取整数参数（URL参数优先），不是整数时返回默认值。
        /// </summary>
        public static int GetInt(string strName, int defValue)
        {
            // A missing parameter reaches Utils.StrToInt as an empty string, never null, because
            // GetString substitutes it.
            return Utils.StrToInt(GetString(strName), defValue);
        }

        /// <summary>
        /// 读取浮点数参数（URL参数优先），不是数字时返回默认值。
        /// </summary>
        public static float GetFloat(string strName, float defValue)
        {
            return Utils.StrToFloat(GetString(strName), defValue);
        }

        #endregion

        #region 地址

        /// <summary>
        /// 返回当前页面的文件名，如"login.aspx"。
        /// </summary>
        public static string GetPageName()
        {
            HttpRequest request = Request;
            if (request == null)
                return "";
            // Only the last path segment is kept, and the query string is not part of
            // AbsolutePath. So "/admin/login.aspx?x=1" gives "login.aspx", and a path ending in
            // "/" gives an empty string.
            return Path.GetFileName(request.Url.AbsolutePath);
        }

        /// <summary>
        /// 返回当前请求的主机名，非默认端口时带端口，如"127.0.0.1:8080"。
        /// </summary>
        public static string GetCurrentFullHost()
        {
            HttpRequest request = Request;
            if (request == null)
                return "";
            Uri url = request.Url;
            // The port is appended only when it is not the scheme's default. Http on port 80 gives
            // the bare host, while port 8080 gives "host:8080".
            return url.IsDefaultPort ? url.Host : url.Host + ":" + url.Port;
        }

        /// <summary>
        /// 返回客户端IP地址；取不到或不是合法IP时返回"127.0.0.1"。
        /// 不采用X-Forwarded-For头，以免被伪造绕过IP限制。
        /// </summary>
        public static string GetIP()
        {
            HttpRequest request = Request;
            string ip = null;
            if (request != null)
            {
                try
                {
                    ip = request.UserHostAddress;
                }
                catch (NullReferenceException)
                {
                    // 没有工作请求（如单元测试中手工构造的请求）时取不到地址
                }
            }
            IPAddress address;
            // Any text that does not parse as an IPv4 or IPv6 address is replaced by the loopback
            // value, so callers always receive an address string.
            if (string.IsNullOrEmpty(ip) || !IPAddress.TryParse(ip, out address))
                return "127.0.0.1";
            return ip;
        }

        /// <summary>
        /// 由来路地址判断访问渠道：搜索引擎返回其名称，没有来路返回"直接访问"，其它返回"其它网站"。
        /// </summary>
        /// <param name="referer">来路地址</param>
        public static string GetSearchEngines(string referer)
        {
            if (string.IsNullOrEmpty(referer) || referer.Trim() == "")
                return "直接访问";
            Uri uri;
            // When the referer is not an absolute URI, the whole lowercased string stands in for
            // the host, so keys can still match inside it.
            string host = Uri.TryCreate(referer.Trim(), UriKind.Absolute, out uri) ? uri.Host.ToLower() : referer.ToLower();
            for (int i = 0; i < searchEngines.GetLength(0); i++)
            {
                string key = searchEngines[i, 0];
                if (host.Contains(key) && (host.StartsWith(key) || host.Contains("." + key)))
                    return searchEngines[i, 1];
            }
            // This result is reached for any non-empty referer whose host matches none of the
            // table's keys.
            return "其它网站";
        }

        #endregion
    }
}
