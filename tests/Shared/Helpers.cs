using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 表单页面的辅助方法：像浏览器一样带上页面上所有字段回发
    /// </summary>
    public static class Forms
    {
        /// <summary>页面表单里浏览器会提交的字段（文本框、选中的单选/复选框、下拉框的选中项、多行文本框、隐藏字段）</summary>
        public static Dictionary<string, string> Fields(string page)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = Attr(m.Value, "name"), type = (Attr(m.Value, "type") ?? "text").ToLower(), value = Attr(m.Value, "value");
                if (name == null || type == "submit" || type == "button" || type == "image" || type == "file") continue;
                if ((type == "radio" || type == "checkbox") && m.Value.IndexOf("checked", StringComparison.OrdinalIgnoreCase) < 0) continue;
                form[name] = value ?? (type == "radio" || type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(page, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
            }
            foreach (Match m in Regex.Matches(page, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"");
                if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                if (option.Success) form[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
            }
            return form;
        }

        static string Attr(string tag, string name)
        {
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>打开页面，改动几个字段后按下按钮提交（未改动的字段按页面上的值提交）</summary>
        public static string Submit(this WebClientSession c, string url, IDictionary<string, string> changes, string button, params KeyValuePair<string, string>[] extra)
        {
            var form = Fields(c.Get(url));
            foreach (var f in changes) form[f.Key] = f.Value;
            if (button != null) form[button] = "1";
            return c.Post(url, form.Concat(extra));
        }

        /// <summary>树形控件中文字为 label 的节点的复选框名称</summary>
        public static string TreeCheckBox(string page, string label)
        {
            var m = Regex.Match(page, "name=\"(TreeView1_cs_\\d+)\" type=\"checkbox\" /><a[^>]*>" + Regex.Escape(label) + "</a>");
            Assert.True(m.Success, "tree node " + label + " not found");
            return m.Groups[1].Value;
        }

        /// <summary>页面弹出的提示或跳转脚本</summary>
        public static string Script(string page)
        {
            return string.Join(" ", Regex.Matches(page, @"alert\('[^']*'\)|window\.location\.href='[^']*'").Cast<Match>().Select(m => m.Value));
        }

        /// <summary>栏目管理里添加一个新闻栏目（不勾“禁止水印”），返回它的编号</summary>
        public static int AddSection(SiteFixture site, WebClientSession c, string name)
        {
            var form = Fields(c.Get("admin/sortadd.aspx"));
            form.Remove("disablewatermark");
            form["sortname"] = name;
            form["sorttype"] = "1";
            form["Button1"] = "1";
            c.Post("admin/sortadd.aspx", form);
            return Convert.ToInt32(site.Scalar("SELECT id FROM fnt_sorts WHERE sortname='" + name + "'"));
        }

        /// <summary>带来路（Referer）向 url 上传文件 uploadfile，返回页面</summary>
        public static string Upload(SiteFixture site, WebClientSession c, string url, string name, string type, byte[] data)
        {
            using (var http = new HttpClient(new HttpClientHandler { CookieContainer = c.Cookies, AllowAutoRedirect = false }))
            {
                var file = new ByteArrayContent(data);
                file.Headers.ContentType = new MediaTypeHeaderValue(type);
                file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"uploadfile\"", FileName = "\"" + name + "\"" };
                var body = new MultipartFormDataContent();
                body.Add(file);
                var req = new HttpRequestMessage(HttpMethod.Post, site.BaseUrl + url) { Content = body };
                req.Headers.Referrer = new Uri(site.BaseUrl + url);
                return http.SendAsync(req).Result.Content.ReadAsStringAsync().Result;
            }
        }

        public static string Md5(string s)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
            }
        }
    }

    /// <summary>
    /// 收信用的 SMTP 服务器：Debian 的 python3-aiosmtpd（apt-get install -y python3-aiosmtpd），
    /// /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:端口 把收到的每封信打印到标准输出
    /// </summary>
    public class SmtpServer : IDisposable
    {
        public readonly int Port;
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public SmtpServer()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var psi = new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["PYTHONUNBUFFERED"] = "1";
            process = Process.Start(psi);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; } catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("aiosmtpd did not start on port " + Port);
        }

        /// <summary>已收到的全部邮件（调试输出）</summary>
        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        /// <summary>等到输出中出现 text（最多 30 秒），返回是否出现</summary>
        public bool WaitFor(string text)
        {
            for (int i = 0; i < 300; i++)
            {
                if (Output.Contains(text)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            try { if (!process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
            process.Dispose();
        }
    }
}
