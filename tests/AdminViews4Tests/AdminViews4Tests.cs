/*
 * Drives the site's admin back office over HTTP as the founder, through one shared SiteFixture
 * that supplies the site folder, a database scalar helper and logged-in or anonymous web sessions.
 * Each test prepares files or rows under the site, posts an admin form or requests an admin page,
 * then checks both the returned HTML and what changed on disk or in the database. P turns path
 * parts into paths under the site folder so assertions can inspect what the pages wrote. Served
 * follows image references found in a page and requires each one to be served. All tests in the
 * class run against the same fixture instance, so they share one site folder and database.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 后台维护、备份、升级、模板、文件、客服QQ、流量统计和支付设置（创始人通过 HTTP 操作）
    /// </summary>
    public class AdminViews4Tests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// Created once by xUnit for the whole class through IClassFixture, so every test reaches
        /// the same site folder and database through it.
        /// </summary>
        readonly SiteFixture site;

        public AdminViews4Tests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Combines the parts first and then roots them at the site folder, so P("cache", "temp")
        /// gives SitePath\cache\temp.
        /// </summary>
        string P(params string[] parts)
        {
            return Path.Combine(site.SitePath, Path.Combine(parts));
        }

        /// <summary>页面（或脚本）里以 prefix 开头的图片地址，每一张都取得到（200）；返回张数</summary>
        int Served(WebClientSession c, string page, string prefix)
        {
            // Captures src= or background= values that begin with prefix. An optional backslash is
            // allowed before the opening quote so that escaped quotes inside a document.write
            // script also match, and the value stops at the next quote or backslash. Distinct
            // makes a reused image count once, so the return value is the number of different
            // images referenced. For example, a script that shows the same digit image twice adds
            // one to the count, not two.
            var srcs = Regex.Matches(page, "(?:src|background)=\\\\?\"(" + Regex.Escape(prefix) + "[^\"\\\\]*)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
            foreach (string src in srcs)
            {
                // Requests each image with the caller's session; a non-200 status fails the test
                // with the address and status in the message.
                c.Get(src);
                Assert.True(c.LastStatus == HttpStatusCode.OK, src + ": " + c.LastStatus);
            }
            return srcs.Count;
        }

        [Fact]
        public void UpdateCacheReloadsCachesAndCleansCacheFolders()
        {
            var c = site.AdminClient();
            // Confirms the menu still has the original label before menu.config is changed on
            // disk, so the later change can only come from the cache reload.
            Assert.Contains("基本设置", c.Get("admin/toolbox.aspx"));
            string menu = P("config", "menu.config");
            // Rewrites the label directly in menu.config and keeps UTF-8 on both read and write so
            // the Chinese text survives the round trip.
            File.WriteAllText(menu, File.ReadAllText(menu, Encoding.UTF8).Replace("基本设置", "站点设置"), Encoding.UTF8);
            // Seeds cache/temp, a thumbnail file and an update backup folder, which the two
            // clean-up postbacks below are expected to remove.
            Directory.CreateDirectory(P("cache", "temp"));
            Directory.CreateDirectory(P("cache", "thumbnail"));
            File.WriteAllText(P("cache", "thumbnail", "a.jpg"), "x");
            Directory.CreateDirectory(P("cache", "updatebackup", "v1"));

            // UpdateCache must reload the cached menu, so the new label appears, and it must also
            // delete cache/temp and the thumbnail file.
            c.PostBack("admin/clearmanage.aspx", F(), "UpdateCache");
            Assert.Contains("站点设置", c.Get("admin/toolbox.aspx"));
            Assert.False(Directory.Exists(P("cache", "temp")));
            Assert.False(File.Exists(P("cache", "thumbnail", "a.jpg")));

            // Button13 is the postback that removes the whole cache/updatebackup folder.
            c.PostBack("admin/clearmanage.aspx", F(), "Button13");
            Assert.False(Directory.Exists(P("cache", "updatebackup")));
        }

        [Fact]
        public void BackupRestoreAndDeleteBackups()
        {
            var c = site.AdminClient();
            // Keeps the founder's email so the restore can be proven by changing the row and
            // reading the old value back.
            string email = (string)site.Scalar("SELECT email FROM fnt_users WHERE uid=1");
            Assert.Contains("数据库备份成功", c.PostBack("admin/dbbackuplist.aspx", F(), "DbBackup"));
            // Backups are written into the backup folder as *.zip.config files. Exactly one must
            // exist here, so the folder has to be empty before this test.
            string[] files = Directory.GetFiles(P("backup"), "*.zip.config");
            Assert.Single(files);
            string name = Path.GetFileName(files[0]);
            Assert.Contains(name, c.Get("admin/dbbackuplist.aspx"));

            // Changes the row after the backup was taken, so only a restore can bring the
            // remembered email back.
            site.Scalar("UPDATE fnt_users SET email='changed@example.com' WHERE uid=1");
            // A restore is started by a GET with dbback set to the backup file name.
            Assert.Contains("数据库恢复成功", c.Get("admin/dbbackuplist.aspx?dbback=" + name));
            // Drops pooled connections opened before the restore, so the following check reads the
            // database through a new connection.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            Assert.Equal(email, site.Scalar("SELECT email FROM fnt_users WHERE uid=1"));
            // A backup name that does not exist is answered with a message saying the file no
            // longer exists, not with an error.
            Assert.Contains("备份文件已不存在", c.Get("admin/dbbackuplist.aspx?dbback=none.zip.config"));

            // A fresh admin session is used after the restore.
            c = site.AdminClient();
            // Waits just over a second before the second backup; the test relies on this to get a
            // second, separate file and a count of 2.
            Thread.Sleep(1100);
            c.PostBack("admin/dbbackuplist.aspx", F(), "DbBackup");
            Assert.Equal(2, Directory.GetFiles(P("backup"), "*.zip.config").Length);
            // downloads.ashx returns the raw zip of the first backup, and a zip stream begins with
            // the PK signature.
            Assert.StartsWith("PK", c.Get("admin/downloads.ashx?url=/backup/" + name));
            // DelRec with no ids selected is refused with a nothing-selected message.
            Assert.Contains("您未选中任何选项", c.PostBack("admin/dbbackuplist.aspx", F(), "DelRec"));
            // Ids 1,2 select both listed backups, after which no backup file is left on disk.
            c.PostBack("admin/dbbackuplist.aspx", F("id", "1,2"), "DelRec");
            Assert.Empty(Directory.GetFiles(P("backup"), "*.zip.config"));
        }

        [Fact]
        public void ShowsDatabaseAndShrinks()
        {
            var c = site.AdminClient();
            string page = c.Get("admin/logandshrinkdb.aspx");
            // The page shows the database name focus and a size ending in " KB" inside an input
            // value.
            Assert.Contains("value=\"focus\"", page);
            Assert.Contains(" KB\"", page);
            // Shrinking answers with a script that reloads the same page, and the answer must not
            // carry the not-supported message.
            page = c.PostBack("admin/logandshrinkdb.aspx", F(), "ShrinkDB");
            Assert.Contains("window.location.href='logandshrinkdb.aspx'", page);
            Assert.DoesNotContain("不支持", page);
        }

        [Fact]
        public void UpgradePackageInstallsFilesRunsSqlAndUpdateProgram()
        {
            var c = site.AdminClient();
            // Seeds sort 17 directly so the test can check afterwards that the upgrade removed it.
            site.Scalar("INSERT INTO fnt_sorts ([id],[typeid],[parentid],[parentidlist],[pathlist],[sortname],[layer],[subsortcount],[displayorder]) VALUES (17,1,0,'0','',N'待删栏目',0,0,1)");
            // upgold.txt will be overwritten from the package and upgdel.txt is named in its
            // delete.config. Both original files are expected to appear in the update backup.
            File.WriteAllText(P("upgold.txt"), "old");
            File.WriteAllText(P("upgdel.txt"), "del");
            byte[] zip;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZipArchive(ms, ZipArchiveMode.Create))
                {
                    // Writes one package entry. Each entry stream is disposed before the next
                    // entry is created, and the archive is disposed before ms.ToArray() so the zip
                    // is complete.
                    Action<string, byte[]> add = (n, b) => { using (var s = z.CreateEntry(n).Open()) s.Write(b, 0, b.Length); };
                    add("upgold.txt", Encoding.UTF8.GetBytes("new"));
                    add("admin/upgnew.txt", Encoding.UTF8.GetBytes("added"));
                    // delete.config lists the site-relative files to remove, one xpath element per
                    // file.
                    add("delete.config", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<delete><file><xpath>upgdel.txt</xpath></file></delete>\r\n"));
                    // The SQL is written against the ixlanex_ table prefix with GO as the batch
                    // separator. The later count in fnt_sorts shows the upgrade runs it against
                    // the site's own fnt_ tables.
                    add("sql.config", Encoding.UTF8.GetBytes("INSERT INTO [ixlanex_sorts] ([typeid],[parentid],[sortname],[layer],[subsortcount],[displayorder]) VALUES (1,0,N'升级栏目',0,0,2)\r\nGO\r\n"));
                    // Packs the built update program from a neighbouring project under bin as
                    // Focus.Update.dll, so the test needs that Debug build to exist under
                    // site.Root.
                    add("bin/Focus.Update.dll", File.ReadAllBytes(Path.Combine(site.Root, "001_FocusUpdate", "bin", "Debug", "Focus.Update.exe")));
                }
                zip = ms.ToArray();
            }
            // A non-zip upload is refused with an upload-file error.
            Assert.Contains("上传文件错误", c.PostBack("admin/softupdate.aspx", F(), "btnUpdate", "fileUpload", "readme.txt", "text/plain", Encoding.UTF8.GetBytes("x")));
            // A valid package installs files, deletes listed files, runs the SQL and starts the
            // update program, then reports that the software upgrade succeeded.
            Assert.Contains("软件升级成功", c.PostBack("admin/softupdate.aspx", F(), "btnUpdate", "fileUpload", "upg1.zip", "application/zip", zip));

            Assert.Equal("new", File.ReadAllText(P("upgold.txt")));
            Assert.Equal("added", File.ReadAllText(P("admin", "upgnew.txt")));
            Assert.False(File.Exists(P("upgdel.txt")));
            // Replaced and deleted files are kept two folder levels under cache/updatebackup. The
            // first folder is taken at each level, so no older update backups may be present.
            string backup = Directory.GetDirectories(P("cache", "updatebackup"))[0];
            backup = Directory.GetDirectories(backup)[0];
            Assert.Equal("old", File.ReadAllText(Path.Combine(backup, "upgold.txt")));
            Assert.True(File.Exists(Path.Combine(backup, "upgdel.txt")));
            // The package's insert shows up once in fnt_sorts, and the seeded row 17 is gone.
            Assert.Equal(1, Convert.ToInt32(site.Scalar("SELECT COUNT(*) FROM fnt_sorts WHERE sortname=N'升级栏目'")));
            Assert.Equal(0, Convert.ToInt32(site.Scalar("SELECT COUNT(*) FROM fnt_sorts WHERE id=17")));
            // localupdate.config must now hold at least one item entry.
            Assert.Contains("<item>", File.ReadAllText(P("config", "localupdate.config")));
        }

        [Fact]
        public void TemplatesAreCreatedEditedRenamedCompiledDownloadedAndDeleted()
        {
            var c = site.AdminClient();
            foreach (string dir in new[] { "tpla", "tplb" })
            {
                // Creates two templates. Each must get an about.xml in its own folder under
                // templates.
                c.PostBack("admin/templatesnew.aspx", F("name", "模板" + dir, "path", dir, "inherits", "Focus.Web"), "Button1");
                Assert.True(File.Exists(P("templates", dir, "about.xml")));
            }
            // A path containing a space is refused; only digits, letters and underscores are
            // accepted.
            Assert.Contains("只能由数字、字母、下划线组成", c.PostBack("admin/templatesnew.aspx", F("path", "a b", "inherits", "Focus.Web"), "Button1"));
            string grid = c.Get("admin/templatesgrid.aspx");
            Assert.Contains("模板tpla", grid);
            Assert.Contains("模板tplb", grid);

            // index.htm is first added as a draft and then edited. The edited text holds a
            // {Math.Max(2,5)} expression that the compiled page must evaluate to 5.
            c.PostBack("admin/templatesadd.aspx?path=tpla&filename=index.htm", F("m_filename", "index.htm", "Content", "<p>draft</p>"), "Button1");
            c.PostBack("admin/templatesedit.aspx?path=tpla&filename=index.htm", F("m_filename", "index.htm", "Content", "<p>Hello tpla {Math.Max(2,5)}</p>"), "Button1");
            c.PostBack("admin/templatesadd.aspx?path=tpla&filename=old.htm", F("m_filename", "old.htm", "Content", "x"), "Button1");
            // setdirectory.aspx with type=1 renames old.htm to _part.htm and answers with a
            // ReturnValue call that names the new file.
            Assert.Contains("ReturnValue('_part.htm')", c.Post("admin/setdirectory.aspx?path=tpla&filename=old.htm&type=1", F("newfilename", "_part.htm")));
            Assert.True(File.Exists(P("templates", "tpla", "_part.htm")));
            // The tree page is fetched only when the grid links to it. Otherwise "-" is requested
            // and the assertion fails, so the grid must carry that link.
            Assert.Contains("templatesedit.aspx?path=tpla&dirpath=&filename=_part.htm", c.Get(grid.Contains("templatetree.aspx?path=tpla") ? "admin/templatetree.aspx?path=tpla" : "-"));

            // createtemplate=tpla compiles the template into site pages, after which index.aspx
            // shows the evaluated expression, "Hello tpla 5".
            c.Get("admin/templatesgrid.aspx?createtemplate=tpla");
            Assert.Contains("Hello tpla 5", c.Get("index.aspx"));
            // Downloading a template must return a zip, starting with PK, and not an HTML error
            // page that would contain </html>.
            string zip = c.Get("admin/templatesgrid.aspx?downloadtemplate=tpla");
            Assert.StartsWith("PK", zip);
            Assert.DoesNotContain("</html>", zip);

            // Renaming tplb's path to tplc through templatesconfig must move the folder on disk.
            c.PostBack("admin/templatesconfig.aspx?path=tplb", F("path", "tplc"), "Button1");
            Assert.True(Directory.Exists(P("templates", "tplc")));
            grid = c.Get("admin/templatesgrid.aspx");
            // The grid pairs each template folder with an input named temp<id>. The numeric id is
            // taken from it for the delete postback.
            string id = System.Text.RegularExpressions.Regex.Match(grid, "name=\"temp(\\d+)\" value=\"tplc\"").Groups[1].Value;
            c.PostBack("admin/templatesgrid.aspx", F("templateid", id), "DelTemplates");
            Assert.False(Directory.Exists(P("templates", "tplc")));
        }

        [Fact]
        public void SiteFilesAreCreatedEditedRenamedAndDownloaded()
        {
            var c = site.AdminClient();
            // Adding a file answers with a link to its edit page.
            Assert.Contains("fileedit.aspx?path=tools&filename=a.css", c.PostBack("admin/fileadd.aspx?path=tools&filename=a.css", F("m_filename", "a.css", "Content", "a{}"), "Button1"));
            c.PostBack("admin/fileadd.aspx?path=tools&filename=b.css", F("m_filename", "b.css", "Content", "b{}"), "Button1");
            Assert.Equal("b{}", File.ReadAllText(P("tools", "b.css")));
            // A name that climbs out of the folder with ../ is refused with an incorrect-file-name
            // message.
            Assert.Contains("文件名不正确", c.PostBack("admin/fileadd.aspx?path=tools&filename=x.css", F("m_filename", "../../x.css", "Content", "x"), "Button1"));

            // Posting a different m_filename from the edit page renames the file: a.css disappears
            // and c.css holds the new content.
            c.PostBack("admin/fileedit.aspx?path=tools&filename=a.css", F("m_filename", "c.css", "Content", "c{}"), "Button1");
            Assert.False(File.Exists(P("tools", "a.css")));
            Assert.Equal("c{}", File.ReadAllText(P("tools", "c.css")));

            // createdirectory.aspx with type=1 renames too, here c.css to d.css, and answers
            // ReturnValue with the new name.
            Assert.Contains("ReturnValue('d.css')", c.Post("admin/createdirectory.aspx?path=tools&filename=c.css&type=1", F("newfilename", "d.css")));
            // downloads.ashx returns a file's content by its site-relative url. A file that is no
            // longer there gives a download-failed message.
            Assert.Equal("c{}", c.Get("admin/downloads.ashx?url=/tools/d.css"));
            Assert.Contains("下载失败", c.Get("admin/downloads.ashx?url=/tools/a.css"));
        }

        [Fact]
        public void QQAccountsAndWidgetSettingsShowInTheWidget()
        {
            var c = site.AdminClient();
            // The account code is a link whose sigkey query value the add page stores as sign, as
            // the check below shows.
            string code = "<a href=\"http://sighttp.qq.com/cgi-bin/check?sigkey=abc123\">QQ</a>";
            c.PostBack("admin/qqkefuadd.aspx", F("qq", "10001", "qqname", "客服甲", "d_color", "#ff0000", "code", code), "Button1");
            c.PostBack("admin/qqkefuadd.aspx", F("qq", "10002", "qqname", "客服乙", "d_color", "#0000ff", "code", code), "Button1");
            // An empty account number is refused.
            Assert.Contains("qq号码不能为空", c.PostBack("admin/qqkefuadd.aspx", F("qq", "", "qqname", "x", "code", code), "Button1"));
            Assert.Equal("abc123", site.Scalar("SELECT sign FROM fnt_qqkefu WHERE qq='10001'"));
            int id = Convert.ToInt32(site.Scalar("SELECT id FROM fnt_qqkefu WHERE qq='10002'"));
            // Renames the second account, so the widget and the manage list must show the new
            // name.
            c.PostBack("admin/qqkefuedit.aspx?id=" + id, F("qqname", "客服丙"), "Button1");

            // Widget settings are posted as a plain form; showx=20 is read back from the form
            // below.
            c.Post("admin/qqkefuconfig.aspx", F("qqbreak", "1", "area", "1", "showx", "20", "showy", "200", "style", "1", "code", "0"));
            c.Post("admin/otherkefucode.aspx", F("othercode", "<b>其它客服</b>"));
            Assert.Contains("value=\"20\"", c.Get("admin/qqkefuconfig.aspx"));
            // The other service code is shown HTML-encoded in its form.
            Assert.Contains("&lt;b&gt;其它客服", c.Get("admin/otherkefucode.aspx"));
            // The widget is fetched with an anonymous client, so it must be publicly reachable.
            string widget = site.NewClient().Get("tools/qqkefu.aspx");
            Assert.Contains("客服甲", widget);
            Assert.Contains("客服丙", widget);

            // With style 1 the widget references exactly three different images under
            // /images/kefu/1/, and all of them are served.
            Assert.Equal(3, Served(c, widget, "/images/kefu/1/"));

            string manage = c.Get("admin/qqkefumanage.aspx");
            Assert.Contains("客服丙", manage);
            // The manage list shows one distinct face image, while the face picker references 100
            // distinct face images. Every one must be served.
            Assert.Equal(1, Served(c, manage, "/images/face/"));
            Assert.Equal(100, Served(c, c.Get("admin/qqface.aspx"), "/images/face/"));
            // Deleting by selid removes the account from the public widget.
            c.PostBack("admin/qqkefumanage.aspx", F("selid", id.ToString()), "DelRec");
            Assert.DoesNotContain("客服丙", site.NewClient().Get("tools/qqkefu.aspx"));
        }

        [Fact]
        public void VisitsCountedByTheStatScriptShowInTheReports()
        {
            var c = site.AdminClient();
            // Counter settings: base page views 100, with type, style and break all set to 1.
            c.Post("admin/counterconfig.aspx", F("pageview", "100", "countertype", "1", "counterstyle", "1", "counterbreak", "1"));
            string form = c.Get("admin/counterconfig.aspx");
            Assert.Contains("value=\"100\"", form);
            // The style 1 radio button must come back checked.
            Assert.Matches("value=\"1\" name=\"counterstyle\"\\s+checked", form);
            // The settings page shows ten different digit images for style 1.
            Assert.Equal(10, Served(c, form, "/images/counter/1/"));
            // Two visitors with different user agents, one on Windows with Internet Explorer and
            // one on Linux with Firefox, so the browser and OS reports must list both.
            foreach (string agent in new[] { "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1)", "Mozilla/5.0 (X11; Linux x86_64) Firefox/120.0" })
            {
                var visitor = site.NewClient();
                visitor.UserAgent = agent;
                // stat.aspx answers with a document.write script whose first image is digit 1 of
                // style 1. Its escaped quotes are why Served accepts a backslash before the quote.
                string script = visitor.Get("tools/stat.aspx");
                Assert.StartsWith("document.write('<img border=0 src=\"/images/counter/1/1.gif\">", script);
                Assert.True(Served(visitor, script, "/images/counter/1/") > 0);
            }
            // Every report reads the visits just recorded: local visits show as 本机, and visits
            // with no referrer show as direct access.
            Assert.Contains("Firefox", c.Get("admin/countbrowsermanage.aspx"));
            Assert.Contains("Internet Explorer", c.Get("admin/countbrowsermanage.aspx"));
            Assert.Contains("Windows", c.Get("admin/countosmanage.aspx"));
            Assert.Contains("Firefox", c.Get("admin/countvisitormanage.aspx"));
            Assert.Contains("127.0.0.1", c.Get("admin/countipmanage.aspx"));
            Assert.Contains("本机", c.Get("admin/countlocalmanage.aspx"));
            Assert.Contains("直接访问", c.Get("admin/countsitemanage.aspx"));
            Assert.Contains(DateTime.Now.Year.ToString(), c.Get("admin/countdatemanage.aspx"));
            // The year, month and day shares are expected at 100% because every recorded visit
            // falls in the current period.
            Assert.Contains("100%", c.Get("admin/countyearmanage.aspx"));
            Assert.Contains("100%", c.Get("admin/countmonthmanage.aspx"));
            Assert.Contains("100%", c.Get("admin/countdaymanage.aspx"));
            Assert.Contains("admin", c.Get("admin/countonline.aspx"));
            Assert.Contains("栏目访问量", c.Get("admin/countsortmanage.aspx"));
        }

        [Fact]
        public void PaymentSettingsAreSavedAndReadBack()
        {
            var c = site.AdminClient();
            // Payment settings are posted as a plain form and must come back as input values on
            // the next GET.
            c.Post("admin/tradeconfig.aspx", F("Inputcharset", "gbk", "Acount", "pay@example.com", "Partner", "2088001", "Sign", "secret", "ReturnUrl", "http://127.0.0.1/r", "NotifyUrl", "http://127.0.0.1/n"));
            string page = c.Get("admin/tradeconfig.aspx");
            Assert.Contains("value=\"pay@example.com\"", page);
            Assert.Contains("value=\"2088001\"", page);
            Assert.Contains("value=\"http://127.0.0.1/n\"", page);
        }
    }
}
