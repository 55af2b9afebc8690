/*
 * Tests the back-office pages for news, comments, products, orders, jobs and job applications over
 * HTTP as the founder. It uses a fixture that seeds sections by SQL as soon as the site starts.
 * The fixture's helpers insert attachment rows and matching files directly, and AttachmentGone
 * checks that both are gone, which shows that deleting an item removes its attachments. Rows the
 * pages only list are inserted by SQL. Changes are checked with COUNT queries that match every
 * expected column at once, so a count of 1 or 2 means all values were saved together.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 启动网站后先用 SQL 建好测试栏目（在栏目缓存第一次读取之前）
    /// </summary>
    public class AdminViews2Site : SiteFixture
    {
        /// <summary>
        /// Ids of the sections seeded once per fixture and shared by every test in the class.
        /// News1/News2 and Prod1/Prod2 give pairs of sections for copy and move tests.
        /// </summary>
        public readonly int News1, News2, Prod1, Prod2, Job;

        public AdminViews2Site()
        {
            // The sections are added in the constructor, so they exist before any test sends a
            // request. Each has allowcomment set to 1.
            News1 = AddSort(1, "新闻甲", allowcomment: 1); News2 = AddSort(1, "新闻乙", allowcomment: 1);
            Prod1 = AddSort(2, "产品甲", allowcomment: 1); Prod2 = AddSort(2, "产品乙", allowcomment: 1);
            Job = AddSort(3, "招聘", allowcomment: 1);
        }

        public int Int(string sql)
        {
            // Unlike Views.Int, Convert.ToInt32 throws on DBNull, so a MIN or MAX over no rows
            // fails the test instead of reading 0.
            return Convert.ToInt32(Scalar(sql));
        }

        /// <summary>登记一个附件（行和 upload/ 下的文件），返回 aid</summary>
        public int AddAttachment(string name)
        {
            // Writes a one-character file under upload/t together with a row whose filename,
            // t/name, is relative to upload/.
            Directory.CreateDirectory(Path.Combine(SitePath, "upload", "t"));
            File.WriteAllText(Path.Combine(SitePath, "upload", "t", name), "x");
            Scalar("INSERT INTO fnt_attachments ([uid],[sorttype],[sortid],[tid],[postdatetime],[filename],[description],[filetype],[filesize],[attachment]) VALUES (1,0,0,0,GETDATE(),'t/" + name + "','" + name + "','text/plain',1,'" + name + "')");
            // The largest aid is taken as the id of the row just inserted.
            return Int("SELECT MAX([aid]) FROM fnt_attachments");
        }

        public bool AttachmentGone(int aid, string name)
        {
            // True only when both the row and its file are gone.
            return Int("SELECT COUNT(*) FROM fnt_attachments WHERE [aid]=" + aid) == 0 && !File.Exists(Path.Combine(SitePath, "upload", "t", name));
        }
    }

    /// <summary>
    /// 后台资讯、评论、产品、订单、招聘、应聘（创始人通过 HTTP 操作）
    /// </summary>
    public class AdminViews2Tests : IClassFixture<AdminViews2Site>
    {
        /// <summary>
        /// The message every manage page gives when an action is posted with no id.
        /// </summary>
        const string NoneSelected = "您未选中任何选项";
        readonly AdminViews2Site site;

        public AdminViews2Tests(AdminViews2Site site)
        {
            this.site = site;
        }

        [Fact]
        public void NewsAddEditCopyMoveStatusDelete()
        {
            var c = site.AdminClient();
            int s1 = site.News1, s2 = site.News2, aid = site.AddAttachment("news.txt");
            // The attachments field links the seeded attachment to the news item, so deleting the
            // item later must remove it.
            c.PostBack("admin/newsadd.aspx?sortid=" + s1, F("title", "资讯一", "Content", "<p>正文一</p>", "status", "1", "attachments", aid.ToString()), "Button1");
            c.PostBack("admin/newsadd.aspx?sortid=" + s1, F("title", "资讯二", "Content", "<p>正文二</p>", "status", "0"), "Button1");
            // An empty title must be refused.
            Assert.Contains("文章标题不能为空", c.PostBack("admin/newsadd.aspx?sortid=" + s1, F("title", "", "Content", "x"), "Button1"));
            int a = site.Int("SELECT [id] FROM fnt_news WHERE [title]=N'资讯一'"), b = site.Int("SELECT [id] FROM fnt_news WHERE [title]=N'资讯二'");
            // Status 1 must be stored as state 1, and the attachments column must hold the aid.
            Assert.Equal(1, site.Int("SELECT COUNT(*) FROM fnt_news WHERE [id]=" + a + " AND [state]=1 AND [content]=N'<p>正文一</p>' AND [attachments]='" + aid + "'"));
            Assert.Contains("资讯二", c.Get("admin/newsmanage.aspx?sortid=" + s1));

            // Editing must replace both title and content of news item b.
            c.PostBack("admin/newsedit.aspx?id=" + b + "&sortid=" + s1, F("title", "资讯二改", "Content", "<p>改过</p>"), "Button1");
            Assert.Equal(1, site.Int("SELECT COUNT(*) FROM fnt_news WHERE [id]=" + b + " AND [title]=N'资讯二改' AND [content]=N'<p>改过</p>'"));

            string ids = a + "," + b;
            Assert.Contains(NoneSelected, c.PostBack("admin/newsmanage.aspx?sortid=" + s1, F(), "Copy"));
            // With ids selected, Copy redirects to infocopy.aspx, which LastLocation shows.
            c.PostBack("admin/newsmanage.aspx?sortid=" + s1, F("id", ids), "Copy");
            Assert.EndsWith("infocopy.aspx", c.LastLocation.AbsolutePath);
            // Copying into s2 adds two rows there, while the originals stay in s1.
            c.PostBack("admin/infocopy.aspx?sorttype=1&sortid=" + s1 + "&id=" + ids, F("moveto", s2.ToString()), "Button1");
            Assert.Equal(2, site.Int("SELECT COUNT(*) FROM fnt_news WHERE [sortid]=" + s2));
            // The copies are the only rows in s2, so MIN and MAX yield both of their ids.
            string copies = site.Int("SELECT MIN([id]) FROM fnt_news WHERE [sortid]=" + s2) + "," + site.Int("SELECT MAX([id]) FROM fnt_news WHERE [sortid]=" + s2);
            // Moving the copies back must leave s2 empty.
            c.PostBack("admin/infomove.aspx?sorttype=1&sortid=" + s2 + "&id=" + copies, F("moveto", s1.ToString()), "Button1");
            Assert.Equal(0, site.Int("SELECT COUNT(*) FROM fnt_news WHERE [sortid]=" + s2));

            // Setting status 2 must also record the signed-in admin's display name as auditer on
            // both items.
            c.PostBack("admin/infostatus.aspx?sorttype=1&sortid=" + s1 + "&id=" + ids, F("status", "2"), "Button1");
            Assert.Equal(2, site.Int("SELECT COUNT(*) FROM fnt_news WHERE [id] IN (" + ids + ") AND [state]=2 AND [auditer]=N'管理员(admin)'"));

            Assert.Contains(NoneSelected, c.PostBack("admin/newsmanage.aspx?sortid=" + s1, F(), "DelRec"));
            // Deleting the items must also remove the attached row and file.
            c.PostBack("admin/newsmanage.aspx?sortid=" + s1, F("id", ids), "DelRec");
            Assert.Equal(0, site.Int("SELECT COUNT(*) FROM fnt_news WHERE [id] IN (" + ids + ")"));
            Assert.True(site.AttachmentGone(aid, "news.txt"));
        }

        [Fact]
        public void NewsCommentsListStateDelete()
        {
            var c = site.AdminClient();
            int s = site.News1;
            // A news item is inserted directly so that comments can point at it, and MAX(id) then
            // gives its id.
            site.Scalar("INSERT INTO fnt_news ([uid],[sortid],[typeid],[title],[content],[postdatetime],[state],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex],[allowcomment]) VALUES (1," + s + ",0,N'有评论的资讯','x',GETDATE(),1,0,0,0,0,0,0,1)");
            int n = site.Int("SELECT MAX([id]) FROM fnt_news");
            foreach (string t in new[] { "评论甲", "评论乙" })
                site.Scalar("INSERT INTO fnt_newscomments ([uid],[sortid],[newsid],[poster],[ip],[postdatetime],[posttitle],[content],[state]) VALUES (0," + s + "," + n + ",N'游客','127.0.0.1',GETDATE(),N'" + t + "',N'内容',0)");
            // Exactly two comments exist for this item, so MIN and MAX give both ids.
            string ids = site.Int("SELECT MIN([id]) FROM fnt_newscomments WHERE [newsid]=" + n) + "," + site.Int("SELECT MAX([id]) FROM fnt_newscomments WHERE [newsid]=" + n);
            // With newsid set, the page lists that item's comments.
            string url = "admin/newscommentmanage.aspx?sortid=" + s + "&newsid=" + n;
            string page = c.Get(url);
            Assert.Contains("评论甲", page);
            Assert.Contains("评论乙", page);
            // 只给栏目时列出该栏目的评论
            site.Scalar("INSERT INTO fnt_newscomments ([uid],[sortid],[newsid],[poster],[ip],[postdatetime],[posttitle],[content],[state]) VALUES (0," + site.News2 + ",0,N'游客','127.0.0.1',GETDATE(),N'别栏评论',N'内容',0)");
            // With only sortid, the comment from News2 must not appear.
            page = c.Get("admin/newscommentmanage.aspx?sortid=" + s);
            Assert.Contains("评论甲", page);
            Assert.DoesNotContain("别栏评论", page);

            // SetAvailable sets state 1 and SetUnAvailable sets it back to 0, for both ids.
            c.PostBack(url, F("id", ids), "SetAvailable");
            Assert.Equal(2, site.Int("SELECT COUNT(*) FROM fnt_newscomments WHERE [id] IN (" + ids + ") AND [state]=1"));
            c.PostBack(url, F("id", ids), "SetUnAvailable");
            Assert.Equal(2, site.Int("SELECT COUNT(*) FROM fnt_newscomments WHERE [id] IN (" + ids + ") AND [state]=0"));
            Assert.Contains(NoneSelected, c.PostBack(url, F(), "DelRec"));
            c.PostBack(url, F("id", ids), "DelRec");
            // Deleting both ids must leave the item with no comments.
            Assert.Equal(0, site.Int("SELECT COUNT(*) FROM fnt_newscomments WHERE [newsid]=" + n));
        }

        [Fact]
        public void ProductsAddEditStatusCopyMoveDelete()
        {
            var c = site.AdminClient();
            int s1 = site.Prod1, s2 = site.Prod2, aid = site.AddAttachment("product.txt");
            // Prices are posted as text, and the next query compares them as numbers 9.9 and 12.5.
            c.PostBack("admin/productadd.aspx?sortid=" + s1, F("productname", "产品一", "productno", "P-1", "preprice", "12.5", "nowprice", "9.9", "Content", "<p>介绍</p>", "status", "1", "attachments", aid.ToString()), "Button1");
            c.PostBack("admin/productadd.aspx?sortid=" + s1, F("productname", "产品二", "productno", "P-2", "Content", "<p>介绍二</p>"), "Button1");
            int a = site.Int("SELECT [id] FROM fnt_products WHERE [productname]=N'产品一'"), b = site.Int("SELECT [id] FROM fnt_products WHERE [productname]=N'产品二'");
            Assert.Equal(1, site.Int("SELECT COUNT(*) FROM fnt_products WHERE [id]=" + a + " AND [sortid]=" + s1 + " AND [nowprice]=9.9 AND [preprice]=12.5 AND [state]=1"));
            Assert.Contains("产品二", c.Get("admin/productmanage.aspx?sortid=" + s1));

            string edit = "admin/producteidt.aspx?id=" + b + "&sortid=" + s1;
            // The edit page must show the stored product number.
            Assert.Contains("P-2", c.Get(edit));
            c.PostBack(edit, F("productname", "产品二改", "nowprice", "5"), "Button1");
            // productno is not among the posted fields, yet [prouctno] must still hold P-2, so the
            // edit keeps it.
            Assert.Equal(1, site.Int("SELECT COUNT(*) FROM fnt_products WHERE [id]=" + b + " AND [productname]=N'产品二改' AND [prouctno]='P-2' AND [nowprice]=5"));

            string ids = a + "," + b;
            // The status page's response for products must lead back to the product manage page of
            // the section.
            Assert.Contains("productmanage.aspx?sortid=" + s1, c.PostBack("admin/infostatus.aspx?sorttype=2&sortid=" + s1 + "&id=" + ids, F("status", "2"), "Button1"));
            Assert.Equal(2, site.Int("SELECT COUNT(*) FROM fnt_products WHERE [id] IN (" + ids + ") AND [state]=2"));

            Assert.Contains(NoneSelected, c.PostBack("admin/productmanage.aspx?sortid=" + s1, F(), "Copy"));
            // Copying into s2 creates two product rows there.
            c.PostBack("admin/infocopy.aspx?sorttype=2&sortid=" + s1 + "&id=" + ids, F("moveto", s2.ToString()), "Button1");
            Assert.Equal(2, site.Int("SELECT COUNT(*) FROM fnt_products WHERE [sortid]=" + s2));
            // 回发后目标栏目列表里每个栏目只出现一次
            string refused = c.PostBack("admin/infocopy.aspx?sorttype=2&sortid=" + s1 + "&id=" + ids, F("moveto", site.News1.ToString()), "Button1");
            // Copying into a news section is refused because the types differ.
            Assert.Contains("类型不相同", refused);
            // After the refused postback, s2 must appear once in the target list, not twice.
            Assert.Single(Regex.Matches(refused, "<option[^>]*value=\"" + s2 + "\""));
            refused = c.PostBack("admin/infomove.aspx?sorttype=2&sortid=" + s1 + "&id=" + ids, F("moveto", s1.ToString()), "Button1");
            // Moving into the current section is refused, and the list is again checked for
            // duplicates.
            Assert.Contains("信息不能在相同栏目内移动", refused);
            Assert.Single(Regex.Matches(refused, "<option[^>]*value=\"" + s2 + "\""));
            c.PostBack("admin/infomove.aspx?sorttype=2&sortid=" + s1 + "&id=" + ids, F("moveto", s2.ToString()), "Button1");
            // s2 now holds the two copies plus the two moved originals.
            Assert.Equal(4, site.Int("SELECT COUNT(*) FROM fnt_products WHERE [sortid]=" + s2));

            Assert.Contains(NoneSelected, c.PostBack("admin/productmanage.aspx?sortid=" + s2, F(), "DelRec"));
            // The originals a and b now live in s2, so they are deleted from there, and their
            // attachment goes with them.
            c.PostBack("admin/productmanage.aspx?sortid=" + s2, F("id", ids), "DelRec");
            Assert.Equal(0, site.Int("SELECT COUNT(*) FROM fnt_products WHERE [id] IN (" + ids + ")"));
            Assert.True(site.AttachmentGone(aid, "product.txt"));
        }

        [Fact]
        public void OrdersListPerProductAndDelete()
        {
            var c = site.AdminClient();
            site.Scalar("INSERT INTO fnt_products ([uid],[sortid],[typeid],[productname],[postdatetime],[state],[isrec],[isindex]) VALUES (1," + site.Prod1 + ",0,N'订购的产品',GETDATE(),1,0,0)");
            // MAX(id) gives the product just inserted.
            int p = site.Int("SELECT MAX([id]) FROM fnt_products");
            foreach (string name in new[] { "订户甲", "订户乙", "别的订户" })
                site.Scalar("INSERT INTO fnt_orders ([uid],[sortid],[typeid],[productid],[productname],[price],[ordercount],[name],[postdatetime],[state]) VALUES (1," + site.Prod1 + ",0," + (name == "别的订户" ? 0 : p) + ",N'订购的产品','1','1',N'" + name + "',GETDATE(),0)");
            // With pid set, only the orders for that product are listed. The third order has
            // productid 0 and must be absent.
            string url = "admin/ordermanage.aspx?sortid=" + site.Prod1 + "&pid=" + p;
            string page = c.Get(url);
            Assert.Contains("订户乙", page);
            Assert.DoesNotContain("别的订户", page);
            // Without pid, all orders of the section are listed, including the one with productid
            // 0.
            Assert.Contains("别的订户", c.Get("admin/ordermanage.aspx?sortid=" + site.Prod1));

            Assert.Contains(NoneSelected, c.PostBack(url, F(), "DelRec"));
            // Exactly two orders reference p, so MIN and MAX give both.
            string ids = site.Int("SELECT MIN([id]) FROM fnt_orders WHERE [productid]=" + p) + "," + site.Int("SELECT MAX([id]) FROM fnt_orders WHERE [productid]=" + p);
            c.PostBack(url, F("id", ids), "DelRec");
            Assert.Equal(0, site.Int("SELECT COUNT(*) FROM fnt_orders WHERE [productid]=" + p));
            // The order not tied to p must survive the delete.
            Assert.Equal(1, site.Int("SELECT COUNT(*) FROM fnt_orders WHERE [name]=N'别的订户'"));
        }

        [Fact]
        public void JobsAddEditDelete()
        {
            var c = site.AdminClient();
            int s = site.Job, aid = site.AddAttachment("job.txt");
            // The second job below omits address and the other optional fields.
            c.PostBack("admin/jobadd.aspx?sortid=" + s, F("jobname", "职位一", "address", "上海", "income", "面议", "rcount", "2", "indatetime", "一个月", "Content", "<p>要求</p>", "status", "1", "attachments", aid.ToString()), "Button1");
            c.PostBack("admin/jobadd.aspx?sortid=" + s, F("jobname", "职位二", "Content", "<p>要求二</p>"), "Button1");
            int a = site.Int("SELECT [id] FROM fnt_jobs WHERE [jobname]=N'职位一'"), b = site.Int("SELECT [id] FROM fnt_jobs WHERE [jobname]=N'职位二'");
            // The job must keep its section, address and status.
            Assert.Equal(1, site.Int("SELECT COUNT(*) FROM fnt_jobs WHERE [id]=" + a + " AND [sortid]=" + s + " AND [address]=N'上海' AND [state]=1"));
            Assert.Contains("职位二", c.Get("admin/jobmanage.aspx?sortid=" + s));

            string edit = "admin/jobedit.aspx?id=" + a + "&sortid=" + s;
            Assert.Contains("上海", c.Get(edit));
            c.PostBack(edit, F("jobname", "职位一改", "Content", "<p>新要求</p>"), "Button1");
            // address is not posted in the edit, yet it must still read 上海 afterwards.
            Assert.Equal(1, site.Int("SELECT COUNT(*) FROM fnt_jobs WHERE [id]=" + a + " AND [jobname]=N'职位一改' AND [address]=N'上海' AND [content]=N'<p>新要求</p>'"));

            string ids = a + "," + b;
            Assert.Contains(NoneSelected, c.PostBack("admin/jobmanage.aspx?sortid=" + s, F(), "DelRec"));
            c.PostBack("admin/jobmanage.aspx?sortid=" + s, F("id", ids), "DelRec");
            Assert.Equal(0, site.Int("SELECT COUNT(*) FROM fnt_jobs WHERE [id] IN (" + ids + ")"));
            // Deleting the jobs must remove the linked attachment row and file.
            Assert.True(site.AttachmentGone(aid, "job.txt"));
        }

        [Fact]
        public void JobApplicationsListViewDelete()
        {
            var c = site.AdminClient();
            site.Scalar("INSERT INTO fnt_jobs ([uid],[sortid],[typeid],[jobname],[address],[postdatetime],[state]) VALUES (1," + site.Job + ",0,N'应聘的职位',N'北京',GETDATE(),1)");
            int j = site.Int("SELECT MAX([id]) FROM fnt_jobs");
            foreach (string name in new[] { "应聘甲", "应聘乙" })
                site.Scalar("INSERT INTO fnt_jobaccepts ([jobid],[sortid],[name],[sex],[school],[phone],[postdatetime]) VALUES (" + j + "," + site.Job + ",N'" + name + "',1,N'某大学','123',GETDATE())");
            // The page lists the applications for the given job id.
            string url = "admin/jobacceptmanage.aspx?sortid=" + site.Job + "&jobid=" + j;
            Assert.Contains("应聘乙", c.Get(url));
            int a = site.Int("SELECT MIN([id]) FROM fnt_jobaccepts WHERE [jobid]=" + j), b = site.Int("SELECT MAX([id]) FROM fnt_jobaccepts WHERE [jobid]=" + j);
            // The view page must show the applicant's fields and the name of the job applied for.
            string view = c.Get("admin/jobacceptview.aspx?id=" + a);
            Assert.Contains("应聘甲", view);
            Assert.Contains("应聘的职位", view);
            Assert.Contains("某大学", view);

            Assert.Contains(NoneSelected, c.PostBack(url, F(), "DelRec"));
            c.PostBack(url, F("id", a + "," + b), "DelRec");
            Assert.Equal(0, site.Int("SELECT COUNT(*) FROM fnt_jobaccepts WHERE [jobid]=" + j));
            // After deletion the view page reports that the application was deleted instead of
            // showing it.
            Assert.Contains("此应聘信息已被删除", c.Get("admin/jobacceptview.aspx?id=" + a));
        }
    }
}
