using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Focus.DataBase;

namespace Focus.Tests.Data
{
    /// <summary>
    /// 用 006_FocusDataSqlServer/sql 下的脚本建一个新库，并按 config/base.config 的连接字符串
    /// （127.0.0.1,14330）启动 SQL Server 替身；测试结束时停止它并删除库文件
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
            dbFile = Path.Combine(Path.GetTempPath(), "datatests-" + Guid.NewGuid().ToString("N") + ".db");

            string output;
            int exitCode = Run(string.Format("\"{0}\" --db \"{1}\" --script \"{2}schema.sql\" --script \"{2}procedures.sql\" --script \"{2}seed.sql\"", dll, dbFile, sql), out output);
            if (exitCode != 0)
            {
                throw new InvalidOperationException("install failed: " + output);
            }

            // 端口取自站点设置中的连接字符串，须与之一致
            string[] source = new SqlConnectionStringBuilder(DbHelper.ConnectionString).DataSource.Split(',');
            string host = source[0].Trim();
            int port = source.Length > 1 ? int.Parse(source[1].Trim()) : 1433;
            for (int i = 0; i < 150 && CanConnect(host, port); i++)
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
                output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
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
            foreach (string file in new[] { dbFile, dbFile + "-wal", dbFile + "-shm" })
            {
                File.Delete(file);
            }
        }
    }
}
