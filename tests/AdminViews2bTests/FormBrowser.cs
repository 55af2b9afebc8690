using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;

namespace Focus.Tests
{
    /// <summary>
    /// 像浏览器一样提交后台表单：先取页面，收集表单中会提交的字段（隐藏域、文本框、选中的单选/复选框、下拉框、文本域），
    /// 用给定的值替换同名字段，再按下指定按钮提交（可带一个上传文件）。
    /// </summary>
    public class FormBrowser
    {
        readonly WebClientSession session;
        readonly Uri baseUri;

        public FormBrowser(SiteFixture site, WebClientSession session)
        {
            this.session = session;
            baseUri = new Uri(site.BaseUrl);
        }

        /// <summary>最后一次提交后的页面</summary>
        public string Page;

        /// <summary>取页面并提交；values 中的名称替换页面里所有同名字段（同名可给多次）</summary>
        public string Submit(string url, string button, params string[] values)
        {
            return Upload(url, button, null, null, null, null, values);
        }

        /// <summary>同 Submit，另以 multipart 上传一个文件 (fileField, fileName, contentType, content)</summary>
        public string Upload(string url, string button, string fileField, string fileName, string contentType, byte[] content, params string[] values)
        {
            var form = Fields(session.Get(url));
            var names = new HashSet<string>();
            for (int i = 0; i < values.Length; i += 2) names.Add(values[i]);
            form.RemoveAll(f => names.Contains(f.Key));
            for (int i = 0; i < values.Length; i += 2) form.Add(new KeyValuePair<string, string>(values[i], values[i + 1]));
            if (button != null) form.Add(new KeyValuePair<string, string>(button, "1"));
            if (fileField == null)
            {
                Page = session.Post(url, form);
                return Page;
            }
            var body = new MultipartFormDataContent();
            foreach (var f in form) body.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            var file = new ByteArrayContent(content);
            file.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            body.Add(file, fileField, fileName);
            using (var http = new HttpClient(new HttpClientHandler { CookieContainer = session.Cookies, AllowAutoRedirect = false }))
            using (var resp = http.PostAsync(new Uri(baseUri, url), body).Result)
            {
                Page = resp.Content.ReadAsStringAsync().Result;
            }
            return Page;
        }

        /// <summary>表单里浏览器会提交的字段</summary>
        public static List<KeyValuePair<string, string>> Fields(string page)
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach (Match m in Regex.Matches(page, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
            {
                var a = Attrs(m.Value);
                string type = a.ContainsKey("type") ? a["type"].ToLower() : "text";
                if (!a.ContainsKey("name") || type == "submit" || type == "button" || type == "file" || type == "image" || type == "reset") continue;
                if ((type == "checkbox" || type == "radio") && !a.ContainsKey("checked")) continue;
                form.Add(new KeyValuePair<string, string>(a["name"], a.ContainsKey("value") ? a["value"] : (type == "checkbox" || type == "radio" ? "on" : "")));
            }
            foreach (Match m in Regex.Matches(page, "<textarea\\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var a = Attrs(m.Groups[1].Value);
                if (a.ContainsKey("name")) form.Add(new KeyValuePair<string, string>(a["name"], WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'))));
            }
            foreach (Match m in Regex.Matches(page, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var a = Attrs(m.Groups[1].Value);
                var options = Regex.Matches(m.Groups[2].Value, "<option\\b[^>]*>", RegexOptions.IgnoreCase);
                Match chosen = options.Count > 0 ? options[0] : null;
                foreach (Match o in options) if (Attrs(o.Value).ContainsKey("selected")) { chosen = o; break; }
                if (a.ContainsKey("name") && chosen != null) form.Add(new KeyValuePair<string, string>(a["name"], Attrs(chosen.Value)["value"]));
            }
            return form;
        }

        static Dictionary<string, string> Attrs(string tag)
        {
            var a = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Regex.Matches(tag, "([\\w:-]+)(?:=\"([^\"]*)\")?"))
            {
                if (!a.ContainsKey(m.Groups[1].Value)) a[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            }
            return a;
        }
    }
}
