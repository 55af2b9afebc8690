using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Focus.DataBase;
using Xunit;

namespace Focus.Tests.Factory
{
    /// <summary>
    /// 用 006_FocusDataSqlServer/sql 下的脚本（schema、procedures、seed）经替身的脚本模式建一个新库，
    /// 再按 config/base.config 的连接字符串（127.0.0.1,14330）启动 SQL Server 替身；结束时停止它并删除库文件
    /// </summary>
    public class StandInFixture : IDisposable
    {
        private readonly Process server;
        private readonly string dbFile;

        public StandInFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "006_FocusDataSqlServer/sql/schema.sql")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            }
            string dll = Path.Combine(root, "stubs/SqlServer/bin/Release/SqlServerStandIn.dll");
            string sql = Path.Combine(root, "006_FocusDataSqlServer/sql/");
            dbFile = Path.Combine(Path.GetTempPath(), "factorytests-" + Guid.NewGuid().ToString("N") + ".db");

            string output;
            int exitCode = Run(string.Format("\"{0}\" --db \"{1}\" --script \"{2}schema.sql\" --script \"{2}procedures.sql\" --script \"{2}seed.sql\"", dll, dbFile, sql), out output);
            if (exitCode != 0)
            {
                throw new InvalidOperationException("install failed: " + output);
            }

            string[] source = new SqlConnectionStringBuilder(DbHelper.ConnectionString).DataSource.Split(',');
            string host = source[0].Trim();
            int port = source.Length > 1 ? int.Parse(source[1].Trim()) : 1433;
            // 其他测试可能正占用同一端口，等它结束
            for (int i = 0; i < 600 && CanConnect(host, port); i++)
            {
                Thread.Sleep(200);
            }
            if (CanConnect(host, port))
            {
                throw new InvalidOperationException("port " + port + " is already in use");
            }
            server = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --db \"{2}\"", dll, port, dbFile)) { UseShellExecute = false });
            for (int i = 0; i < 150 && !CanConnect(host, port); i++)
            {
                Thread.Sleep(200);
            }
        }

        private static int Run(string arguments, out string output)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(info))
            {
                string stderr = null;
                Thread reader = new Thread(() => stderr = p.StandardError.ReadToEnd());
                reader.Start();
                output = p.StandardOutput.ReadToEnd();
                reader.Join();
                p.WaitForExit();
                output += stderr;
                return p.ExitCode;
            }
        }

        private static bool CanConnect(string host, int port)
        {
            try
            {
                using (new TcpClient(host, port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            if (server != null && !server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
            File.Delete(dbFile);
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}
