/*
 * Provides a database server process for the tests that share it. It finds the repository root,
 * picks a free loopback port and points the output directory's config/base.config at that port. It
 * then runs SqlServerStandIn.dll in script mode to load schema, procedures and seed into a new
 * temporary file, starts the server on that file, and waits until the port accepts connections.
 * Dispose stops the server and deletes the database file and its -wal and -shm files.
 * StandInCollection lets every class marked [Collection("StandIn")] share one instance.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 测试用数据库：在空闲端口上用新的临时库启动 SQL Server 替身（stubs/SqlServer），
    /// 库先经替身的脚本模式装入 006_FocusDataSqlServer/sql 的 schema、procedures、seed；
    /// 测试输出目录下的 config/base.config 改为指向该端口。结束时停止替身并删除库文件
    /// </summary>
    public class StandInDatabase : IDisposable
    {
        /// <summary>指向替身的连接字符串</summary>
        public readonly string ConnectionString;
        private readonly Process server;
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".db");

        public StandInDatabase()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output folder one parent at a time until the schema script is
            // found. That directory is then used as the root for every other path.
            while (!File.Exists(Path.Combine(root, "006_FocusDataSqlServer/sql/schema.sql")))
                root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            string dll = Path.Combine(root, "stubs/SqlServer/bin/Release/SqlServerStandIn.dll");

            // Port 0 makes the OS pick a free port. The port is read back and the listener is
            // stopped so the server can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ConnectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=focus;User ID=sa;Password=focus;";
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            Directory.CreateDirectory(config);
            // Replaces the whole Dbconnectstring element in a copy of the site's config, so code
            // that reads config/base.config reaches the new port.
            File.WriteAllText(Path.Combine(config, "base.config"), Regex.Replace(File.ReadAllText(Path.Combine(root, "site/config/base.config")),
                "<Dbconnectstring>.*</Dbconnectstring>", "<Dbconnectstring>" + ConnectionString + "</Dbconnectstring>"));

            string sql = Path.Combine(root, "006_FocusDataSqlServer/sql/");
            // Runs the install with redirected output. stderr is read asynchronously while stdout
            // is read to the end, so a full pipe cannot block the process. A nonzero exit code
            // aborts with both outputs attached.
            using (Process p = Start(string.Format("--db \"{0}\" --script \"{1}schema.sql\" --script \"{1}procedures.sql\" --script \"{1}seed.sql\"", dbFile, sql), dll, true))
            {
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd() + error.Result;
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("install failed: " + output);
            }
            server = Start(string.Format("--port {0} --db \"{1}\"", port, dbFile), dll, false);
            // Polls every 200 ms. It keeps retrying only while i < 150 and the server is still
            // running. Any other failure disposes the server and rethrows.
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) when (i < 150 && !server.HasExited) { Thread.Sleep(200); }
                catch { Dispose(); throw; }
            }
        }

        private static Process Start(string arguments, string dll, bool redirect)
        {
            return Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = redirect, RedirectStandardError = redirect });
        }

        public void Dispose()
        {
            // Pooled connections are cleared first, so none stay attached to the server that is
            // about to be stopped.
            SqlConnection.ClearAllPools();
            if (!server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
            // File.Delete does not throw for a missing file, so absent -wal or -shm files are
            // fine.
            foreach (string file in new[] { dbFile, dbFile + "-wal", dbFile + "-shm" })
                File.Delete(file);
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandInDatabase>
    {
    }
}
