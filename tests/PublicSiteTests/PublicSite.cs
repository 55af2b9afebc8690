/*
 * Builds a site whose database holds a fixed set of front-end content before any public page is
 * requested. The constructor first creates nine sections, one per type, then runs each seed INSERT
 * in array order, then adds four member accounts whose passwords are stored as MD5 hex digests.
 * Member logs one of those accounts in through login.aspx and returns the logged-in client, so a
 * test can act as that member. All of this goes through SiteFixture's AddSort, Scalar and
 * NewClient, so the fixture's database must already be reachable when the constructor runs.
 */
using System;
using System.IO;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 启动网站并写入前台内容：九种栏目（编号 1-9 即栏目类型 1-9）各有两条已审核的内容，新闻、投票、下载另有一条未审核的；
    /// 会员 zhang、li（改密码的测试用）、wang（站点规则的测试用）、zhao（忘记密码的测试用）。
    /// 栏目会被网站缓存，所以在任何前台页面打开之前写入。
    /// </summary>
    public class PublicSiteFixture : SiteFixture
    {
        /// <summary>
        /// Names indexed by section type minus one. The order must match types 1 to 9, because the
        /// constructor reads SortNames[t - 1] for both the section name and its link text.
        /// </summary>
        static readonly string[] SortNames = { "新闻中心", "产品展示", "人才招聘", "友情链接", "在线留言", "首页广告", "公司简介", "网站投票", "下载中心" };

        /// <summary>
        /// Rows are run in array order, and each row's sortid is the number of the section type it
        /// belongs to. A state of 1 marks a row as approved and 0 leaves it unapproved, which is
        /// how the extra news, poll and download rows differ from the rest. The order row refers to
        /// productid 1 and the name 产品甲, so it matches the first product row only when that row
        /// receives id 1.
        /// </summary>
        static readonly string[] Seed =
        {
            "INSERT INTO [fnt_news] ([uid],[sortid],[typeid],[title],[color],[keywords],[otherurl],[content],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[attachments],[editor],[auditer],[auditdatetime],[state],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex],[allowcomment]) VALUES (1,1,0,N'公司新闻甲','','','',N'新闻甲的正文','','',N'本站',N'编辑部',GETDATE(),0,0,'','admin','admin',GETDATE(),1,0,0,0,0,0,1,0)",
            "INSERT INTO [fnt_news] ([uid],[sortid],[typeid],[title],[color],[keywords],[otherurl],[content],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[attachments],[editor],[auditer],[auditdatetime],[state],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex],[allowcomment]) VALUES (1,1,0,N'公司新闻乙','','','',N'新闻乙的正文','','',N'本站',N'编辑部',GETDATE(),0,0,'','admin','admin',GETDATE(),1,0,0,0,0,0,1,0)",
            "INSERT INTO [fnt_news] ([uid],[sortid],[typeid],[title],[color],[keywords],[otherurl],[content],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[attachments],[editor],[auditer],[auditdatetime],[state],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex],[allowcomment]) VALUES (1,1,0,N'待审新闻丙','','','',N'未审核的正文','','',N'本站',N'编辑部',GETDATE(),0,0,'','admin','',GETDATE(),0,0,0,0,0,0,1,0)",
            "INSERT INTO [fnt_products] ([uid],[sortid],[typeid],[productname],[keywords],[prouctno],[otherurl],[content],[abstract],[img],[preprice],[nowprice],[isrec],[isindex],[postdatetime],[attachments],[state],[views],[orders]) VALUES (1,2,0,N'产品甲','','P-001','',N'产品甲介绍',N'产品甲简介','p/a.jpg',100,90,0,1,GETDATE(),'',1,0,0)",
            "INSERT INTO [fnt_products] ([uid],[sortid],[typeid],[productname],[keywords],[prouctno],[otherurl],[content],[abstract],[img],[preprice],[nowprice],[isrec],[isindex],[postdatetime],[attachments],[state],[views],[orders]) VALUES (1,2,0,N'产品乙','','P-002','',N'产品乙介绍',N'产品乙简介','',200,180,0,1,GETDATE(),'',1,0,0)",
            "INSERT INTO [fnt_jobs] ([uid],[sortid],[typeid],[jobname],[address],[income],[rcount],[indatetime],[content],[postdatetime],[attachments],[state]) VALUES (1,3,0,N'软件工程师',N'北京',N'面议','2',N'一个月',N'职位要求甲',GETDATE(),'',1)",
            "INSERT INTO [fnt_jobs] ([uid],[sortid],[typeid],[jobname],[address],[income],[rcount],[indatetime],[content],[postdatetime],[attachments],[state]) VALUES (1,3,0,N'测试工程师',N'上海',N'面议','1',N'一个月',N'职位要求乙',GETDATE(),'',1)",
            "INSERT INTO [fnt_links] ([uid],[sortid],[typeid],[displayorder],[name],[url],[note],[logo],[attachments],[state]) VALUES (1,4,0,1,N'链接甲','http://127.0.0.1/a','','','',1)",
            "INSERT INTO [fnt_links] ([uid],[sortid],[typeid],[displayorder],[name],[url],[note],[logo],[attachments],[state]) VALUES (1,4,0,2,N'链接乙','http://127.0.0.1/b','','','',1)",
            "INSERT INTO [fnt_liuyans] ([uid],[sortid],[typeid],[username],[name],[phone],[title],[postdatetime],[content],[ip],[state],[reply],[replydatetime]) VALUES (-1,5,0,N'访客',N'访客','',N'留言甲',GETDATE(),N'留言甲内容','127.0.0.1',1,N'已回复甲',GETDATE())",
            "INSERT INTO [fnt_advertisements] ([uid],[sortid],[typeid],[title],[parameters],[displayorder],[code],[img],[url],[allowdatetime],[starttime],[endtime],[attachments],[state]) VALUES (1,6,0,N'广告甲','',1,'','','http://127.0.0.1/ad1',0,GETDATE(),GETDATE(),'',1)",
            "INSERT INTO [fnt_advertisements] ([uid],[sortid],[typeid],[title],[parameters],[displayorder],[code],[img],[url],[allowdatetime],[starttime],[endtime],[attachments],[state]) VALUES (1,6,0,N'广告乙','',2,'','','http://127.0.0.1/ad2',0,GETDATE(),GETDATE(),'',1)",
            "INSERT INTO [fnt_instr] ([sortid],[title],[content],[introdution],[img],[attachments],[views]) VALUES (7,N'关于我们',N'公司简介正文','','about/intro.jpg','',0)",
            "INSERT INTO [fnt_polls] ([sortid],[typeid],[uid],[title],[polltype],[itemcount],[itemnamelist],[itemvaluelist],[usernamelist],[postdatetime],[enddatetime],[isrec],[isindex],[state]) VALUES (8,0,1,N'网站满意度',0,2,N'满意\r\n一般','0\r\n0','',GETDATE(),'2099-12-31 00:00:00',0,1,1)",
            "INSERT INTO [fnt_polls] ([sortid],[typeid],[uid],[title],[polltype],[itemcount],[itemnamelist],[itemvaluelist],[usernamelist],[postdatetime],[enddatetime],[isrec],[isindex],[state]) VALUES (8,0,1,N'待审投票',0,2,N'是\r\n否','0\r\n0','',GETDATE(),'2099-12-31 00:00:00',0,1,0)",
            "INSERT INTO [fnt_downloads] ([uid],[sortid],[typeid],[softname],[poster],[share],[system],[star],[keyword],[filesize],[note],[download1],[download2],[postdatetime],[img],[firstindex],[attachments],[state],[counts]) VALUES (1,9,0,N'软件甲','admin',N'免费','Windows',3,N'软件','1MB',N'软件甲说明','http://127.0.0.1/a.zip','',GETDATE(),'',1,'',1,0)",
            "INSERT INTO [fnt_downloads] ([uid],[sortid],[typeid],[softname],[poster],[share],[system],[star],[keyword],[filesize],[note],[download1],[download2],[postdatetime],[img],[firstindex],[attachments],[state],[counts]) VALUES (1,9,0,N'软件乙','admin',N'免费','Linux',3,N'软件','2MB',N'软件乙说明','http://127.0.0.1/b.zip','',GETDATE(),'',1,'',1,0)",
            "INSERT INTO [fnt_downloads] ([uid],[sortid],[typeid],[softname],[poster],[share],[system],[star],[keyword],[filesize],[note],[download1],[download2],[postdatetime],[img],[firstindex],[attachments],[state],[counts]) VALUES (1,9,0,N'待审软件','admin',N'免费','Linux',3,N'软件','2MB',N'待审说明','http://127.0.0.1/c.zip','',GETDATE(),'',1,'',0,0)",
            "INSERT INTO [fnt_orders] ([uid],[sortid],[typeid],[productid],[productname],[price],[ordercount],[name],[address],[email],[phone],[fax],[content],[postdatetime],[state]) VALUES (2,2,0,1,N'产品甲','90','3',N'张三',N'北京路1号','zhang@localhost','123','',N'尽快发货',GETDATE(),0)",
        };

        public PublicSiteFixture()
        {
            // Runs types 1 to 9 inclusive. t fills both the first and the fourth AddSort
            // arguments, and the seed rows below use sortid t for content of type t.
            for (int t = 1; t <= 9; t++)
            {
                // Products (type 2) and downloads (type 9) link to their own list pages, and every
                // other type links to sortlist. For t = 3 the link becomes sortlist-3.aspx; for t
                // = 9 it becomes downloadlist-9.aspx.
                string list = t == 2 ? "productlist" : t == 9 ? "downloadlist" : "sortlist";
                AddSort(t, SortNames[t - 1], "<a href=\"" + list + "-" + t + ".aspx\" target=\"_top\">" + SortNames[t - 1] + "</a>", t, 1);
            }
            // Seed rows run after the sections, so their sortid values point at sections that
            // already exist. Any value Scalar returns is ignored.
            foreach (string sql in Seed)
            {
                Scalar(sql);
            }
            // Four members in group 1. The plain passwords here are what tests must pass to
            // Member, because AddUser keeps only their MD5 digest.
            AddUser("zhang", "zhang123", 1, "zhang@localhost");
            AddUser("li", "li123", 1, "li@localhost");
            AddUser("wang", "wang123", 1, "wang@localhost");
            AddUser("zhao", "zhao123", 1, "zhao@localhost");
        }

        void AddUser(string name, string password, int groupid, string email)
        {
            // The password column gets the lowercase hex MD5 of the UTF-8 password from Forms.Md5.
            // realname copies the user name, and every other profile column is blank, zero or the
            // current time.
            Scalar("INSERT INTO [fnt_users] ([username],[realname],[password],[groupid],[secques],[email],[joindatetime],[regip],[lastip],[lastvisit],[lastactivity],[genter],[avatar],[mobile],[phone],[province],[city],[address],[zipcode],[authstr],[authflag]) VALUES ('"
                + name + "','" + name + "','" + Forms.Md5(password) + "'," + groupid + ",'','" + email + "',GETDATE(),'127.0.0.1','127.0.0.1',GETDATE(),GETDATE(),0,'','','','','','','','',0)");
        }

        /// <summary>前台会员登录后的会话</summary>
        public WebClientSession Member(string name, string password)
        {
            // A new client is created for each call, and the login post carries only username and
            // password.
            var c = NewClient();
            string page = c.Post("login.aspx", F("username", name, "password", password));
            // Login success is recognised only by the text 登陆成功 in the returned page. Otherwise
            // the whole page goes into the exception message.
            if (!page.Contains("登陆成功")) throw new Exception("member login failed:\n" + page);
            return c;
        }
    }
}
