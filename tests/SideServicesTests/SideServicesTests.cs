/*
 * Checks side services of a running site instance from SiteFixture: the visit counter script, the
 * QQ customer-service widget script, the captcha with admin login, and the update program run
 * under mono. A second class sends a password mail in process through an SMTP server fixture and
 * reads what the server received. The site tests change general.config through Setting without
 * restoring it, and all tests in the class share one instance, so those changes carry over between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Focus.Config;
using Focus.Factory;
using Xunit;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 前台模板引用的计数器脚本和客服QQ脚本、验证码、命令行下的升级程序，对启动的网站实例
    /// </summary>
    public class SideServicesTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public SideServicesTests(SiteFixture site)
        {
            this.site = site;
        }

        int Int(string sql)
        {
            return Convert.ToInt32(site.Scalar(sql));
        }

        [Fact]
        public void AVisitMovesTheCountersAndTheScriptShowsThem()
        {
            site.Setting("general.config", "Countertype", "2");
            var visitor = site.NewClient();
            visitor.UserAgent = "Mozilla/5.0 (Windows NT 6.1) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/109.0 Safari/537.36";
            // The index visit comes with a search-engine referer and a Chrome on Windows NT 6.1
            // user agent. The assertions below expect these to be recorded as 百度 and Windows 7.
            visitor.Get("index.aspx", "http://www.baidu.com/s?wd=focus");
            // The counter is read after the index visit but before the stat script, and the script
            // request must add exactly one.
            int counter = Int("SELECT [counter] FROM [fnt_counter]");

            string script = visitor.Get("tools/stat.aspx", site.BaseUrl + "index.aspx");
            Assert.Equal(counter + 1, Int("SELECT [counter] FROM [fnt_counter]"));
            // Today and yesterday are read after the request. The online count varies, so the
            // check stops before it.
            Assert.StartsWith("document.write('总访问量：" + (counter + 1) + "，今日访问：" + Int("SELECT [today] FROM [fnt_counter]")
                + "，昨日访问：" + Int("SELECT [yesterday] FROM [fnt_counter]") + "，在线：", script);
            Assert.Equal("百度", site.Scalar("SELECT [site] FROM [fnt_countvisitor] WHERE [browser]='Chrome'"));
            Assert.Equal(1, Int("SELECT [counts] FROM [fnt_countsite] WHERE [countsite]=N'百度'"));
            Assert.Equal(1, Int("SELECT [counts] FROM [fnt_countos] WHERE [countos]='Windows 7'"));
            // The column follows the current month, for example countM3 in March.
            Assert.True(Int("SELECT [countM" + DateTime.Now.Month + "] FROM [fnt_countyear] WHERE [countyear]=" + DateTime.Now.Year) > 0);

            site.Setting("general.config", "Counterstyle", "1");
            Assert.Contains("总访问量：<img border=0 src=\"/images/counter/1/", visitor.Get("tools/stat.aspx"));

            site.Setting("general.config", "Counterbreak", "0");
            int visits = Int("SELECT COUNT(*) FROM [fnt_countvisitor]");
            visitor.Get("tools/stat.aspx");
            // With Counterbreak at 0, another stat request must leave the visitor row count
            // unchanged.
            Assert.Equal(visits, Int("SELECT COUNT(*) FROM [fnt_countvisitor]"));
        }

        [Fact]
        public void WidgetScriptListsTheAccountsTheAdminEntered()
        {
            string code = "<a href=\"http://sighttp.qq.com/cgi-bin/check?sigkey=k20001\">QQ</a>";
            // The admin adds the account by posting back the add form with these fields and
            // Button1.
            site.AdminClient().PostBack("admin/qqkefuadd.aspx", F("qq", "20001", "qqname", "售后小王", "d_color", "#ff0000", "code", code), "Button1");
            site.Setting("general.config", "Qqonline", "0");
            // With Qqonline at 0 the script returns an empty body.
            Assert.Equal("", site.NewClient().Get("tools/qqkefu.aspx"));

            site.Setting("general.config", "Qqonline", "1");
            string widget = site.NewClient().Get("tools/qqkefu.aspx");
            Assert.Contains("getonline?20001:", widget);
            Assert.Contains("售后小王", widget);

            site.Setting("qqkefu.config", "Code", "1");
            widget = site.NewClient().Get("tools/qqkefu.aspx");
            Assert.Contains("document.write('\\u003ca href=\\\"http://sighttp.qq.com/cgi-bin/check?sigkey=k20001\\\"\\u003eQQ\\u003c/a\\u003e')", widget);
            Assert.DoesNotContain("售后小王", widget);
        }

        [Fact]
        public void CaptchaIsAGifAndItsCodeIsWhatLoginAccepts()
        {
            var c = site.NewClient();
            string gif = c.Get("tools/verifyimage.aspx");
            Assert.Equal("image/gif", c.LastContentHeaders.ContentType.MediaType.ToLower());
            // The GIF body is read as a string, and only its first four header characters are
            // compared.
            Assert.Equal("GIF8", gif.Substring(0, 4));
            string code = c.Get("tools/checkcode.aspx");
            Assert.Matches("^[0-9A-Z]{5}$", code);
            // The cookie holds the code's number, not the code itself.
            Assert.NotEqual(code, c.Cookies.GetCookies(new Uri(site.BaseUrl))["CheckCode"].Value);

            // The lowercased code is accepted, so the comparison ignores case.
            c.Post("admin/login.aspx", new Dictionary<string, string> { { "username", "admin" }, { "password", "admin888" }, { "verify", code.ToLower() } });
            Assert.Equal(HttpStatusCode.Found, c.LastStatus);
            Assert.EndsWith("/admin/default.aspx", c.LastLocation.AbsolutePath);
            // 验证码只能用一次
            c.Get("admin/logout.aspx");
            Assert.Contains("验证码错误", c.Post("admin/login.aspx", new Dictionary<string, string> { { "username", "admin" }, { "password", "admin888" }, { "verify", code } }));
        }

        [Fact]
        public void UpdateExeUnderMonoDeletesSection17()
        {
            foreach (int id in new[] { 16, 17 })
            {
                site.Scalar("INSERT INTO [fnt_sorts] ([id],[typeid],[parentid],[parentidlist],[pathlist],[sortname],[layer],[subsortcount],[displayorder]) VALUES (" + id + ",1,0,'0','',N'栏目" + id + "',0,0,1)");
            }
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(site.SitePath, "bin", "Focus.Update.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // MONO_IOMAP=all makes Mono ignore case and accept backslashes in file paths.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                // Stdout is read fully before stderr, and the combined text becomes the failure
                // message.
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
                Assert.True(p.ExitCode == 0, output);
            }
            Assert.Equal(0, Int("SELECT COUNT(*) FROM [fnt_sorts] WHERE [id]=17"));
            Assert.Equal(1, Int("SELECT COUNT(*) FROM [fnt_sorts] WHERE [id]=16"));
        }
    }

    /// <summary>
    /// 系统邮件（Emails）经 System.Net.Mail 发往邮件设置中的 SMTP 服务器（本机 aiosmtpd），在进程内对输出目录下的 config/email.config
    /// </summary>
    public class MailTests : IClassFixture<SmtpServer>
    {
        readonly SmtpServer smtp;

        public MailTests(SmtpServer smtp)
        {
            this.smtp = smtp;
        }

        [Fact]
        public void PasswordMailArrivesAtTheSmtpServerOfTheSettings()
        {
            // Edits the email.config in the test output directory and puts back its original text
            // in finally.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "email.config");
            string old = File.ReadAllText(file);
            try
            {
                EmailConfigInfo info = EmailConfigs.GetConfig();
                info.Smtp = "127.0.0.1:" + smtp.Port;
                info.Sysemail = "site@example.test";
                Assert.True(EmailConfigs.SaveConfig(info));
                // Resets the mail sender so the next send uses the saved server and sender
                // address.
                Emails.ReSetISmtpMail();

                Assert.True(Emails.SendPswMail("zhao", "zhao@example.test", "Pw7788"));
                Assert.True(smtp.WaitFor("END MESSAGE"), smtp.Output);
                Assert.Contains("<zhao@example.test>", smtp.Output);
                Assert.Contains("<site@example.test>", smtp.Output);
                // The body is captured as the base64 text between the first blank line and the END
                // MESSAGE marker, then decoded as UTF-8.
                var body = Regex.Match(smtp.Output, @"\n\s*\n([A-Za-z0-9+/=\s]+?)-+ END MESSAGE");
                Assert.Contains("Pw7788", Encoding.UTF8.GetString(Convert.FromBase64String(body.Groups[1].Value)));
            }
            finally
            {
                File.WriteAllText(file, old);
            }
        }
    }
}
