using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Focus.DataBase;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 在空闲端口上用新的临时库启动 SQL Server 替身（stubs/SqlServer），写出指向它的 config/base.config，
    /// 再建测试用的表与存储过程；测试经 DbHelper（System.Data.SqlClient）访问，与程序相同
    /// </summary>
    public class StandInServer : IDisposable
    {
        private readonly Process server;
        private readonly string dbFile;

        public StandInServer()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs/SqlServer/SqlServerStandIn.csproj")))
                root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            string dll = Path.Combine(root, "stubs/SqlServer/bin/Release/SqlServerStandIn.dll");
            if (!File.Exists(dll))
                throw new InvalidOperationException("先构建替身：dotnet build stubs/SqlServer/SqlServerStandIn.csproj -c Release");
            dbFile = Path.Combine(Path.GetTempPath(), "standintests-" + Guid.NewGuid().ToString("N") + ".db");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --db \"{2}\"", dll, port, dbFile)) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(200); }
            }
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "base.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<BaseConfigInfo>\n  <Dbconnectstring>Data Source=127.0.0.1," + port +
                ";Initial Catalog=focus;User ID=sa;Password=focus;</Dbconnectstring>\n  <Tableprefix>fnt_</Tableprefix>\n  <Dbpath>focus</Dbpath>\n  <Webpath>/</Webpath>\n  <Founderuid>1</Founderuid>\n  <Dbtype>SqlServer</Dbtype>\n</BaseConfigInfo>\n");
            DbHelper.ExecuteNonQuery(CommandType.Text, "CREATE TABLE [t_items] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(50), [code] varchar(50), [note] ntext, [postdatetime] datetime NOT NULL DEFAULT GETDATE())");
            DbHelper.ExecuteNonQuery(CommandType.Text, @"CREATE PROCEDURE [t_getitemlist] @pagesize int, @currentpage int, @condition varchar(1000)
AS
SET NOCOUNT ON
DECLARE @sql varchar(4000)
SET @sql = 'SELECT TOP ' + CONVERT(varchar(10), @pagesize) + ' [id],[name] FROM [t_items] WHERE (' + @condition + ') AND [id] NOT IN (SELECT TOP ' + CONVERT(varchar(10), (@currentpage - 1) * @pagesize) + ' [id] FROM [t_items] WHERE (' + @condition + ') ORDER BY [id] DESC) ORDER BY [id] DESC'
EXEC(@sql)");
        }

        public void Dispose()
        {
            if (!server.HasExited) { server.Kill(); server.WaitForExit(); }
            foreach (string f in new[] { dbFile, dbFile + "-wal", dbFile + "-shm" })
                if (File.Exists(f)) File.Delete(f);
        }
    }

    /// <summary>
    /// SQL Server 替身：经 System.Data.SqlClient 的参数化插入、TOP 分页、动态 SQL 存储过程、事务、中文与长文本、错误
    /// </summary>
    public class StandInTests : IClassFixture<StandInServer>
    {
        private static int Insert(string name, string code, string note)
        {
            DbParameter[] parms = {
                DbHelper.MakeInParam("@name", (DbType)SqlDbType.NVarChar, 50, name),
                DbHelper.MakeInParam("@code", (DbType)SqlDbType.VarChar, 50, code),
                DbHelper.MakeInParam("@note", (DbType)SqlDbType.NText, 0, note)
            };
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, "INSERT INTO [t_items] ([name],[code],[note]) VALUES (@name,@code,@note);SELECT SCOPE_IDENTITY()", parms));
        }

        private static DataRow Row(int id)
        {
            return DbHelper.ExecuteDataset(CommandType.Text, "SELECT * FROM [t_items] WHERE [id]=" + id).Tables[0].Rows[0];
        }

        [Fact]
        public void ParameterisedInsertReturnsScopeIdentity()
        {
            int id = Insert("a", "b", "c");
            Assert.Equal(id + 1, Insert("a", "b", "c"));
            Assert.IsType<DateTime>(Row(id)["postdatetime"]);
            Assert.IsType<int>(Row(id)["id"]);
        }

        [Fact]
        public void ChineseTextRoundTripsInNVarCharAndVarChar()
        {
            DataRow row = Row(Insert("中文名称", "用户后台登录", "内容"));
            Assert.Equal("中文名称", row["name"]);
            Assert.Equal("用户后台登录", row["code"]);
        }

        [Fact]
        public void ValueOver4000CharactersRoundTrips()
        {
            string text = new string('长', 40000) + "end";
            Assert.Equal(text, Row(Insert("long", "x", text))["note"]);
        }

        [Fact]
        public void TopPagedSelectReturnsTheSecondPage()
        {
            int first = 0;
            for (int i = 0; i < 5; i++) first = i == 0 ? Insert("page", "p", "") : Math.Min(first, Insert("page", "p", ""));
            DataTable page = DbHelper.ExecuteDataset(CommandType.Text, "SELECT TOP 2 [id] FROM [t_items] WHERE [name]='PAGE' AND [id] < (SELECT MIN([id]) FROM (SELECT TOP 2 [id] FROM [t_items] WHERE [name]='page' ORDER BY [id] DESC) AS tblTmp) ORDER BY [id] DESC").Tables[0];
            Assert.Equal(new[] { first + 2, first + 1 }, new[] { (int)page.Rows[0][0], (int)page.Rows[1][0] });
        }

        [Fact]
        public void StoredProcedureRunsDynamicSql()
        {
            for (int i = 0; i < 3; i++) Insert("proc", "q", "");
            DataTable page = DbHelper.ExecuteDataset(CommandType.StoredProcedure, "t_getitemlist",
                DbHelper.MakeInParam("@pagesize", (DbType)SqlDbType.Int, 4, 2),
                DbHelper.MakeInParam("@currentpage", (DbType)SqlDbType.Int, 4, 2),
                DbHelper.MakeInParam("@condition", (DbType)SqlDbType.VarChar, 1000, "[t_items].[name] LIKE '%roc'")).Tables[0];
            Assert.Equal(1, page.Rows.Count);
            Assert.Equal("proc", page.Rows[0]["name"]);
        }

        [Fact]
        public void RolledBackTransactionLeavesNoRow()
        {
            using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, "INSERT INTO [t_items] ([name]) VALUES ('rolledback')");
                    trans.Rollback();
                }
            }
            Assert.Equal(0, Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM [t_items] WHERE [name]='rolledback'")));
        }

        [Fact]
        public void SqlErrorReachesCallerAsSqlException()
        {
            Assert.Throws<SqlException>(() => DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [t_missing] SET [x]=1"));
        }
    }
}
