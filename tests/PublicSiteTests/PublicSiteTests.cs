/*
 * Visits the public pages built from the default templates as a new visitor, a signed-in member or
 * the admin. The fixture holds seeded sections, items, users and an order. Assertions read page
 * text and, through Scalar, the database rows that the pages change. Settings are changed only
 * inside using blocks around site.Setting. Mail goes to the local SmtpServer, whose captured
 * output the tests search.
 */
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 前台页面（由 templates/default 编译而成）：以新访客和会员的身份走 HTTP
    /// </summary>
    public class PublicSiteTests : IClassFixture<PublicSiteFixture>, IClassFixture<SmtpServer>
    {
        readonly PublicSiteFixture site;
        readonly SmtpServer smtp;

        public PublicSiteTests(PublicSiteFixture site, SmtpServer smtp)
        {
            this.site = site;
            this.smtp = smtp;
        }

        /// <summary>
        /// Shortcut for a query that returns a single integer.
        /// </summary>
        int Int(string sql)
        {
            return Convert.ToInt32(site.Scalar(sql));
        }

        [Fact]
        public void HomePageShowsTheRecentItemsOfEverySection()
        {
            string page = site.NewClient().Get("index.aspx");
            // One seeded item or link from each kind of section, plus the poll, the section intro
            // and the stats script.
            foreach (string text in new[] { "新闻中心", "newsview-1.aspx", "公司新闻乙", "产品甲", "产品乙", "jobview-2.aspx", "测试工程师",
                "http://127.0.0.1/b", "链接甲", "留言甲", "广告乙", "instrview.aspx?sortid=7", "vote.aspx?id=1", "网站满意度",
                "downloadview-1.aspx", "软件乙", "tools/stat.aspx" })
            {
                Assert.Contains(text, page);
            }
            // An item that has not been approved stays off the home page, and the online-service
            // script is absent while Qqonline is off.
            Assert.DoesNotContain("待审新闻丙", page);
            Assert.DoesNotContain("tools/qqkefu.aspx", page);
            // Inside the using block Qqonline is 1, so the home page adds the script tag.
            using (site.Setting("general.config", "Qqonline", "1"))
            {
                Assert.Contains("<script type=\"text/javascript\" src=\"tools/qqkefu.aspx\"></script>", site.NewClient().Get("index.aspx"));
            }
        }

        [Fact]
        public void SectionPageOpensByIdAndByRewrittenUrl()
        {
            var c = site.NewClient();
            // Each view of a section adds one to its counts column.
            int counts = Int("SELECT [counts] FROM [fnt_sorts] WHERE [id]=1");
            string page = c.Get("sortlist-1.aspx");
            Assert.Equal(counts + 1, Int("SELECT [counts] FROM [fnt_sorts] WHERE [id]=1"));
            Assert.Contains("<h1>新闻中心</h1>", page);
            Assert.Contains("公司新闻甲", page);
            // The query-string form sortlist.aspx?sortid=9 serves the same kind of page as the
            // rewritten sortlist-N.aspx form.
            Assert.Contains("软件甲", c.Get("sortlist.aspx?sortid=9"));
            // An unknown id gets the not-found message instead of an error.
            Assert.Contains("该栏目不存在。", c.Get("sortlist-999.aspx"));
        }

        [Fact]
        public void ReadNewsAndCommentWithSupportAndOppose()
        {
            var c = site.Member("zhang", "zhang123");
            Assert.Contains("新闻甲的正文", c.Get("newsview-1.aspx"));
            // An unapproved item is shown only as a not-approved notice.
            Assert.Contains("此新闻信息未经审核！", c.Get("newsview.aspx?id=3"));
            // A one-character comment falls below the 2 to 200 character range.
            Assert.Contains("您发表的评论内容不得少于 2 字多于 200 字！", c.Post("newsview-2.aspx", F("content", "短")));
            // An accepted comment waits for review, so it is approved directly in the database
            // before the vote links appear.
            Assert.Contains("评论已提交，请等待管理员的审核。", c.Post("newsview-2.aspx", F("title", "评论甲", "content", "写得很好")));
            int id = Int("SELECT [id] FROM [fnt_newscomments] WHERE [newsid]=2 AND [content]=N'写得很好' AND [poster]='zhang'");

            site.Scalar("UPDATE [fnt_newscomments] SET [state]=1 WHERE [id]=" + id);
            Assert.Contains("updatecomment(1, " + id + ")", c.Get("newsview-2.aspx"));
            // Action 1 adds one support and Action 2 adds one oppose, each answering True.
            // Starting from 0, both counts end at 1.
            Assert.Equal("True", c.Get("updatecomment.ashx?Action=1&Value=" + id));
            Assert.Equal("True", c.Get("updatecomment.ashx?Action=2&Value=" + id));
            Assert.Equal(1, Int("SELECT [support] FROM [fnt_newscomments] WHERE [id]=" + id));
            Assert.Equal(1, Int("SELECT [oppose] FROM [fnt_newscomments] WHERE [id]=" + id));
        }

        [Fact]
        public void SearchIsPagedAndNeedsAKeyword()
        {
            var c = site.NewClient();
            // The combined search redirects with 302 to the search page for location 2.
            c.Get("search.aspx?location=2&sortid=0&keyword=" + Uri.EscapeDataString("产品"));
            Assert.Equal(HttpStatusCode.Found, c.LastStatus);
            Assert.Contains("产品甲", c.Get(c.LastLocation.ToString()));
            Assert.Contains("软件乙", c.Get("downloadsearch.aspx?keyword=" + Uri.EscapeDataString("软件")));
            // With a page size of 1, page 2 of the results holds only the second match, and the
            // pager links keep the keyword.
            using (site.Setting("general.config", "Pagesize", "1"))
            {
                string page = c.Get("newssearch.aspx?keyword=" + Uri.EscapeDataString("公司") + "&page=2");
                Assert.Contains("公司新闻甲", page);
                Assert.DoesNotContain("公司新闻乙", page);
                Assert.Contains("newssearch.aspx?sortid=0&searchtype=&keyword=", page);
            }
            // An empty keyword is refused with a prompt.
            Assert.Contains("请输入关键字。", c.Get("productsearch.aspx?keyword="));
        }

        [Fact]
        public void ProductListShowsTheSectionsProducts()
        {
            var c = site.NewClient();
            string page = c.Get("productlist-2.aspx");
            Assert.Contains("产品甲", page);
            // Product images are linked from the upload folder.
            Assert.Contains("<img src=\"upload/p/a.jpg\"", page);
            Assert.Contains("P-002", page);
            Assert.Contains("该栏目不存在。", c.Get("productlist.aspx?sortid=999"));
        }

        [Fact]
        public void DownloadListAndView()
        {
            var c = site.NewClient();
            Assert.Contains("downloadview-2.aspx", c.Get("downloadlist-9.aspx"));
            string page = c.Get("downloadview-1.aspx");
            Assert.Contains("软件甲说明", page);
            Assert.Contains("http://127.0.0.1/a.zip", page);
            // An unapproved download is shown only as a not-approved notice.
            Assert.Contains("此下载信息未经审核！", c.Get("downloadview.aspx?id=3"));
        }

        [Fact]
        public void ApplyForAJobAndViewTheApplication()
        {
            var guest = site.NewClient();
            Assert.Contains("jobaccept.aspx?id=1", guest.Get("jobview-1.aspx"));
            Assert.Contains("name=\"sex\" value=\"1\" checked=\"checked\" />男", guest.Get("jobaccept.aspx?id=1"));
            // A guest applies, and the reply links back to the job's section 3.
            string sent = guest.Post("jobaccept.aspx?id=1", F("name", "应聘者甲", "sex", "1", "phone", "555", "email", "a@localhost"));
            Assert.Contains("您的资料已提交成功，请等待管理员的回复。", sent);
            Assert.Contains("href=\"sortlist.aspx?sortid=3\"", sent);
            int id = Int("SELECT [id] FROM [fnt_jobaccepts] WHERE [jobid]=1 AND [sortid]=3 AND [name]=N'应聘者甲'");
            Assert.Contains("应聘者甲", site.AdminClient().Get("admin/jobacceptmanage.aspx?sortid=3"));
            // Without a login, viewing the application gives the not-signed-in notice.
            Assert.Contains("您尚未登录。", guest.Get("jobacceptview.aspx?id=" + id));
            // 只有管理该栏目的管理员能看应聘资料
            Assert.Contains("对不起，您没有权限。", site.Member("zhang", "zhang123").Get("jobacceptview.aspx?id=" + id));
            string page = site.AdminClient().Get("jobacceptview.aspx?id=" + id);
            Assert.Contains("应聘者甲", page);
            Assert.Contains("软件工程师", page);
            // The posted sex value 1 is shown as the male label.
            Assert.Contains("<td>性别</td><td>男</td>", page);
        }

        [Fact]
        public void SectionIntroShowsItsText()
        {
            var c = site.NewClient();
            string page = c.Get("instrview.aspx?sortid=7");
            Assert.Contains("公司简介正文", page);
            Assert.Contains("<img src=\"upload/about/intro.jpg\"", page);
            // An unknown sortid gets the removed-or-missing message.
            Assert.Contains("您所查看的栏目可能已被删除或者不存在!", c.Get("instrview.aspx?sortid=999"));
        }

        [Fact]
        public void AVoteIsCounted()
        {
            var c = site.NewClient();
            // Option value 2 is the second entry in itemvaluelist, which is a newline-separated
            // list of counts.
            Assert.Contains("name=\"sbj_1\" value=\"2\"", c.Get("vote.aspx?id=1"));
            string before = Convert.ToString(site.Scalar("SELECT [itemvaluelist] FROM [fnt_polls] WHERE [id]=1"));
            // For example, if the list holds 4, 7 and 1 on three lines, second is 7, and after one
            // vote both the row and the page show 8.
            int second = int.Parse(before.Split('\n')[1].Trim());
            string page = c.Post("vote.aspx?id=1", F("sbj_1", "2"));
            string after = Convert.ToString(site.Scalar("SELECT [itemvaluelist] FROM [fnt_polls] WHERE [id]=1"));
            Assert.Equal(second + 1, int.Parse(after.Split('\n')[1].Trim()));
            Assert.Contains("一般</td><td>" + (second + 1) + " 票", page);
            // An unapproved poll is shown only as a not-approved notice.
            Assert.Contains("此投票未经审核！", c.Get("vote.aspx?id=2"));
        }

        [Fact]
        public void MemberLoginChecksPasswordAndCaptcha()
        {
            Assert.Contains("用户名或密码错误", site.NewClient().Post("login.aspx", F("username", "zhang", "password", "wrong")));
            // The captcha applies only to the pages named in Seccodestatus, here just the login
            // page.
            using (site.Setting("general.config", "Seccodestatus", "login.aspx"))
            {
                var c = site.NewClient();
                Assert.Contains("tools/verifyimage.aspx", c.Get("login.aspx"));
                c.Captcha();
                // Once a captcha has been fetched, '-' is refused as a wrong code; the next
                // Captcha call supplies the code that succeeds.
                Assert.Contains("验证码错误", c.Post("login.aspx", F("username", "zhang", "password", "zhang123", "verify", "-")));
                string verify = c.Captcha();
                Assert.Contains("登陆成功", c.Post("login.aspx", F("username", "zhang", "password", "zhang123", "verify", verify, "is_savepassword", "1")));
                // The remember-password cookie must not contain the plain password.
                Assert.DoesNotContain("zhang123", c.Cookies.GetCookies(new Uri(site.BaseUrl))["savepassword"].Value);
                Assert.Contains("zhang（管理员）", c.Get("index.aspx"));
                // Revisiting the login page while signed in shows the already-signed-in notice,
                // without the empty-username validation message.
                string again = c.Get("login.aspx");
                Assert.Contains("您已经登录，无须重复登录", again);
                Assert.DoesNotContain("用户名不能为空", again);
            }
        }

        [Fact]
        public void ChangePasswordAndEditProfile()
        {
            var c = site.Member("li", "li123");
            Assert.Contains("两次输入密码不相同。", c.Post("changepassword.aspx", F("oldpassword", "li123", "newpassword1", "a1", "newpassword2", "a2")));
            Assert.Contains("密码更改成功。", c.Post("changepassword.aspx", F("oldpassword", "li123", "newpassword1", "li456", "newpassword2", "li456")));
            // The stored password is the MD5 hex of the plain text; Trim removes any padding the
            // column returns.
            Assert.Equal(Forms.Md5("li456"), site.Scalar("SELECT [password] FROM [fnt_users] WHERE [username]='li'").ToString().Trim());

            // Empty province and city values are accepted.
            Assert.Contains("资料修改成功。", c.Post("userprofile.aspx", F("realname", "李四", "email", "li4@localhost", "phone", "123", "province", "", "city", "", "address", "北京路", "zipcode", "100000")));
            Assert.Contains("value=\"li4@localhost\"", c.Get("userprofile.aspx"));
            Assert.Equal("李四", site.Scalar("SELECT [realname] FROM [fnt_users] WHERE [username]='li'"));
        }

        [Fact]
        public void ForgetPasswordValidatesItsFieldsAndMailsANewPassword()
        {
            var c = site.NewClient();
            Assert.Contains("用户名不能为空", c.Post("forget.aspx", F("username", "", "email", "x@localhost")));
            Assert.Contains("注册时的邮箱不能为空", c.Post("forget.aspx", F("username", "zhang", "email", "")));
            Assert.Contains("此用户不存在。", c.Post("forget.aspx", F("username", "nobody", "email", "x@localhost")));
            // Inside this block the site's SMTP points to the test receiver.
            using (site.Setting("email.config", "Smtp", "127.0.0.1:" + smtp.Port))
            {
                // 别的会员的邮箱：不改密码，不发信
                Assert.Contains("注册时的邮箱不正确。", c.Post("forget.aspx", F("username", "zhao", "email", "zhang@localhost")));
                Assert.Equal(Forms.Md5("zhao123"), site.Scalar("SELECT [password] FROM [fnt_users] WHERE [username]='zhao'").ToString().Trim());
                Assert.Contains("新的密码已发送到您的邮箱，请查收。", c.Post("forget.aspx", F("username", "zhao", "email", "zhao@localhost")));
                // END MESSAGE marks the end of a captured message.
                Assert.True(smtp.WaitFor("END MESSAGE"), smtp.Output);
            }
            // Only the account's own address received mail.
            Assert.Contains("<zhao@localhost>", smtp.Output);
            Assert.DoesNotContain("<zhang@localhost>", smtp.Output);
            // The body starts after the first blank line and is base64 up to the END MESSAGE
            // marker. Decoded as UTF-8, it holds the new password just before a '<'.
            var body = Regex.Match(smtp.Output, @"\n\s*\n([A-Za-z0-9+/=\s]+?)-+ END MESSAGE");
            string password = Regex.Match(Encoding.UTF8.GetString(Convert.FromBase64String(body.Groups[1].Value)), "新密码是：(\\w+)<").Groups[1].Value;
            // The mailed password signs in, and the old one is now refused.
            site.Member("zhao", password);
            Assert.Contains("用户名或密码错误", site.NewClient().Post("login.aspx", F("username", "zhao", "password", "zhao123")));
        }

        [Fact]
        public void OwnOrderNeedsLogin()
        {
            Assert.Contains("您尚未登录。", site.NewClient().Get("orderview.aspx?id=1"));
            string page = site.Member("zhang", "zhang123").Get("orderview.aspx?id=1");
            Assert.Contains("产品甲（P-001）", page);
            Assert.Contains("北京路1号", page);
            // The order is visible only to the member who placed it; even the admin is refused.
            Assert.Contains("对不起，您没有权限。", site.AdminClient().Get("orderview.aspx?id=1"));
        }

        [Fact]
        public void SignUpCheckAnswersForNameAndEmail()
        {
            var c = site.NewClient();
            // False means the name or address is already taken; True means it is free.
            Assert.Equal("False", c.Get("reghandler.ashx?Action=Name&Value=zhang"));
            Assert.Equal("True", c.Get("reghandler.ashx?Action=Name&Value=freename"));
            Assert.Equal("False", c.Get("reghandler.ashx?Action=Email&Value=zhang@localhost"));
            Assert.Equal("True", c.Get("reghandler.ashx?Action=Email&Value=free@localhost"));
        }

        [Fact]
        public void SiteRulesOfBasePageHoldOnEveryPage()
        {
            // Every page title carries the unregistered mark.
            Assert.Contains("(软件未注册)</title>", site.NewClient().Get("index.aspx"));
            // 在线的会员被移到不允许访问站点的用户组 3
            var c = site.Member("wang", "wang123");
            // Changing the group in the online table takes effect on the member's very next
            // request.
            site.Scalar("UPDATE [fnt_online] SET [groupid]=3 WHERE [userid]=(SELECT [uid] FROM [fnt_users] WHERE [username]='wang')");
            Assert.Contains("抱歉, 您所在的用户组不允许访问站点", c.Get("vote.aspx?id=1"));
        }
    }
}
