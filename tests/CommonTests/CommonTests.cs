/*
 * Unit tests that run in-process, with no web server: one checks IP list matching in Utils, the
 * other checks that general.config changes round-trip through GeneralConfigs. The config test
 * edits the real general.config under the application base directory and writes the original text
 * back in finally, so later tests see the file unchanged.
 */
using System;
using System.IO;
using Focus.Common;
using Focus.Config;
using Xunit;

namespace Focus.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void InIPArrayMatchesExactAndWildcardEntries()
        {
            // The list mixes \r\n and \n separators and contains an empty line. The matches below
            // show that neither breaks exact or wildcard entries.
            string[] list = Utils.SplitString("10.0.0.1\r\n192.168.*.*\n\n172.16.*", "\n");
            Assert.True(Utils.InIPArray("10.0.0.1", list));
            Assert.True(Utils.InIPArray("192.168.5.20", list));
            // 172.16.* has only three parts, yet it matches a four-part address.
            Assert.True(Utils.InIPArray("172.16.3.4", list));
            Assert.False(Utils.InIPArray("10.0.0.2", list));
            // A different fixed part rejects the address even though the wildcard parts would
            // match.
            Assert.False(Utils.InIPArray("192.169.5.20", list));
            // Entries that are empty or only a space match nothing.
            Assert.False(Utils.InIPArray("127.0.0.1", new[] { "", " " }));
        }
    }

    public class ConfigTests
    {
        [Fact]
        public void GeneralConfigSaveIsSeenByNextGetConfig()
        {
            string path = Utils.GetMapPath(BaseConfigs.GetWebpath + "config/general.config");
            // Outside a web host, GetMapPath resolves to a path under the application base
            // directory.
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
                // The replacement only takes effect if the original file holds
                // <Pagesize>20</Pagesize>.
                Assert.Equal(35, GeneralConfigs.GetConfig().Pagesize);
            }
            finally
            {
                File.WriteAllText(path, original);
            }
        }
    }
}
