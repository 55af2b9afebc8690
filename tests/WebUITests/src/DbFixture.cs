using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 用 SQL Server 替身在 127.0.0.1:14330 提供一个新建的数据库(schema、procedures、seed)
    /// </summary>
    public class DbFixture : IDisposable
    {
        private readonly Process server;
        private readonly string dbfile;

        public DbFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Directory.Build.props")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string dll = Path.Combine(root, "stubs", "SqlServer", "bin", "Release", "SqlServerStandIn.dll");
            string sql = Path.Combine(root, "006_FocusDataSqlServer", "sql");
            dbfile = Path.Combine(Path.GetTempPath(), "webuitests-" + Guid.NewGuid().ToString("N") + ".db");

            Run("\"" + dll + "\" --db \"" + dbfile + "\" --script \"" + Path.Combine(sql, "schema.sql") + "\" --script \"" + Path.Combine(sql, "procedures.sql") + "\" --script \"" + Path.Combine(sql, "seed.sql") + "\"", true);
            server = Run("\"" + dll + "\" --port 14330 --db \"" + dbfile + "\"", false);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient c = new TcpClient("127.0.0.1", 14330)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new InvalidOperationException("SQL Server stand-in did not start");
        }

        private static Process Run(string args, bool wait)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", args) { UseShellExecute = false, RedirectStandardOutput = wait, RedirectStandardError = wait };
            Process p = Process.Start(psi);
            if (wait)
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                if (!p.WaitForExit(120000) || p.ExitCode != 0)
                    throw new InvalidOperationException("schema scripts failed: " + output);
            }
            return p;
        }

        public void Dispose()
        {
            try { server.Kill(); server.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { File.Delete(dbfile); } catch (IOException) { }
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DbFixture>
    {
    }
}
