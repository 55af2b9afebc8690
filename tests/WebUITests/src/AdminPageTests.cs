using System;
using System.IO;
using System.Web;
using Focus.Config;
using Focus.Entity;
using Focus.Web.UI.Pages;
using Xunit;

namespace Focus.Tests
{
    [Collection("StandIn")]
    public class AdminPageTests
    {
        private class ProbePage : AdminPage
        {
            public bool ran;
            protected override void ShowPage() { ran = true; }
            public void RunInit() { OnInit(EventArgs.Empty); }
        }

        [Fact]
        public void OnlyAllowedAdministratorsGetIn()
        {
            GeneralConfigInfo config = new GeneralConfigInfo();
            UserGroupInfo admins = new UserGroupInfo { Groupid = 1, AllowAdmin = 1 };
            UserGroupInfo members = new UserGroupInfo { Groupid = 6, AllowAdmin = 0 };
            UserGroupInfo banned = new UserGroupInfo { Groupid = 3, AllowAdmin = 1 };

            Assert.Equal("", AdminPage.CheckAdminAccess(2, 1, admins, false, config, "127.0.0.1"));
            Assert.NotEqual("", AdminPage.CheckAdminAccess(-1, 4, admins, false, config, "127.0.0.1"));
            Assert.NotEqual("", AdminPage.CheckAdminAccess(2, 6, members, false, config, "127.0.0.1"));
            Assert.NotEqual("", AdminPage.CheckAdminAccess(2, 3, banned, false, config, "127.0.0.1"));
            Assert.Equal("", AdminPage.CheckAdminAccess(1, 6, members, true, config, "127.0.0.1"));
        }

        [Fact]
        public void AnonymousVisitorIsSentToLoginBeforeThePageRuns()
        {
            //设置和页面对象先在没有 HttpContext 时建好(Mono 在假的 HttpContext 下读不了 web 配置)
            BaseConfigs.GetBaseConfig();
            GeneralConfigs.GetConfig();
            LicenseConfigs.GetConfig();
            ProbePage page = new ProbePage();
            StringWriter output = new StringWriter();
            HttpContext.Current = new HttpContext(new HttpRequest("newsmanage.aspx", "http://127.0.0.1/admin/newsmanage.aspx", ""), new HttpResponse(output));
            try
            {
                page.RunInit();
                Assert.False(page.ran);
                Assert.Equal("/admin/login.aspx", HttpContext.Current.Response.RedirectLocation);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
