/*
 * Contains two sets of tests. The first drives the factory classes over the SQL Server provider
 * inside the StandIn collection. The second checks the template compiler and IP lookup, which need
 * no database. The template tests write .htm files to a fresh temp folder and run
 * TemplatesCompiler.CreateTemplate. Render then compiles the generated page's server script in
 * memory as a subclass of TemplateViewBase and returns what its OnInit wrote to Response. The
 * cache tests change rows behind the factory's back, showing the cached copy stays until an
 * AdminCaches reset.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.DataBase;
using Focus.Entity;
using Focus.Factory;
using Focus.TemplateEngine;
using Microsoft.CSharp;
using Xunit;

namespace Focus.Tests.Factory
{
    /// <summary>
    /// 经真实的 SQL Server 提供程序与替身测试工厂类
    /// </summary>
    [Collection("StandIn")]
    public class DatabaseFacadeTests
    {
        /// <summary>
        /// The StandIn collection fixture is taken only so the database is prepared before these
        /// tests; it is not used further.
        /// </summary>
        public DatabaseFacadeTests(StandInDatabase fixture)
        {
        }

        [Fact]
        public void CheckPasswordAcceptsTheSeededAdminAndRefusesAWrongPassword()
        {
            int groupid;
            // The seeded admin logs in as uid 1, and groupid is set to the admin's own group,
            // which must allow admin access.
            Assert.Equal(1, Users.CheckPassword("admin", "admin888", true, out groupid));
            Assert.Equal(Users.GetUserInfo(1).Groupid, groupid);
            Assert.Equal(1, UserGroups.GetUserGroupInfo(groupid).AllowAdmin);
            // A wrong password returns -1 both when looked up by name and by uid.
            Assert.Equal(-1, Users.CheckPassword("admin", "admin889", true, out groupid));
            Assert.Equal(-1, Users.CheckPassword(1, "wrong", true));
            Assert.Equal(1, Users.CheckPassword(1, "admin888", true));
        }

        [Fact]
        public void InsertLogRecordsTheStateOfBothCallForms()
        {
            // The first call omits the state argument and the second passes 0.
            AdminVistLogs.InsertLog(1, "admin", 1, "管理员", "127.0.0.1", "日志测试一", "省略状态");
            AdminVistLogs.InsertLog(1, "admin", 1, "管理员", "127.0.0.1", "日志测试二", "字面量0", 0);
            // Newest two log rows by visitid, descending, so row 0 is the second call. It records
            // 失败 while the first records 成功, so an omitted state is logged as success and 0 as
            // failure.
            DataTable dt = DbHelper.ExecuteDataset(CommandType.Text, "SELECT TOP 2 [actions],[state] FROM [" + BaseConfigs.GetTablePrefix + "adminvisitlog] ORDER BY [visitid] DESC").Tables[0];
            Assert.Equal("日志测试二", dt.Rows[0]["actions"].ToString());
            Assert.Equal("失败", dt.Rows[0]["state"].ToString().Trim());
            Assert.Equal("成功", dt.Rows[1]["state"].ToString().Trim());
        }

        [Fact]
        public void UserGroupInfoIsReloadedAfterTheCacheIsReset()
        {
            // Renames the guest group, id 4, directly in the table so the cached copy is not
            // touched.
            string rename = "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [groupname]=@groupname WHERE [groupid]=4";
            string name = UserGroups.GetUserGroupInfo(4).Groupname;
            try
            {
                DbHelper.ExecuteNonQuery(CommandType.Text, rename, DbHelper.MakeInParam("@groupname", (DbType)SqlDbType.NVarChar, 50, "改名的游客组"));
                // Still the old name: UserGroups serves its cached list until that list is reset.
                Assert.Equal(name, UserGroups.GetUserGroupInfo(4).Groupname);

                AdminCaches.ReSetUserGroupList();
                Assert.Equal("改名的游客组", UserGroups.GetUserGroupInfo(4).Groupname);
            }
            finally
            {
                // Restores the name and resets the cache again, so later tests see the original
                // group.
                DbHelper.ExecuteNonQuery(CommandType.Text, rename, DbHelper.MakeInParam("@groupname", (DbType)SqlDbType.NVarChar, 50, name));
                AdminCaches.ReSetUserGroupList();
            }
        }

        [Fact]
        public void CachedSortListIsRefreshedAfterReSetSortList()
        {
            int before = Sorts.GetSortTable().Rows.Count;
            // 直接经提供程序添加，绕过会清缓存的 Sorts.AddSort
            DatabaseProvider.GetInstance().AddSort(NewSort("缓存测试"));
            // The row count is unchanged because the cached sort table is still served.
            Assert.Equal(before, Sorts.GetSortTable().Rows.Count);

            AdminCaches.ReSetSortList();
            // After the reset the new sort appears as one more row.
            Assert.Equal(before + 1, Sorts.GetSortTable().Rows.Count);
        }

        /// <summary>
        /// Fills the string fields with empty text rather than null, sets a page size of 20 and
        /// uses the current time for both dates.
        /// </summary>
        private static SortInfo NewSort(string name)
        {
            SortInfo info = new SortInfo();
            info.Typeid = 1;
            info.Parentid = 0;
            info.Parentidlist = "0";
            info.Pathlist = "";
            info.Sortname = name;
            info.Groupflag = "";
            info.Otherurl = "";
            info.Navurl = "";
            info.Img = "";
            info.Attachments = "";
            info.Pagesize = 20;
            info.Postdatetime = Utils.GetDateTime();
            info.Updatetime = Utils.GetDateTime();
            return info;
        }
    }

    /// <summary>
    /// 模板编译与 IP 查询（不用数据库）
    /// </summary>
    public class TemplateAndIpTests
    {
        [Fact]
        public void CompiledTemplateRendersTheCodeBehindFields()
        {
            // A GUID-named temp folder keeps each run's template files apart from any other run.
            string dir = Path.Combine(Path.GetTempPath(), "factorytests-tpl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The compiled page is written into the web path under the template's file name; it is
            // deleted in finally.
            string aspx = Utils.GetMapPath(BaseConfigs.GetWebpath + "factorytestview.aspx");
            try
            {
                // _head.htm is only included by the other template, and the test checks it
                // produces no _head.aspx of its own.
                File.WriteAllText(Path.Combine(dir, "_head.htm"), "<title>{pagetitle}</title>\n", Encoding.UTF8);
                // The body combines an include, a CSS brace inside an attribute that must stay
                // literal, a loop over names and an if/else. For names a,b it renders <li>a</li>
                // and then <li>[B]</li>.
                File.WriteAllText(Path.Combine(dir, "factorytestview.htm"),
                    "<!--{include _head.htm}-->\n" +
                    "<h1 style=\"a{color:red}\">{pagetitle}</h1>\n" +
                    "<ul>\n" +
                    "<!--{loop string name names}-->\n" +
                    "  <!--{if name != \"b\"}-->\n" +
                    "<li>{name}</li>\n" +
                    "  <!--{else}-->\n" +
                    "<li>[{name.ToUpper()}]</li>\n" +
                    "  <!--{/if}-->\n" +
                    "<!--{/loop}-->\n" +
                    "</ul>\n", Encoding.UTF8);

                string msg;
                // On failure msg carries the compiler's reason, which the assertion then shows.
                Assert.True(TemplatesCompiler.CreateTemplate(dir, out msg), msg);
                string page = File.ReadAllText(aspx, Encoding.UTF8);
                // The generated page inherits Focus.Web. followed by the template's file name.
                Assert.Contains("Inherits=\"Focus.Web.factorytestview\"", page);
                Assert.False(File.Exists(Utils.GetMapPath(BaseConfigs.GetWebpath + "_head.aspx")));

                // The include expands, {pagetitle} becomes 标题 from TemplateViewBase, the directive
                // lines leave no output, and every line ends in \r\n.
                Assert.Equal("<title>标题</title>\r\n<h1 style=\"a{color:red}\">标题</h1>\r\n<ul>\r\n<li>a</li>\r\n<li>[B]</li>\r\n</ul>\r\n", Render(page));
            }
            finally
            {
                Directory.Delete(dir, true);
                File.Delete(aspx);
            }
        }

        [Fact]
        public void UnbalancedTemplateIsRefused()
        {
            string dir = Path.Combine(Path.GetTempPath(), "factorytests-tpl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // An if without a closing /if: compilation is refused, the message names /if, and
                // no page is written.
                File.WriteAllText(Path.Combine(dir, "factorytestbad.htm"), "<!--{if true}-->\nx\n", Encoding.UTF8);
                string msg;
                Assert.False(TemplatesCompiler.CreateTemplate(dir, out msg));
                Assert.Contains("/if", msg);
                Assert.False(File.Exists(Utils.GetMapPath(BaseConfigs.GetWebpath + "factorytestbad.aspx")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void IpSearchAnswersFromTheDataFile()
        {
            // Answers come as two parts joined by |. An unknown address and a malformed one both
            // give 未知|未知.
            Assert.Equal("本机地址|本机", IpSearch.GetAddressWithIP("127.0.0.1"));
            Assert.Equal("局域网|C类私有地址", IpSearch.GetAddressWithIP("192.168.1.20"));
            Assert.Equal("未知|未知", IpSearch.GetAddressWithIP("8.8.8.8"));
            Assert.Equal("未知|未知", IpSearch.GetAddressWithIP("not-an-ip"));
        }

        /// <summary>
        /// 把生成页面中的 &lt;script runat="server"&gt; 编译为 TemplateViewBase 的子类并运行它的 OnInit
        /// </summary>
        private static string Render(string page)
        {
            StringBuilder source = new StringBuilder("using System;\r\n");
            // Each <%@ Import namespace %> directive of the page becomes a using line ahead of the
            // class.
            foreach (Match m in Regex.Matches(page, "<%@ Import namespace=\"([^\"]+)\" %>"))
            {
                source.Append("using " + m.Groups[1].Value + ";\r\n");
            }
            // Singleline lets . cross line breaks, and the greedy .* runs on to the last </script>
            // in the page.
            Match script = Regex.Match(page, "<script runat=\"server\">(.*)</script>", RegexOptions.Singleline);
            Assert.True(script.Success);
            source.Append("public class GeneratedView : Focus.Tests.Factory.TemplateViewBase {\r\n" + script.Groups[1].Value + "\r\n}\r\n");

            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateInMemory = true;
            // References the framework assemblies plus the assemblies that hold the types the
            // generated code may use, located through typeof.
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add("System.Data.dll");
            foreach (Type t in new Type[] { typeof(TemplateViewBase), typeof(Utils), typeof(BaseConfigs), typeof(UserInfo), typeof(Users) })
            {
                parameters.ReferencedAssemblies.Add(t.Assembly.Location);
            }
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source.ToString());
            StringBuilder errors = new StringBuilder();
            foreach (CompilerError error in results.Errors)
            {
                // Only errors fail the render; warnings are skipped. The failure message carries
                // the generated source for diagnosis.
                if (!error.IsWarning)
                {
                    errors.AppendLine(error.ToString());
                }
            }
            Assert.True(errors.Length == 0, errors.ToString() + source);

            // Creates the class by the fixed name GeneratedView, the name written into the source
            // above.
            TemplateViewBase view = (TemplateViewBase)results.CompiledAssembly.CreateInstance("GeneratedView");
            return view.Render();
        }
    }

    /// <summary>
    /// 代替页面代码隐藏类：生成的 OnInit 向 templateBuilder 写入后由 Response 输出
    /// </summary>
    public class TemplateViewBase
    {
        /// <summary>
        /// templateBuilder is the buffer the generated OnInit writes into, and Response is what
        /// Render returns.
        /// </summary>
        protected StringBuilder templateBuilder = new StringBuilder();
        protected StringWriter Response = new StringWriter();
        /// <summary>
        /// pagetitle and names are the fields the test template reads, so the expected output
        /// depends on 标题 and on a, b.
        /// </summary>
        public string pagetitle = "标题";
        public string[] names = { "a", "b" };

        protected virtual void OnInit(EventArgs e)
        {
        }

        public string Render()
        {
            // Runs the generated OnInit with empty event arguments and returns whatever it wrote
            // to Response.
            OnInit(EventArgs.Empty);
            return Response.ToString();
        }
    }
}
