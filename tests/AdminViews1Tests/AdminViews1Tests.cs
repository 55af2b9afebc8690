/*
 * Drives the admin pages for sections, info types, section storage types, upload types, the
 * attachment library, the upload dialogs, the pickers, thumbnails and the editor. It posts forms
 * over HTTP as the founder, then checks the results by querying the database and the upload
 * folder. Query results pass through Views.Int, which maps null and DBNull to 0, so a missing row
 * reads as 0. Grid pages are parsed with Views.GridRows into pairs of row key and control-name
 * prefix. The prefix is joined with a field suffix such as $typename to build postback field names
 * for a chosen row. The tests look rows up by unique, prefixed names rather than assuming ids,
 * because all tests in a class share one site.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Focus.Tests.Forms;

namespace Focus.Tests
{
    /// <summary>
    /// 栏目树、信息分类、栏目存储类型，以创始人身份走 HTTP
    /// </summary>
    public class AdminSectionViewsTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public AdminSectionViewsTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void SectionTree()
        {
            // The toolbox page must link to the page that adds sections.
            var c = site.AdminClient();
            Assert.Contains("sortadd.aspx", c.Get("admin/toolbox.aspx"));
            // As used here, PostSection takes the parent id (0 for top level), a type value, the
            // section name, and optionally more field pairs. An empty name must produce the script
            // alert.
            Assert.Contains("alert('栏目名称不能为空。')", PostSection(c, "0", "1", ""));

            PostSection(c, "0", "1", "A20新闻");
            // The extra field pair turns system on. This is what later makes A20产品 refuse deletion
            // as a read-only section.
            PostSection(c, "0", "2", "A20产品", "system", "on");
            // The add page does not return the new id, so ids are read back by name. SortId yields
            // 0 when no row matches.
            int news = SortId("A20新闻"), products = SortId("A20产品");
            PostSection(c, news.ToString(), "1", "A20公司新闻");
            int child = SortId("A20公司新闻");
            // A section added with parent news must store news as its parentid.
            Assert.Equal(news, Views.Int(site.Scalar("SELECT parentid FROM fnt_sorts WHERE id=" + child)));
            Assert.Contains("A20公司新闻(ID:" + child + ")", c.Get("admin/sortmanage.aspx"));

            // 顶级栏目排序：把两个新栏目对调
            var rows = Views.GridRows(c.Get("admin/sortorder.aspx"), @"<td>(\d+)</td><td>[^<]*</td><td><input[^>]*name=""(DataGrid1\$ctl\d+)\$displayorder""");
            // Maps each row's $displayorder field to a new value: news gets 200, products gets
            // 100, and every other row keeps its grid position i+1. For example, rows with ids [3,
            // news, products] post 1, 200 and 100, so news now sorts after products.
            var order = new Dictionary<string, string>();
            for (int i = 0; i < rows.Count; i++)
            {
                int id = int.Parse(rows[i].Key);
                order[rows[i].Value + "$displayorder"] = (id == news ? 200 : id == products ? 100 : i + 1).ToString();
            }
            c.PostBack("admin/sortorder.aspx", order, "SaveTheme");
            Assert.True(Views.Int(site.Scalar("SELECT displayorder FROM fnt_sorts WHERE id=" + news)) > Views.Int(site.Scalar("SELECT displayorder FROM fnt_sorts WHERE id=" + products)));

            // Button1 on the sorturl page saves the link for the section given in the query
            // string.
            c.PostBack("admin/sorturlmanage.aspx?sortid=" + child, F("sorturl", "http://news.example/a20"), "Button1");
            Assert.Equal("http://news.example/a20", site.Scalar("SELECT sorturl FROM fnt_sorts WHERE id=" + child));

            // 编辑栏目：改名和每页条数，把子栏目移到另一个上级下，名称为空时拒绝
            string edit = "admin/sortedit.aspx?id=" + news;
            // The edit page must be prefilled with the current name.
            Assert.Contains("value=\"A20新闻\"", c.Get(edit));
            // Renaming keeps the id, which is why SortId on the new name must still return news.
            c.PostBack(edit, F("sortname", "A20要闻", "m_pagesize", "30"), "Button1");
            Assert.Equal(news, SortId("A20要闻"));
            Assert.Equal(30, Count("SELECT pagesize FROM fnt_sorts WHERE id=" + news));
            // Moving child under products must recompute parentid, parentidlist, layer and both
            // parents' subsortcount. News loses its only child (0) and products gains one (1).
            c.PostBack("admin/sortedit.aspx?id=" + child, F("parentid", products.ToString()), "Button1");
            Assert.Equal(products, Count("SELECT parentid FROM fnt_sorts WHERE id=" + child));
            Assert.Equal(products.ToString(), site.Scalar("SELECT parentidlist FROM fnt_sorts WHERE id=" + child));
            Assert.Equal(1, Count("SELECT layer FROM fnt_sorts WHERE id=" + child));
            Assert.Equal(0, Count("SELECT subsortcount FROM fnt_sorts WHERE id=" + news));
            Assert.Equal(1, Count("SELECT subsortcount FROM fnt_sorts WHERE id=" + products));
            // 栏目不能移到自己的下级栏目下
            Assert.Contains("无法更新数据库", c.PostBack("admin/sortedit.aspx?id=" + products, F("parentid", child.ToString()), "Button1"));
            // The refused move must leave products at the top level (parentid 0).
            Assert.Equal(0, Count("SELECT parentid FROM fnt_sorts WHERE id=" + products));
            // Saving with an empty name must be refused, and the following check shows the old
            // name is kept.
            Assert.Contains("alert('栏目名称不能为空。')", c.PostBack(edit, F("sortname", ""), "Button1"));
            Assert.Equal(news, SortId("A20要闻"));

            // 删除栏目时其下各级栏目一并删除
            PostSection(c, child.ToString(), "1", "A20子栏目");
            // Builds the chain child → A20子栏目 → A20孙栏目, so deleting child must remove sections two
            // levels below it.
            PostSection(c, SortId("A20子栏目").ToString(), "1", "A20孙栏目");
            c.Get("admin/sortmanage.aspx?action=DELECT&id=" + child);
            Assert.Equal(0, SortId("A20公司新闻"));
            Assert.Equal(0, SortId("A20孙栏目"));
            // Products was created with system on, so its delete is refused and the row stays.
            Assert.Contains("只读栏目不能删除", c.Get("admin/sortmanage.aspx?action=DELECT&id=" + products));
            Assert.Equal(products, SortId("A20产品"));

            // 未注册时最多 20 个栏目，第 21 个被拒绝
            for (int n = Count("SELECT COUNT(*) FROM fnt_sorts"); n < 20; n++)
            {
                // The loop starts from the current table size, so it fills fnt_sorts to exactly 20
                // rows however many sections earlier steps left.
                PostSection(c, "0", "4", "A20链接" + n);
            }
            Assert.Equal(20, Count("SELECT COUNT(*) FROM fnt_sorts"));
            // The 21st section is refused with the unregistered-limit message, and the count stays
            // at 20.
            Assert.Contains("软件未注册只能添加20个栏目", PostSection(c, "0", "4", "A20第21个"));
            Assert.Equal(20, Count("SELECT COUNT(*) FROM fnt_sorts"));
        }

        [Fact]
        public void InfoTypes()
        {
            var c = site.AdminClient();
            // Reuses the lowest existing section. A new one is created only when the table is
            // empty (the NULL from MIN reads as 0), because SectionTree may already have reached
            // the 20-section limit.
            int sortid = Views.Int(site.Scalar("SELECT MIN(id) FROM fnt_sorts"));
            if (sortid == 0)
            {
                PostSection(c, "0", "1", "A21新闻");
                sortid = SortId("A21新闻");
            }
            string url = "admin/infotypemanage.aspx?sortid=" + sortid;
            // SubmitButton adds a type, and an empty typename must produce the alert.
            Assert.Contains("alert('分类名称不能为空')", c.PostBack(url, F("typename", "", "displayorder", "1"), "SubmitButton"));
            c.PostBack(url, F("typename", "A21国内", "displayorder", "1", "description", "国内新闻"), "SubmitButton");
            c.PostBack(url, F("typename", "A21国际", "displayorder", "2"), "SubmitButton");
            // Exactly two types are expected, which assumes the chosen section had none before
            // this test.
            Assert.Equal(2, Count("SELECT COUNT(*) FROM fnt_infotype WHERE sortid=" + sortid));

            // Picks the grid row whose key, looked up in the database, names A21国内, which gives
            // both its id and its control prefix.
            var row = Views.GridRows(c.Get(url), @"name=""id"" value='(\d+)' /></td><td>\d+</td><td><input[^>]*name=""(themegrid\$ctl\d+)\$typename""")
                .First(r => site.Scalar("SELECT typename FROM fnt_infotype WHERE id=" + r.Key).ToString() == "A21国内");
            // SaveTheme saves the edited row fields posted under that row's prefix.
            c.PostBack(url, F(row.Value + "$typename", "A21国内要闻", row.Value + "$displayorder", "3", row.Value + "$description", ""), "SaveTheme");
            Assert.Equal("A21国内要闻", site.Scalar("SELECT typename FROM fnt_infotype WHERE id=" + row.Key));

            // DelRec with no id posted must report that nothing is selected.
            Assert.Contains("alert('您未选中任何选项')", c.PostBack(url, F(), "DelRec"));
            // The id field carries the keys of the checked rows.
            c.PostBack(url, F("id", row.Key), "DelRec");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM fnt_infotype WHERE id=" + row.Key));
            // Only the other type remains in the section.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM fnt_infotype WHERE sortid=" + sortid));
        }

        [Fact]
        public void SectionStorageTypes()
        {
            var c = site.AdminClient();
            string url = "admin/sorttypemanage.aspx";
            // A type with an empty name is refused even though managepage is filled.
            Assert.Contains("alert('类型名称不能为空')", c.PostBack(url, F("typename", "", "managepage", "x.aspx"), "SubmitButton"));
            c.PostBack(url, F("typename", "A22图集", "managepage", "photomanage.aspx", "listpage", "photolist.aspx", "viewpage", "photoview.aspx"), "SubmitButton");
            c.PostBack(url, F("typename", "A22视频", "managepage", "videomanage.aspx"), "SubmitButton");
            int photo = Views.Int(site.Scalar("SELECT id FROM fnt_sorttype WHERE typename=N'A22图集'"));
            int video = Views.Int(site.Scalar("SELECT id FROM fnt_sorttype WHERE typename=N'A22视频'"));
            // Both new storage-type ids must be greater than 8.
            Assert.True(photo > 8 && video > 8);

            // The regex captures each row's key and control prefix, and the photo row is selected
            // by its id.
            var row = Views.GridRows(c.Get(url), @"name=""id"" value='(\d+)' /></td><td>\d+</td><td><input[^>]*name=""(themegrid\$ctl\d+)\$typename""").First(r => r.Key == photo.ToString());
            c.PostBack(url, F(row.Value + "$typename", "A22相册", row.Value + "$managepage", "photomanage.aspx", row.Value + "$listpage", "photolist.aspx", row.Value + "$viewpage", "photoview.aspx"), "SaveTheme");
            Assert.Equal("A22相册", site.Scalar("SELECT typename FROM fnt_sorttype WHERE id=" + photo));

            // Id 1 is posted together with the video type, but the assertions require the video
            // row to go while row 1 survives.
            c.PostBack(url, F("id", "1," + video), "DelRec");
            Assert.Equal(0, Count("SELECT COUNT(*) FROM fnt_sorttype WHERE id=" + video));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM fnt_sorttype WHERE id=1"));
        }

        /// <summary>
        /// The name is put into an N-prefixed literal so that names with Chinese characters compare
        /// as Unicode. The method returns 0 when no section has that name.
        /// </summary>
        int SortId(string name)
        {
            return Views.Int(site.Scalar("SELECT id FROM fnt_sorts WHERE sortname=N'" + name + "'"));
        }

        /// <summary>
        /// Runs any scalar query, not only COUNT, and converts the result through Views.Int.
        /// </summary>
        int Count(string sql)
        {
            return Views.Int(site.Scalar(sql));
        }
    }

    /// <summary>
    /// 上传类型、附件库、上传对话框与选择器、编辑器，以创始人身份走 HTTP
    /// </summary>
    public class AdminAttachmentViewsTests : IClassFixture<SiteFixture>
    {
        readonly SiteFixture site;

        public AdminAttachmentViewsTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void UploadTypeRules()
        {
            var c = site.AdminClient();
            // The toolbox must link to the upload-type grid.
            Assert.Contains("AttachTypesGrid.aspx", c.Get("admin/toolbox.aspx"));
            string url = "admin/AttachTypesGrid.aspx";
            // AddNewRec must refuse the aspx extension with the message shown.
            Assert.Contains("您不能设置上传文件的扩展名为asp或aspx", c.PostBack(url, F("extension", "aspx", "type", "File", "maxsize", "100"), "AddNewRec"));
            c.PostBack(url, F("extension", "a10x", "type", "File", "maxsize", "1000"), "AddNewRec");
            c.PostBack(url, F("extension", "a10y", "type", "Image", "maxsize", "2000"), "AddNewRec");
            // The new rows are found by their extensions, since the page does not return their
            // ids.
            int x = Views.Int(site.Scalar("SELECT id FROM fnt_attachtypes WHERE extension='a10x'"));
            int y = Views.Int(site.Scalar("SELECT id FROM fnt_attachtypes WHERE extension='a10y'"));
            // The type posted with the a10y extension must be stored as Image.
            Assert.Equal("Image", site.Scalar("SELECT type FROM fnt_attachtypes WHERE id=" + y));

            // The row pattern skips the key cell and two more columns before reaching the
            // $extension input, then selects the a10x row by id.
            var row = Views.GridRows(c.Get(url), @"name=""id"" value='(\d+)' /></td><td>\d+</td><td>[^<]*</td><td><input[^>]*name=""(DataGrid1\$ctl\d+)\$extension""").First(r => r.Key == x.ToString());
            // SaveAttachType saves the row's extension and maxsize, and the test checks that the
            // size becomes 3000.
            c.PostBack(url, F(row.Value + "$extension", "a10x", row.Value + "$maxsize", "3000"), "SaveAttachType");
            Assert.Equal(3000, Views.Int(site.Scalar("SELECT maxsize FROM fnt_attachtypes WHERE id=" + x)));

            c.PostBack(url, F("id", y.ToString()), "DelRec");
            Assert.Equal(0, Views.Int(site.Scalar("SELECT COUNT(*) FROM fnt_attachtypes WHERE id=" + y)));
        }

        [Fact]
        public void AttachmentLibrary()
        {
            var c = site.AdminClient();
            // Section supplies a section id, because uploads are posted in the context of a
            // section.
            string upload = "admin/upload.aspx?type=file&sortid=" + Section(c);
            // UploadedAid reads the new attachment id from the script that upload.aspx returns for
            // each file.
            int one = Views.UploadedAid(c.Post(upload, F(), "uploadfile", "a11one.pdf", "application/pdf", new byte[] { 1, 2, 3 }));
            int two = Views.UploadedAid(c.Post(upload, F(), "uploadfile", "a11two.pdf", "application/pdf", new byte[] { 4, 5 }));
            int three = Views.UploadedAid(c.Post(upload, F(), "uploadfile", "a11three.txt", "text/plain", new byte[] { 65 }));
            // With action=1 the manage page lists the uploaded attachments.
            string list = c.Get("admin/attchemntmanage.aspx?action=1");
            Assert.Contains("a11one.pdf", list);
            Assert.Contains("a11three.txt", list);

            Assert.Contains("alert('您未选中任何选项')", c.PostBack("admin/attchemntmanage.aspx?action=1", F(), "DeleteAttachment"));
            // The stored filename is read before deleting, so that the file's removal from upload/
            // can still be checked after the row is gone.
            string file = site.Scalar("SELECT filename FROM fnt_attachments WHERE aid=" + one).ToString();
            c.PostBack("admin/attchemntmanage.aspx?action=1", F("aid", one.ToString()), "DeleteAttachment");
            Assert.Equal(0, Views.Int(site.Scalar("SELECT COUNT(*) FROM fnt_attachments WHERE aid=" + one)));
            Assert.False(File.Exists(Path.Combine(site.SitePath, "upload", file)));

            // 搜索 admin 上传的、大于 1 小于 3 字节的 pdf，删除全部符合条件的附件
            c.PostBack("admin/attchmentsearch.aspx", F("sortid", "0", "poster", "admin", "filetype", "pdf", "filesizemin", "1", "filesizemax", "3"), "SaveSearchCondition");
            // After SaveSearchCondition, the plain manage page lists only matches. The two-byte
            // pdf is in the 1–3 byte range; the one-byte txt is not a pdf.
            list = c.Get("admin/attchemntmanage.aspx");
            Assert.Contains("a11two.pdf", list);
            Assert.DoesNotContain("a11three.txt", list);
            // DeleteAll removes every attachment matching the saved search, so the txt must
            // survive it.
            c.PostBack("admin/attchemntmanage.aspx", F(), "DeleteAll");
            Assert.Equal(0, Views.Int(site.Scalar("SELECT COUNT(*) FROM fnt_attachments WHERE aid=" + two)));
            Assert.Equal(1, Views.Int(site.Scalar("SELECT COUNT(*) FROM fnt_attachments WHERE aid=" + three)));

            // 清理未绑定到栏目的附件
            c.PostBack("admin/attchemntmanage.aspx?action=1", F(), "Button1");
            // Three survived DeleteAll, so its removal here comes only from the Button1 cleanup.
            Assert.Equal(0, Views.Int(site.Scalar("SELECT COUNT(*) FROM fnt_attachments WHERE aid=" + three)));
        }

        [Fact]
        public void UploadDialogsAndPickers()
        {
            var c = site.AdminClient();
            int sortid = Section(c);
            // The image dialog page must embed the upload URL for this type and section.
            Assert.Contains("upload.aspx?type=image&sortid=" + sortid, c.Get("admin/uploadimg.aspx?type=image&sortid=" + sortid));
            // Views.Jpeg supplies real JPEG bytes for the image upload.
            string page = c.Post("admin/upload.aspx?type=image&sortid=" + sortid, F(), "uploadfile", "a12.jpg", "image/jpeg", Views.Jpeg());
            int pic = Views.UploadedAid(page);
            string picfile = site.Scalar("SELECT filename FROM fnt_attachments WHERE aid=" + pic).ToString();
            Assert.True(File.Exists(Path.Combine(site.SitePath, "upload", picfile)));
            int doc = Views.UploadedAid(c.Post("admin/upload.aspx?type=file&sortid=" + sortid, F(), "uploadfile", "a12.txt", "text/plain", new byte[] { 65, 66 }));
            string docfile = site.Scalar("SELECT filename FROM fnt_attachments WHERE aid=" + doc).ToString();
            Assert.True(File.Exists(Path.Combine(site.SitePath, "upload", docfile)));
            // Uploading an exe as a file must fail.
            Assert.Contains("上传文件失败", c.Post("admin/upload.aspx?type=file&sortid=" + sortid, F(), "uploadfile", "a12.exe", "application/octet-stream", new byte[] { 1 }));

            string aids = pic + "," + doc;
            // Of the two ids, the image picker must show only the picture's path, not the text
            // file.
            string images = c.Get("admin/attachimggrip.aspx?aidlist=" + aids);
            Assert.Contains("/upload/" + picfile, images);
            Assert.DoesNotContain(docfile, images);
            // attachimglist must point at the picker page and pass the aid list on.
            Assert.Contains("attachimggrip.aspx?aidlist=", c.Get("admin/attachimglist.aspx?aidlist=" + aids));
            string files = c.Get("admin/attachmentgrip.aspx?aidlist=" + aids);
            Assert.Contains("a12.jpg", files);
            Assert.Contains("a12.txt", files);
            Assert.Contains("attachmentgrip.aspx?aidlist=", c.Get("admin/attachmentlist.aspx?aidlist=" + aids));

            // The thumbnail handler responds with a site-rooted path under /cache/thumbnail/.
            // TrimStart removes the leading slash because Path.Combine discards SitePath when its
            // second argument is rooted.
            string thumb = c.Get("admin/thumbnail.ashx?imgpath=upload/" + picfile);
            Assert.StartsWith("/cache/thumbnail/", thumb);
            Assert.True(File.Exists(Path.Combine(site.SitePath, thumb.TrimStart('/'))));

            // The delete handler answers with the text True and removes both the row and the file.
            Assert.Equal("True", c.Get("admin/attachmentdel.ashx?aid=" + doc));
            Assert.Equal(0, Views.Int(site.Scalar("SELECT COUNT(*) FROM fnt_attachments WHERE aid=" + doc)));
            Assert.False(File.Exists(Path.Combine(site.SitePath, "upload", docfile)));
        }

        [Fact]
        public void Editor()
        {
            var c = site.AdminClient();
            int sortid = Section(c);
            // Without an id parameter the editor page shows the message about the missing target
            // field.
            Assert.Contains("对不起，您没有给存放文本内容的ID赋值。", c.Get("admin/ewebeditor.aspx"));
            string editor = c.Get("admin/ewebeditor.aspx?id=Content&attachmentsid=attachments&sortid=" + sortid);
            // The editor must bind to the field named by id and offer image upload.
            Assert.Contains("sLinkFieldName = \"Content\"", editor);
            Assert.Contains("editorupload.aspx?type=image", editor);

            string page = c.Post("admin/editorupload.aspx?type=image&style=coolblue&language=&sortid=" + sortid, F(), "uploadfile", "a13.jpg", "image/jpeg", Views.Jpeg());
            // The editor upload response must call UploadSaved with the saved path and then
            // addUploadFile with the new aid. Group 1 is the file and group 2 is the aid.
            var m = Regex.Match(page, @"parent\.UploadSaved\('/upload/([^']+)'\).*addUploadFile\('(\d+)'\)");
            Assert.True(m.Success, page);
            Assert.True(File.Exists(Path.Combine(site.SitePath, "upload", m.Groups[1].Value)));
            // The saved path must match the filename stored for that aid.
            Assert.Equal(m.Groups[1].Value, site.Scalar("SELECT filename FROM fnt_attachments WHERE aid=" + m.Groups[2].Value));
        }

        /// <summary>上传都在某个栏目的表单里进行：没有栏目时先添加一个</summary>
        int Section(WebClientSession c)
        {
            // Like InfoTypes, this adds a section only when none exists, then returns the lowest
            // id.
            if (Views.Int(site.Scalar("SELECT COUNT(*) FROM fnt_sorts")) == 0)
            {
                PostSection(c, "0", "1", "附件栏目");
            }
            return Views.Int(site.Scalar("SELECT MIN(id) FROM fnt_sorts"));
        }
    }

    /// <summary>
    /// 测试用的页面操作
    /// </summary>
    static class Views
    {
        /// <summary>
        /// A query that returns no row gives null, and a NULL column or an aggregate over no rows
        /// gives DBNull. Both read as 0.
        /// </summary>
        public static int Int(object value)
        {
            return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
        }

        /// <summary>列表各行：(主键, 行的控件名前缀)，pattern 的第 1 组为主键，第 2 组为前缀</summary>
        public static List<KeyValuePair<string, string>> GridRows(string page, string pattern)
        {
            // Each match of the pattern becomes one pair, in page order. The pattern's first group
            // must be the key and its second the prefix.
            return Regex.Matches(page, pattern).Cast<Match>().Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value)).ToList();
        }

        /// <summary>upload.aspx 回给对话框的附件编号</summary>
        public static int UploadedAid(string page)
        {
            // The page is passed as the failure message, so a failed upload shows the response
            // body.
            var m = Regex.Match(page, @"parent\.ReturnValue\('(\d+)'");
            Assert.True(m.Success, page);
            return int.Parse(m.Groups[1].Value);
        }

        public static byte[] Jpeg()
        {
            // Draws a 16×16 bitmap filled with red and encodes it as JPEG in memory. The Graphics
            // is disposed before Save so the fill is complete when the image is encoded.
            using (var bmp = new Bitmap(16, 16))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Red);
                }
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }
    }
}
