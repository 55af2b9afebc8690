/*
 * Tests the back-office entry flow over HTTP against the site the fixture starts: signing in to
 * the frameset, refusal of a bad password, a wrong captcha or an empty user name, the
 * remembered-password cookie, the redirect of anonymous requests, and logout. xUnit creates one
 * SiteFixture for the class and shares it, and each test works through a client it gets from that
 * fixture.
 */
using System.Collections.Generic;
using System.Net;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 后台登录、框架页和退出（通过启动的网站走 HTTP）
    /// </summary>
    public class AdminEntryTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public AdminEntryTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void FounderSignsInAndReachesTheFrameset()
        {
            var c = site.NewClient();
            // Login returns the page reached after signing in. For the founder account that page
            // is a frameset whose frames load the left menu and the system-info page.
            string page = c.Login("admin", "admin888");
            Assert.Contains("<frameset", page);
            Assert.Contains("leftmenu.aspx", page);
            Assert.Contains("systeminf.aspx", page);
            Assert.Contains("Focus BMS", c.Get("admin/systeminf.aspx"));
            Assert.Contains("管理员(admin)", c.Get("admin/bottom.aspx"));
        }

        [Fact]
        public void WrongPasswordAndWrongCaptchaAreRefused()
        {
            var c = site.NewClient();
            Assert.Contains("用户名或密码错误", c.Login("admin", "wrong"));
            // Captcha returns the code for this session, as the next test shows by posting it.
            // Here the code is deliberately not posted, so only the captcha check can cause the
            // refusal.
            c.Captcha();
            string page = c.Post("admin/login.aspx", new Dictionary<string, string> { { "username", "admin" }, { "password", "admin888" }, { "verify", "-" } });
            Assert.Contains("验证码错误", page);
            // Verify is wrong here as well, yet the test expects the empty-name message.
            page = c.Post("admin/login.aspx", new Dictionary<string, string> { { "username", "" }, { "password", "x" }, { "verify", "x" } });
            Assert.Contains("用户名不能为空", page);
        }

        [Fact]
        public void RememberedPasswordFillsTheFormButIsNotStoredAsText()
        {
            var c = site.NewClient();
            // is_savepassword asks the site to remember the password in a cookie.
            c.Post("admin/login.aspx", new Dictionary<string, string> { { "username", "admin" }, { "password", "admin888" }, { "verify", c.Captcha() }, { "is_savepassword", "1" } });
            string saved = c.Cookies.GetCookies(new System.Uri(site.BaseUrl))["savepassword"].Value;
            Assert.NotEqual("", saved);
            // The cookie must not contain the plain password, but after logout the form still
            // refills it. So the site turns the stored value back into the password when it
            // renders login.aspx.
            Assert.DoesNotContain("admin888", saved);
            c.Get("admin/logout.aspx");
            Assert.Contains("name=\"password\" value=\"admin888\"", c.Get("admin/login.aspx"));
        }

        [Fact]
        public void AdminPageWithoutSignInIsSentToLogin()
        {
            var c = site.NewClient();
            c.Get("admin/systeminf.aspx");
            // The assertion on 302 Found depends on the client reporting the redirect itself
            // rather than the login page it points to.
            Assert.Equal(HttpStatusCode.Found, c.LastStatus);
            Assert.EndsWith("/admin/login.aspx", c.LastLocation.AbsolutePath);
        }

        [Fact]
        public void LogoutEndsTheSession()
        {
            // AdminClient returns a client that is already signed in.
            var c = site.AdminClient();
            c.Get("admin/logout.aspx");
            c.Get("admin/default.aspx");
            Assert.Equal(HttpStatusCode.Found, c.LastStatus);
            Assert.EndsWith("/admin/login.aspx", c.LastLocation.AbsolutePath);
        }
    }
}
