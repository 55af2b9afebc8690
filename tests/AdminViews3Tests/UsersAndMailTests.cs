/*
 * Exercises the user, user-group and mail admin pages through HTTP postbacks, and checks results
 * both in page text and in database rows read through the fixture's Scalar query. FounderWithMail
 * points the site's SMTP setting at the local test receiver, whose captured output WaitFor polls,
 * so any test that checks mail calls it first. AddUser and AddGroup post the add forms. Uid and
 * GroupId turn names back into ids for the edit, permission and delete steps that follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 邮件设置、用户、用户组和群发邮件，邮件由 127.0.0.1 上的 aiosmtpd 接收
    /// </summary>
    public class UsersAndMailTests : IClassFixture<SiteFixture>, IClassFixture<SmtpServer>
    {
        readonly SiteFixture site;
        readonly SmtpServer smtp;

        public UsersAndMailTests(SiteFixture site, SmtpServer smtp)
        {
            this.site = site;
            this.smtp = smtp;
        }

        /// <summary>创始人登录并把网站的 SMTP 指向测试的收信服务器</summary>
        WebClientSession FounderWithMail()
        {
            var c = site.AdminClient();
            // The smtp field takes host:port, where the port is whichever one the test receiver
            // listens on.
            c.PostBack("admin/emailconfig.aspx", F("smtp", "127.0.0.1:" + smtp.Port, "sysemail", "site@example.test"), "SaveEmailInfo");
            return c;
        }

        static string AddUser(WebClientSession c, string name, string groupid, bool sentmail)
        {
            var f = new Dictionary<string, string> { { "Groupid", groupid }, { "Username", name }, { "Password", name + "pw" }, { "email", name + "@example.test" } };
            // A form posts a checkbox only when it is ticked, so the sentmail key is left out
            // rather than set to off.
            if (sentmail) f["sentmail"] = "on";
            return c.PostBack("admin/useradd.aspx", f, "Button1");
        }

        int Uid(string name)
        {
            // Returns 0 when no row has that name, otherwise that user's uid. The count query runs
            // first so that a missing user reads as 0.
            return Convert.ToInt32(site.Scalar("SELECT COUNT(*) FROM fnt_users WHERE username='" + name + "'")) == 0 ? 0 : Convert.ToInt32(site.Scalar("SELECT uid FROM fnt_users WHERE username='" + name + "'"));
        }

        /// <summary>添加用户组：名称、上级、勾选的权限和栏目节点</summary>
        string AddGroup(WebClientSession c, string name, string parentid, params string[] boxes)
        {
            string page = c.Get("admin/usergroupadd.aspx");
            var f = new Dictionary<string, string> { { "GroupName", name }, { "parentid", parentid } };
            // An entry with the three-character section prefix names a section. The prefix is
            // stripped and the rest is looked up in the tree on the fetched add page to find that
            // node's checkbox name. Any other entry is posted as a field name as given.
            foreach (string box in boxes) f[box.StartsWith("栏目:") ? Forms.TreeCheckBox(page, box.Substring(3)) : box] = "on";
            return c.PostBack("admin/usergroupadd.aspx", f, "Button1");
        }

        int GroupId(string name)
        {
            // Looks the group up by name, so group names in these tests must be unique.
            return Convert.ToInt32(site.Scalar("SELECT groupid FROM fnt_usergroups WHERE groupname='" + name + "'"));
        }

        [Fact]
        public void EmailSettingsAreSavedAndTheTestMailArrives()
        {
            var c = FounderWithMail();
            string config = File.ReadAllText(Path.Combine(site.SitePath, "config", "email.config"));
            // The saved email.config holds the receiver address and the sender, and the edit page
            // shows the address again.
            Assert.Contains("<Smtp>127.0.0.1:" + smtp.Port + "</Smtp>", config);
            Assert.Contains("<Sysemail>site@example.test</Sysemail>", config);
            Assert.Contains("value=\"127.0.0.1:" + smtp.Port + "\"", c.Get("admin/emailconfig.aspx"));

            // The test mail must reach the receiver addressed to the given recipient; smtp.Output
            // becomes the failure message.
            c.PostBack("admin/emailconfig.aspx", F("testEmail", "a08@example.test"), "sendTestEmail");
            Assert.True(smtp.WaitFor("To: a08@example.test"), smtp.Output);
            // An empty test address is refused with an alert.
            Assert.Contains("alert('请输入测试发送EMAIL地址!')", c.PostBack("admin/emailconfig.aspx", F("testEmail", ""), "sendTestEmail"));
        }

        [Fact]
        public void FounderAddsSearchesEditsAndDeletesUsers()
        {
            var c = FounderWithMail();
            // Both users are added with sentmail ticked, so each gets a notice at its own address.
            AddUser(c, "a23u1", "1", true);
            AddUser(c, "a23u2", "1", true);
            Assert.True(smtp.WaitFor("<a23u1@example.test>"), smtp.Output);
            Assert.True(smtp.WaitFor("<a23u2@example.test>"), smtp.Output);
            // A malformed address is refused, and no row is created for it.
            Assert.Contains("alert('Email格式不正确')", c.PostBack("admin/useradd.aspx", F("Groupid", "1", "Username", "a23bad", "Password", "x", "email", "not-an-email"), "Button1"));
            Assert.Equal(0, Uid("a23bad"));
            int u1 = Uid("a23u1"), u2 = Uid("a23u2");

            // With islike ticked, the search on the partial name a23u lists both new users but not
            // the founder.
            string found = c.PostBack("admin/usermanage.aspx", F("Username", "a23u", "islike", "on"), "Search");
            Assert.Contains("<td>a23u1</td>", found);
            Assert.Contains("<td>a23u2</td>", found);
            Assert.DoesNotContain("<td>admin</td>", found);

            // Moving u1 to group 4 and giving it a real name are both saved.
            c.PostBack("admin/useredit.aspx?uid=" + u1, F("Realname", "A23 Edited", "Groupid", "4"), "Button1");
            Assert.Equal("A23 Edited", site.Scalar("SELECT realname FROM fnt_users WHERE uid=" + u1));
            Assert.Equal(4, Convert.ToInt32(site.Scalar("SELECT groupid FROM fnt_users WHERE uid=" + u1)));

            // 非创始人：不能编辑创始人，也不能编辑同组的管理员
            c.PostBack("admin/useredit.aspx?uid=" + u1, F("Groupid", "1"), "Button1");
            var member = site.NewClient();
            Assert.Contains("<frameset", member.Login("a23u1", "a23u1pw"));
            // Posting an edit for the founder returns the founder-information notice instead of
            // saving.
            Assert.Contains("系统创始人信息", member.PostBack("admin/useredit.aspx?uid=1", F("Realname", "x"), "Button1"));
            Assert.Contains("非创始人身份不能修改其它管理员的信息", member.Get("admin/useredit.aspx?uid=" + u2));

            // The delete list names the founder's uid 1 along with both new users. Afterwards the
            // two users are gone and admin remains.
            c.PostBack("admin/usermanage.aspx", F("uid", "1", "uid", u1.ToString(), "uid", u2.ToString()), "DelRec");
            Assert.Equal(0, Uid("a23u1"));
            Assert.Equal(0, Uid("a23u2"));
            Assert.Equal(1, Uid("admin"));
        }

        [Fact]
        public void GroupWithPermissionsGivesItsMembersExactlyThoseRights()
        {
            var c = site.AdminClient();
            int allowed = Forms.AddSection(site, c, "A24栏目甲");
            int other = Forms.AddSection(site, c, "A24栏目乙");
            // The editing group gets admin access, the user-admin right and one section node, but
            // not the group-admin right.
            AddGroup(c, "A24编辑组", "0", "allowadmin", "adminuser", "栏目:A24栏目甲");
            int groupid = GroupId("A24编辑组");
            // A child of that group, with admin access only.
            AddGroup(c, "A24子组", groupid.ToString(), "allowadmin");
            // An empty group name is refused with an alert.
            Assert.Contains("alert('用户组名称不能为空')", AddGroup(c, "", "0"));
            Assert.Equal(1, Convert.ToInt32(site.Scalar("SELECT adminuser FROM fnt_usergroups WHERE groupid=" + groupid)));
            Assert.Equal(0, Convert.ToInt32(site.Scalar("SELECT admingroup FROM fnt_usergroups WHERE groupid=" + groupid)));
            // adminsorts is a comma-separated list of section ids. The allowed id is in it and the
            // other id is not.
            string sorts = site.Scalar("SELECT adminsorts FROM fnt_usergroups WHERE groupid=" + groupid).ToString();
            Assert.Contains(allowed.ToString(), sorts.Split(','));
            Assert.DoesNotContain(other.ToString(), sorts.Split(','));
            int child = GroupId("A24子组");
            Assert.Equal(groupid, Convert.ToInt32(site.Scalar("SELECT parentid FROM fnt_usergroups WHERE groupid=" + child)));

            // Renaming the child and ticking admingroup saves the right. The parent is kept
            // because no parentid is posted.
            c.PostBack("admin/usergroupedit.aspx?groupid=" + child, F("GroupName", "A24子组改", "admingroup", "on"), "Button1");
            Assert.Equal(1, Convert.ToInt32(site.Scalar("SELECT admingroup FROM fnt_usergroups WHERE groupname='A24子组改'")));
            Assert.Equal(groupid, Convert.ToInt32(site.Scalar("SELECT parentid FROM fnt_usergroups WHERE groupid=" + child)));
            // 用户组不能移到自己的下级组下
            Assert.Contains("alert('操作失败。')", c.PostBack("admin/usergroupedit.aspx?groupid=" + groupid, F("parentid", child.ToString()), "Button1"));
            // The refused move leaves the parent group at the top level, with parentid 0.
            Assert.Equal(0, Convert.ToInt32(site.Scalar("SELECT parentid FROM fnt_usergroups WHERE groupid=" + groupid)));

            // A member of the editing group signs in with the password AddUser set.
            AddUser(c, "a24m", groupid.ToString(), false);
            var member = site.NewClient();
            Assert.Contains("<frameset", member.Login("a24m", "a24mpw"));
            // The user-admin right opens the user list, while group management and email settings
            // stay refused.
            Assert.Contains("<td>a24m</td>", member.Get("admin/usermanage.aspx"));
            Assert.Contains("没有权限", member.Get("admin/usergroupmanage.aspx"));
            Assert.Contains("没有权限", member.Get("admin/emailconfig.aspx"));
            // The left menu links only the section listed in the group's adminsorts.
            string menu = member.Get("admin/leftmenu.aspx");
            Assert.Contains("sortid=" + allowed + "\"", menu);
            Assert.DoesNotContain("sortid=" + other + "\"", menu);
            // 编辑页按信息所在的栏目检查权限，不只看地址里的栏目
            site.Scalar("INSERT INTO [fnt_news] ([uid],[sortid],[typeid],[title],[color],[keywords],[otherurl],[content],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[attachments],[editor],[auditer],[auditdatetime],[state],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex],[allowcomment]) VALUES (1," + other + ",0,N'A24乙栏目新闻','','','','','','','','',GETDATE(),0,0,'','','',GETDATE(),1,0,0,0,0,0,0,0)");
            object news = site.Scalar("SELECT id FROM fnt_news WHERE title=N'A24乙栏目新闻'");
            Assert.Contains("没有权限", member.Get("admin/newsedit.aspx?id=" + news + "&sortid=" + allowed));
            site.Scalar("INSERT INTO [fnt_liuyans] ([uid],[sortid],[typeid],[title],[content],[state]) VALUES (0," + other + ",0,N'A24乙栏目留言',N'你好',0)");
            Assert.Contains("没有权限", member.Get("admin/liuyanreply.aspx?id=" + site.Scalar("SELECT MAX(id) FROM fnt_liuyans") + "&sortid=" + allowed));
            // 管理页的删除同样按信息所在的栏目检查；没有栏目权限的管理页打不开
            Assert.Contains("没有权限", member.PostBack("admin/newsmanage.aspx?sortid=" + allowed, F("id", news.ToString()), "DelRec"));
            Assert.Equal(1, Convert.ToInt32(site.Scalar("SELECT COUNT(*) FROM fnt_news WHERE id=" + news)));
            Assert.Contains("没有权限", member.Get("admin/jobmanage.aspx?sortid=" + other));

            // DELECT is the action value the page responds to; after it runs, the child group's
            // row is gone.
            c.Get("admin/usergroupmanage.aspx?action=DELECT&groupid=" + child);
            Assert.Equal(0, Convert.ToInt32(site.Scalar("SELECT COUNT(*) FROM fnt_usergroups WHERE groupid=" + child)));
            // Group 1 is a fixed group: the delete is refused and its row stays.
            Assert.Contains("alert('系统固定用户组不能删除。')", c.Get("admin/usergroupmanage.aspx?action=DELECT&groupid=1"));
            Assert.Equal(1, Convert.ToInt32(site.Scalar("SELECT COUNT(*) FROM fnt_usergroups WHERE groupid=1")));
        }

        [Fact]
        public void BulkMailReachesUsersAndGroupsAndGroupAddressesExport()
        {
            var c = FounderWithMail();
            AddGroup(c, "A25组", "0");
            string groupid = GroupId("A25组").ToString();
            // Two users go to group 4 for the name-list send, and two to the new group for the
            // group send.
            AddUser(c, "a25u1", "4", false);
            AddUser(c, "a25u2", "4", false);
            AddUser(c, "a25g1", groupid, false);
            AddUser(c, "a25g2", groupid, false);

            // sendobject 0 sends to the comma-separated user names.
            c.PostBack("admin/usergroupsendemail.aspx", F("sendobject", "0", "usernamelist", "a25u1,a25u2", "subject", "A25 users"), "Button1");
            Assert.True(smtp.WaitFor("<a25u1@example.test>"), smtp.Output);
            Assert.True(smtp.WaitFor("<a25u2@example.test>"), smtp.Output);
            // The page is fetched to find the new group's checkbox name, and later its own form
            // fields for the export post.
            string page = c.Get("admin/usergroupsendemail.aspx");
            string box = Forms.TreeCheckBox(page, "A25组");
            // sendobject 1 sends to every member of the ticked group.
            c.PostBack("admin/usergroupsendemail.aspx", F("sendobject", "1", box, "on", "subject", "A25 group"), "Button1");
            Assert.True(smtp.WaitFor("<a25g1@example.test>"), smtp.Output);
            Assert.True(smtp.WaitFor("<a25g2@example.test>"), smtp.Output);
            // With neither names nor groups given, the send is refused.
            Assert.Contains("alert('您需要输入接收邮件用户名称或选取相关的用户组,否则邮件无法发送!')", c.PostBack("admin/usergroupsendemail.aspx", F("usernamelist", ""), "Button1"));

            // 导出：勾选用户组后回发到 ?flag=1，下载 Useremail.txt
            string emails = c.Post("admin/usergroupsendemail.aspx?flag=1", Forms.Fields(page).Concat(F(box, "on")));
            Assert.Equal("Useremail.txt", c.LastContentHeaders.ContentDisposition.FileName);
            // Each address in the group is followed by a semicolon and a space, the last one
            // included.
            Assert.Equal("a25g1@example.test; a25g2@example.test; ", emails);
        }
    }
}
