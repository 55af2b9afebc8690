/*
 * Drives the founder's admin pages over HTTP against one shared site and checks both the replies
 * and what ends up in the config files under the site path. Each test signs in with its own client
 * from the fixture. The fixture and its files last for the whole class, so tests that change
 * sign-in or access rules undo those changes in finally blocks. GeneralConfig rereads
 * general.config from disk on every call, so each assertion sees what the last postback saved.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 创始人的站点设置、软件注册、修改密码和客户端登录
    /// </summary>
    public class SiteSettingsTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// xUnit shares one fixture instance across every test in this class, so a setting written
        /// by one test is still there for the others.
        /// </summary>
        readonly SiteFixture site;

        public SiteSettingsTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Reads the file fresh on every call instead of caching it, because the postbacks rewrite
        /// it between assertions.
        /// </summary>
        string GeneralConfig()
        {
            return File.ReadAllText(Path.Combine(site.SitePath, "config", "general.config"));
        }

        [Fact]
        public void ClientSignOnSignsTheUserIn()
        {
            // The client sign is the upper-case hex MD5 of the user name followed by the MD5 of
            // the password, here admin with admin888.
            string sign = Forms.Md5("admin" + Forms.Md5("admin888")).ToUpper();
            var c = site.NewClient();
            c.Get("admin/checksign.aspx?username=admin&sign=" + sign);
            Assert.Equal(HttpStatusCode.Found, c.LastStatus);
            // A correct sign redirects with user id 1 and a 32-character lowercase hex key in the
            // query string.
            var key = Regex.Match(c.LastLocation.OriginalString, "Userid=1&UserKey=([0-9a-f]{32})&");
            Assert.True(key.Success, c.LastLocation.OriginalString);
            // KEY 留在服务器端，Cookie 里只有它的编号
            string signkey = c.Cookies.GetCookies(new Uri(site.BaseUrl))["SignKey"].Value;
            // The key must not be computable from the user id, the sign and the cookie value.
            Assert.NotEqual(Forms.Md5("1" + sign + signkey), key.Groups[1].Value);

            // Sending the sign and the key to clogin.aspx signs the client in and redirects to the
            // admin default page, after which systeminf.aspx serves its signed-in content.
            c.Get("admin/clogin.aspx?username=admin&sign=" + sign + "&userkey=" + key.Groups[1].Value);
            Assert.Equal(HttpStatusCode.Found, c.LastStatus);
            Assert.EndsWith("/admin/default.aspx", c.LastLocation.AbsolutePath);
            Assert.Contains("Focus BMS", c.Get("admin/systeminf.aspx"));
            // Presenting the same key a second time returns the timeout page, so each key is
            // accepted once.
            Assert.Contains("登录超时", c.Get("admin/clogin.aspx?username=admin&sign=" + sign + "&userkey=" + key.Groups[1].Value));

            var wrong = site.NewClient();
            // A sign built from a wrong password, left in lower case here, gets user id -1 and an
            // empty key.
            wrong.Get("admin/checksign.aspx?username=admin&sign=" + Forms.Md5("admin" + Forms.Md5("wrong")));
            Assert.Contains("Userid=-1&UserKey=&", wrong.LastLocation.OriginalString);
        }

        [Fact]
        public void ChangedPasswordWorksAtNextSignIn()
        {
            var c = site.AdminClient();
            // The first two attempts are refused: one with a wrong old password, one with new
            // passwords that differ by a single character. Neither changes the stored password.
            Assert.Contains("alert('旧密码错误')", c.PostBack("admin/changepassword.aspx", F("oldpassword", "wrong", "newpassword1", "NewPass04", "newpassword2", "NewPass04"), "Button1"));
            Assert.Contains("alert('两次输入密码不相同')", c.PostBack("admin/changepassword.aspx", F("oldpassword", "admin888", "newpassword1", "NewPass04", "newpassword2", "NewPass4"), "Button1"));
            // The fixture is shared, so the real change is wrapped to make sure the password is
            // put back whatever the assertions do.
            try
            {
                c.PostBack("admin/changepassword.aspx", F("oldpassword", "admin888", "newpassword1", "NewPass04", "newpassword2", "NewPass04"), "Button1");
                // After the change the old password no longer reaches the frameset and the new one
                // does.
                Assert.DoesNotContain("<frameset", site.NewClient().Login("admin", "admin888"));
                Assert.Contains("<frameset", site.NewClient().Login("admin", "NewPass04"));
            }
            finally
            {
                // A fresh client tries the new password. Only if that works was the change made,
                // and it is then reversed; otherwise nothing is posted.
                var back = site.NewClient();
                if (back.Login("admin", "NewPass04").Contains("<frameset"))
                {
                    back.PostBack("admin/changepassword.aspx", F("oldpassword", "NewPass04", "newpassword1", "admin888", "newpassword2", "admin888"), "Button1");
                }
            }
        }

        [Fact]
        public void RegistrationRefusesAnyKeyAndTheSiteStaysUnregistered()
        {
            var c = site.AdminClient();
            string page = c.Get("admin/registration.aspx");
            // The page shows the site's own host and port as the address to register, and reports
            // the software as unregistered.
            Assert.Contains("value=\"127.0.0.1:" + site.HttpPort + "\"", page);
            Assert.Contains("软件未注册", page);
            // Four well-formed eight-character groups still get the wrong-code alert. A short
            // first group with the others missing gets a different, malformed-code alert.
            Assert.Contains("alert('抱歉！注册码错误。')", c.PostBack("admin/registration.aspx", F("License1", "ABCDEF12", "License2", "34567890", "License3", "ABCDEF12", "License4", "34567890"), "reistrater"));
            Assert.Contains("alert('抱歉！注册码不正确。')", c.PostBack("admin/registration.aspx", F("License1", "ABC"), "reistrater"));
            // Neither attempt writes a Serial element into license.config, and the page still
            // reports the site as unregistered.
            Assert.DoesNotContain("<Serial>", File.ReadAllText(Path.Combine(site.SitePath, "config", "license.config")));
            Assert.Contains("软件未注册", c.Get("admin/registration.aspx"));
        }

        [Fact]
        public void BaseSettingsAreSavedToGeneralConfig()
        {
            var c = site.AdminClient();
            // Form field names and saved element names differ in case. For example, ImgPagesize is
            // stored as Imgpagesize and CommentMustCheck as Commentmustcheck, so each check below
            // spells the stored form.
            c.PostBack("admin/baseset.aspx", F("webtitle", "站点A06", "weburl", "http://127.0.0.1/a06/", "Pagesize", "15", "ImgPagesize", "9", "Seccodestatus", "login.aspx,forget.aspx", "CommentMustCheck", "1"), "SaveInfo");
            string config = GeneralConfig();
            Assert.Contains("<Webtitle>站点A06</Webtitle>", config);
            Assert.Contains("<Weburl>http://127.0.0.1/a06/</Weburl>", config);
            Assert.Contains("<Pagesize>15</Pagesize>", config);
            Assert.Contains("<Imgpagesize>9</Imgpagesize>", config);
            Assert.Contains("<Seccodestatus>login.aspx,forget.aspx</Seccodestatus>", config);
            Assert.Contains("<Commentmustcheck>1</Commentmustcheck>", config);
            // The saved title is also read back into the form field on the next visit.
            Assert.Contains("value=\"站点A06\"", c.Get("admin/baseset.aspx"));
        }

        [Fact]
        public void ClosedSiteAndIpListsRefusePublicVisitors()
        {
            // Uses the site's index page if it exists. Otherwise it writes a one-line page that
            // inherits BasePage, so the closed-site and IP rules that class applies still run for
            // a public request.
            string url = "index.aspx";
            if (!File.Exists(Path.Combine(site.SitePath, url)))
            {
                url = "a07.aspx";
                File.WriteAllText(Path.Combine(site.SitePath, url), "<%@ Page Language=\"C#\" Inherits=\"Focus.Web.UI.Pages.BasePage\" %>");
            }
            var c = site.AdminClient();
            var visitor = site.NewClient();
            try
            {
                // Closing the site with a reason and logintype 1 must show that reason to
                // anonymous visitors.
                c.PostBack("admin/visitormanage.aspx", F("closed", "1", "closedreason", "A07维护中", "logintype", "1"), "SaveInfo");
                Assert.Contains("<Closed>1</Closed>", GeneralConfig());
                Assert.Contains("<Logintype>1</Logintype>", GeneralConfig());
                Assert.Contains("A07维护中", visitor.Get(url));
                // While the site is closed, the sign-up name check is refused with 403 instead of
                // answering True.
                Assert.DoesNotContain("True", visitor.Get("reghandler.ashx?Action=Name&Value=a07nobody"));
                Assert.Equal(HttpStatusCode.Forbidden, visitor.LastStatus);

                c.PostBack("admin/visitormanage.aspx", F("closed", "0", "logintype", "0", "Ipdenyaccess", "10.0.0.1\r\n127.0.0.*"), "SaveInfo");
                Assert.Contains("已被禁止访问", visitor.Get(url));

                // With the deny list cleared, an allow list holding only 10.x addresses refuses
                // the loopback client with a different message.
                c.PostBack("admin/visitormanage.aspx", F("Ipdenyaccess", "", "Ipaccess", "10.1.1.1\r\n10.2.2.*"), "SaveInfo");
                Assert.Contains("设置了IP访问限制", visitor.Get(url));
            }
            finally
            {
                // Every field touched above is reset here, so later tests on this fixture see an
                // open site even when an assertion failed.
                c.PostBack("admin/visitormanage.aspx", F("closed", "0", "logintype", "0", "Ipaccess", "", "Ipdenyaccess", ""), "SaveInfo");
            }
            // After the reset the page is served with 200 and shows neither refusal message.
            string open = visitor.Get(url);
            Assert.Equal(HttpStatusCode.OK, visitor.LastStatus);
            Assert.DoesNotContain("A07维护中", open);
            Assert.DoesNotContain("访问限制", open);
        }

        [Fact]
        public void WatermarkSettingsMarkAnUploadedPicture()
        {
            var c = site.AdminClient();
            // Sets a text watermark at position 5, which the pixel check below treats as the
            // centre of the image.
            c.PostBack("admin/watermarkset.aspx", F("allowwatermark", "1", "watermarktype", "0", "watermarkstatus", "5", "watermarktext", "FOCUS A09", "watermarkfontsize", "24"), "SaveInfo");
            string config = GeneralConfig();
            Assert.Contains("<Allowwatermark>1</Allowwatermark>", config);
            Assert.Contains("<Watermarkstatus>5</Watermarkstatus>", config);
            Assert.Contains("<Watermarktext>FOCUS A09</Watermarktext>", config);
            Assert.Contains("<Watermarkfontsize>24</Watermarkfontsize>", config);
            // A JPG quality of 150 is outside 0-100, so it is refused with an alert and the stored
            // quality stays 80.
            Assert.Contains("alert('JPG图片质量只能在0-100之间')", c.PostBack("admin/watermarkset.aspx", F("attachimgquality", "150"), "SaveInfo"));
            Assert.Contains("<Attachimgquality>80</Attachimgquality>", GeneralConfig());

            // 上传一张纯色图片：水印文字在正中（位置 5），四角不变
            Color fill = Color.FromArgb(40, 90, 160);
            // A 300x200 PNG of a single colour, so any pixel that moves away from that colour was
            // drawn by the watermark.
            byte[] png;
            using (var bmp = new Bitmap(300, 200))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(fill);
                bmp.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            // Uploads need a section id, so a new section is created to receive them.
            int sortid = Forms.AddSection(site, c, "A09栏目");
            Func<string, int> uploadAndCountChanged = name =>
            {
                // The upload reply calls parent.ReturnValue with an id and the saved path, which
                // is relative to the site's upload folder.
                string page = c.Post("admin/upload.aspx?type=image&sortid=" + sortid, F(), "uploadfile", name, "image/png", png);
                var saved = Regex.Match(page, @"parent\.ReturnValue\('\d+','([^']+)'");
                Assert.True(saved.Success, page);
                using (var img = new Bitmap(Path.Combine(site.SitePath, "upload", saved.Groups[1].Value)))
                {
                    // A pixel counts as changed when the sum of its per-channel RGB differences
                    // from the fill exceeds 60. White (255,255,255) differs by 215+165+95 = 475,
                    // while shifts of a few units per channel stay below the limit.
                    Func<int, int, bool> changed = (x, y) => { var p = img.GetPixel(x, y); return Math.Abs(p.R - fill.R) + Math.Abs(p.G - fill.G) + Math.Abs(p.B - fill.B) > 60; };
                    int centre = 0, corners = 0;
                    // Rows 85 to 114 form a 30-pixel band across the full width, centred on the
                    // middle row 100.
                    for (int x = 0; x < 300; x++)
                        for (int y = 85; y < 115; y++)
                            if (changed(x, y)) centre++;
                    // Checks the 30x30 top-left square and its mirror at the bottom-right. Neither
                    // may contain a single changed pixel.
                    for (int x = 0; x < 30; x++)
                        for (int y = 0; y < 30; y++)
                            if (changed(x, y) || changed(299 - x, 199 - y)) corners++;
                    Assert.Equal(0, corners);
                    return centre;
                }
            };
            // More than 100 changed pixels in the band shows that a watermark was drawn in the
            // centre.
            Assert.True(uploadAndCountChanged("a09.png") > 100, "text watermark pixels in the centre");

            // 图片水印：站点自带的 watermark/watermark.gif 半透明叠在正中（水印文字清空，图片缺失时回落到文字也不会留下痕迹）
            c.PostBack("admin/watermarkset.aspx", F("watermarktype", "1", "watermarkpic", "watermark.gif", "watermarktext", ""), "SaveInfo");
            Assert.Contains("<Watermarktype>1</Watermarktype>", GeneralConfig());
            Assert.True(uploadAndCountChanged("a09pic.png") > 100, "picture watermark pixels in the centre");
        }
    }
}
