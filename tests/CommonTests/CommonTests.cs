using System;
using System.IO;
using System.Web;
using Focus.Common;
using Focus.Config;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 用到 HttpContext.Current 的测试放在同一个集合中，依次运行。
    /// </summary>
    [CollectionDefinition("HttpContext", DisableParallelization = true)]
    public class HttpContextCollection
    {
    }

    [Collection("HttpContext")]
    public class RequestTests : IDisposable
    {
        public RequestTests()
        {
            HttpContext.Current = new HttpContext(
                new HttpRequest("", "http://127.0.0.1/a.aspx", "id=abc&n=5&f=2.5"),
                new HttpResponse(new StringWriter()));
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }

        [Fact]
        public void ReadsQueryValuesWithDefaultsForMissingAndBadInput()
        {
            Assert.Equal("abc", FNTRequest.GetString("id"));
            Assert.Equal("", FNTRequest.GetString("missing"));
            Assert.Equal(5, FNTRequest.GetInt("n", 0));
            Assert.Equal(-1, FNTRequest.GetInt("id", -1));
            Assert.Equal(7, FNTRequest.GetInt("missing", 7));
            Assert.Equal(2.5f, FNTRequest.GetFloat("f", 0));
            Assert.Equal(0f, FNTRequest.GetFloat("id", 0));
            Assert.Equal("a.aspx", FNTRequest.GetPageName());
            Assert.Equal("127.0.0.1", FNTRequest.GetCurrentFullHost());
            Assert.False(FNTRequest.IsPost());
        }

        [Fact]
        public void WithoutContextEverythingIsEmpty()
        {
            HttpContext.Current = null;
            Assert.Equal("", FNTRequest.GetString("id"));
            Assert.Equal(3, FNTRequest.GetInt("n", 3));
            Assert.Equal("", FNTRequest.GetCurrentFullHost());
        }
    }

    public class UtilsTests
    {
        [Fact]
        public void InIPArrayMatchesExactAndWildcardEntries()
        {
            string[] list = Utils.SplitString("10.0.0.1\r\n192.168.*.*\n\n172.16.*", "\n");
            Assert.True(Utils.InIPArray("10.0.0.1", list));
            Assert.True(Utils.InIPArray("192.168.5.20", list));
            Assert.True(Utils.InIPArray("172.16.3.4", list));
            Assert.False(Utils.InIPArray("10.0.0.2", list));
            Assert.False(Utils.InIPArray("192.169.5.20", list));
            Assert.False(Utils.InIPArray("127.0.0.1", new[] { "", " " }));
        }

        [Fact]
        public void StrToIntAndDateHelpersFallBackOnBadInput()
        {
            Assert.Equal(12, Utils.StrToInt(" 12 ", 0));
            Assert.Equal(9, Utils.StrToInt("12abc", 9));
            Assert.Equal(9, Utils.StrToInt("99999999999", 9));
            Assert.Equal(9, Utils.StrToInt(null, 9));
            Assert.Equal(9, Utils.StrToInt(DBNull.Value, 9));
            Assert.Equal(42, Utils.StrToInt(42L, 0));
            Assert.Equal(0f, Utils.StrToFloat("preprice.Text", 0));

            Assert.Equal("2008-03-05", Utils.GetDate("2008-3-5 10:20:30", "x"));
            Assert.Equal("x", Utils.GetDate("not a date", "x"));
            Assert.Equal("2008-03-05 10:20:30", Utils.GetStandardDateTime("2008-3-5 10:20:30"));
            DateTime fallback = DateTime.Parse(Utils.GetStandardDateTime("bad"));
            Assert.True(Math.Abs((DateTime.Now - fallback).TotalMinutes) < 1);
            Assert.False(Utils.IsDateString("2008-13-45"));

            int pagecount;
            Assert.Equal(3, Utils.CalculateCurrentPage(45, 20, 9, out pagecount));
            Assert.Equal(3, pagecount);
            Assert.Equal(1, Utils.CalculateCurrentPage(0, 20, -2, out pagecount));
            Assert.Equal(1, pagecount);
        }

        [Fact]
        public void StripsAndCutsHtmlAndStrings()
        {
            Assert.Equal("标题 bold", Utils.RemoveHtml("<p>标题 <b>bold</b></p><script>alert(1)</script>"));
            Assert.Equal("abc", Utils.CutString("abcdef", 0, 3));
            Assert.Equal("", Utils.CutString("jpg", 0, "jpg".LastIndexOf(",")));
            Assert.Equal("def", Utils.CutString("abcdef", 3));
            Assert.Equal("ef", Utils.CutString("abcdef", 4, 10));
            Assert.Equal("视点网...", Utils.GetSubString("视点网站管理", 6, "..."));
            Assert.Equal("short", Utils.GetSubString("short", 6, "..."));
            Assert.Equal("window.location.href='a.aspx?x=\\'1';", Utils.Location("a.aspx?x='1"));
            Assert.Equal("[%]5[_]", Utils.RegEsc("%5_"));
            Assert.Equal("21232f297a57a5a743894a0e4a801fc3", Utils.MD5("admin"));
        }
    }

    public class ConfigTests
    {
        [Fact]
        public void GeneralConfigSaveIsSeenByNextGetConfig()
        {
            string path = Utils.GetMapPath(BaseConfigs.GetWebpath + "config/general.config");
            Assert.StartsWith(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'), path);
            Assert.Equal("fnt_", BaseConfigs.GetTablePrefix);
            Assert.Equal("focus", BaseConfigs.GetDbPath);

            string original = File.ReadAllText(path);
            try
            {
                Assert.Equal("aspx", GeneralConfigs.GetConfig().Extname);
                GeneralConfigInfo info = GeneralConfigs.Deserialize(path);
                info.Webtitle = "新标题";
                info.Pageview = 12.5f;
                info.Adminipaccess = "127.0.0.1\r\n10.*";
                GeneralConfigs.Serialiaze(info, path);

                GeneralConfigInfo reloaded = GeneralConfigs.GetConfig();
                Assert.Equal("新标题", reloaded.Webtitle);
                Assert.Equal(12.5f, reloaded.Pageview);
                Assert.Equal("aspx", reloaded.Extname);
                Assert.True(Utils.InIPArray("10.1.2.3", Utils.SplitString(reloaded.Adminipaccess, "\n")));

                // 不经过 Serialiaze 直接改文件（如管理员手工编辑）也能被发现
                File.WriteAllText(path, original.Replace("<Pagesize>20</Pagesize>", "<Pagesize>35</Pagesize>"));
                Assert.Equal(35, GeneralConfigs.GetConfig().Pagesize);
            }
            finally
            {
                File.WriteAllText(path, original);
            }
        }

        [Fact]
        public void ShippedLicenseConfigGivesEmptySerialArray()
        {
            Assert.Empty(LicenseConfigs.GetConfig().Serials);
        }
    }
}
