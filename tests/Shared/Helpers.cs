/*
 * Shared test helpers. Forms reads from HTML the fields a browser would submit and builds the
 * ordered name/value lists that posts take. It also locates tree checkboxes, posts the section-add
 * form and hashes passwords. SmtpServer runs aiosmtpd on a free loopback port, gathers everything
 * it prints, and lets tests wait until a given text shows up in that output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 表单页面的辅助方法：页面表单里浏览器会提交的字段（WebClientSession.PostBack 用它回发）
    /// </summary>
    public static class Forms
    {
        /// <summary>页面表单里浏览器会提交的字段（隐藏字段、文本框、选中的单选/复选框、下拉框的选中项、多行文本框），同名字段可有多个</summary>
        public static List<KeyValuePair<string, string>> Fields(string page)
        {
            var form = new List<KeyValuePair<string, string>>();
            // An input without a type counts as text. Submit, button, file, image and reset inputs
            // are skipped, as are unchecked checkboxes and radios. A checked box without a value
            // is sent as "on", and a text input without a value is sent as an empty string.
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
                // Leading CR and LF after the opening tag are dropped before HTML-decoding. A
                // textarea whose content starts with a newline therefore posts the text without
                // it.
                if (a.ContainsKey("name")) form.Add(new KeyValuePair<string, string>(a["name"], WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'))));
            }
            foreach (Match m in Regex.Matches(page, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var a = Attrs(m.Groups[1].Value);
                var options = Regex.Matches(m.Groups[2].Value, "<option\\b([^>]*)>([^<]*)", RegexOptions.IgnoreCase).Cast<Match>().ToList();
                // Uses the first option marked selected, or else the first option. It posts that
                // option's value attribute, or its decoded, trimmed text when there is no value. A
                // select with no options is skipped.
                var chosen = options.FirstOrDefault(o => Attrs(o.Groups[1].Value).ContainsKey("selected")) ?? options.FirstOrDefault();
                if (!a.ContainsKey("name") || chosen == null) continue;
                var option = Attrs(chosen.Groups[1].Value);
                form.Add(new KeyValuePair<string, string>(a["name"], option.ContainsKey("value") ? option["value"] : WebUtility.HtmlDecode(chosen.Groups[2].Value.Trim())));
            }
            return form;
        }

        static Dictionary<string, string> Attrs(string tag)
        {
            var a = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Matches a name with an optional ="..." value. Bare attributes such as checked or
            // selected map to an empty string, only double-quoted values are read, and the first
            // of any duplicate names wins.
            foreach (Match m in Regex.Matches(tag, "([\\w:-]+)(?:=\"([^\"]*)\")?"))
            {
                if (!a.ContainsKey(m.Groups[1].Value)) a[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            }
            return a;
        }

        /// <summary>表单字段：名, 值, 名, 值 …（同名可给多次）</summary>
        public static List<KeyValuePair<string, string>> F(params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            // Reads arguments in pairs, so an odd trailing name with no value is dropped.
            // F("a","1","b") yields only a=1.
            for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return form;
        }

        /// <summary>树形控件中文字为 label 的节点的复选框名称</summary>
        public static string TreeCheckBox(string page, string label)
        {
            // Expects the TreeView markup shape exactly: the checkbox immediately followed by an
            // anchor whose text is the label. If the node is not found, the test fails.
            var m = Regex.Match(page, "name=\"(TreeView1_cs_\\d+)\" type=\"checkbox\" /><a[^>]*>" + Regex.Escape(label) + "</a>");
            Assert.True(m.Success, "tree node " + label + " not found");
            return m.Groups[1].Value;
        }

        /// <summary>在 sortadd.aspx 添加栏目，返回回发后的页面；fields 为另外改动的表单项（值为 null 的不提交）</summary>
        public static string PostSection(WebClientSession c, string parent, string sorttype, string name, params string[] fields)
        {
            // The three fixed fields come first and the extra fields follow them. The form is
            // submitted through Button1.
            return c.PostBack("admin/sortadd.aspx", F("parentid", parent, "sorttype", sorttype, "sortname", name).Concat(F(fields)), "Button1");
        }

        /// <summary>栏目管理里添加一个新闻栏目（不勾“禁止水印”），返回它的编号</summary>
        public static int AddSection(SiteFixture site, WebClientSession c, string name)
        {
            PostSection(c, "0", "1", name, "disablewatermark", null);
            // Looks the new section up by name, so the name must be unique among sections for the
            // id to be the right one.
            return Convert.ToInt32(site.Scalar("SELECT id FROM fnt_sorts WHERE sortname='" + name + "'"));
        }

        public static string Md5(string s)
        {
            using (var md5 = MD5.Create())
            {
                // Returns the 32-character lowercase hex digest of the string's UTF-8 bytes.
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
            // -n and -l make aiosmtpd listen on the chosen loopback port, with no further options
            // passed.
            var psi = new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Unbuffered output makes each printed line reach OutputDataReceived as soon as it is
            // written, so WaitFor sees mail without delay.
            psi.EnvironmentVariables["PYTHONUNBUFFERED"] = "1";
            process = Process.Start(psi);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            // stderr is read but discarded so its pipe cannot fill and stall the process.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Tries to connect 100 times, 100 ms apart. If the port never opens, the constructor
            // throws.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; } catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("aiosmtpd did not start on port " + Port);
        }

        /// <summary>已收到的全部邮件（调试输出）</summary>
        public string Output
        {
            // Locks because OutputDataReceived appends from another thread.
            get { lock (output) return output.ToString(); }
        }

        /// <summary>等到输出中出现 text（最多 30 秒），返回是否出现</summary>
        public bool WaitFor(string text)
        {
            // 300 checks, 100 ms apart, give the 30 seconds.
            for (int i = 0; i < 300; i++)
            {
                if (Output.Contains(text)) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            // Kill can throw InvalidOperationException if the process ends between the check and
            // the call. That exception is ignored.
            try { if (!process.HasExited) process.Kill(); } catch (InvalidOperationException) { }
            process.Dispose();
        }
    }
}
