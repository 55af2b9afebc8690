/*
 * HTTP module that, at the start of each request, matches the path against a name-dash-number
 * pattern and rewrites it to the page with the number as a query parameter. GetRewriteUrl holds
 * the mapping and returns null when no rewrite applies, so the request passes through unchanged.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace Focus.UrlRewrite
{
    /// <summary>
    /// 伪静态地址重写模块：把栏目与内容链接映射到真实页面
    /// sortlist-5.aspx → sortlist.aspx?sortid=5，productlist-5.aspx → productlist.aspx?sortid=5，
    /// newsview-12.aspx → newsview.aspx?id=12（以 view 结尾的页面取内容编号）
    /// </summary>
    public class UrlRewriter : IHttpModule
    {
        /// <summary>
        /// The page name must be letters only and the id digits only. Any extension matches but is
        /// replaced by .aspx, and the directory is kept, so "/news/newsview-12.html" becomes
        /// "/news/newsview.aspx?id=12".
        /// </summary>
        private static readonly Regex rewriteRule = new Regex(@"^(?<path>.*/)(?<page>[a-z]+)-(?<id>\d+)\.(?<ext>[a-z]+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public void Init(HttpApplication context)
        {
            context.BeginRequest += new EventHandler(ReUrl_BeginRequest);
        }

        public void Dispose()
        {
        }

        private void ReUrl_BeginRequest(object sender, EventArgs e)
        {
            HttpContext context = ((HttpApplication)sender).Context;
            string newurl = GetRewriteUrl(context.Request.Path, context.Request.Url.Query);
            if (newurl != null)
            {
                // RewritePath changes only the server-side path, so the browser keeps showing the
                // short address.
                context.RewritePath(newurl);
            }
        }

        /// <summary>
        /// 取得重写后的地址，不需重写时返回 null
        /// </summary>
        /// <param name="path">请求路径</param>
        /// <param name="query">原查询字符串（含 ?）</param>
        public static string GetRewriteUrl(string path, string query)
        {
            Match m = rewriteRule.Match(path);
            if (!m.Success)
            {
                return null;
            }
            string page = m.Groups["page"].Value;
            // The check ignores case, so "NewsView" also gets id.
            string param = page.EndsWith("view", StringComparison.OrdinalIgnoreCase) ? "id" : "sortid";
            string newurl = m.Groups["path"].Value + page + ".aspx?" + param + "=" + m.Groups["id"].Value;
            // An original query "?a=1" is appended as "&a=1", and a bare "?" is dropped.
            if (!string.IsNullOrEmpty(query) && query.Length > 1)
            {
                newurl += "&" + query.Substring(1);
            }
            return newurl;
        }
    }
}
