// SQL Server 替身（SqlServerStandIn）
// 替代的是：Focus BMS 的 SQL Server 数据库服务器。这里跑不了 SQL Server，而 SQL Server 数据提供程序
// （006_FocusDataSqlServer，经 DbHelper 与自开的 SqlConnection）用 System.Data.SqlClient 说 TDS 协议。
// 本程序在 127.0.0.1 上讲 TDS（按 Mono 6.8 的 CoreFX SqlClient 所发：PRELOGIN 不加密、LOGIN7、SQL 批、RPC
// ——sp_executesql 与存储过程——、事务管理请求、ATTENTION），把 T-SQL 改写后交给 SQLite 文件执行，
// 结果按 SQL Server 的类型（按列声明类型）回给客户端；存储过程文本存在库内 __procs 表中并由本程序解释执行；
// BACKUP/RESTORE DATABASE … DISK、DBCC SHRINKDATABASE、sp_helpdb、sp_who、KILL 作用于该 SQLite 文件与现有连接。
// 用法：
//   服务：  dotnet SqlServerStandIn.dll --port 14330 --db focus.db
//   脚本：  dotnet SqlServerStandIn.dll --db focus.db --script a.sql [--script b.sql …]   （同 sqlcmd -i：按单独一行的 GO 分批，出错时退出码 1）
//   出错信息（连同改写后的 SQLite 语句）写到标准错误；环境变量 SQLSTANDIN_TRACE=1 时打印每条 SQLite 语句。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            int port = 0; string db = null; var scripts = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--db": db = args[i + 1]; break;
                    case "--script": scripts.Add(args[i + 1]); break;
                    default: return Usage();
                }
            }
            if (db == null || (port == 0 && scripts.Count == 0)) return Usage();
            Db.File = Path.GetFullPath(db);
            return scripts.Count > 0 ? Script(scripts) : Serve(port);
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: SqlServerStandIn --port N --db file.db | --db file.db --script a.sql [--script b.sql ...]");
            return 2;
        }

        static int Serve(int port)
        {
            using (new Session(new ConsoleSink())) { } // 建库、建 __procs、设 WAL
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Start(100);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", database " + Db.File);
            while (true)
            {
                var sock = l.AcceptSocket();
                sock.NoDelay = true;
                var c = new TdsConn(sock);
                new Thread(c.Serve) { IsBackground = true }.Start();
            }
        }

        /// <summary>脚本模式：像 sqlcmd -i 一样按 GO 分批执行</summary>
        static int Script(List<string> files)
        {
            int errors = 0;
            var sink = new ConsoleSink();
            using (var s = new Session(sink))
            {
                s.Trace = Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") == "1";
                s.Database = s.LoginDb = "focus";
                foreach (var file in files)
                {
                    string text = File.ReadAllText(file);
                    // Only a line holding GO by itself, optionally followed by a -- comment, ends
                    // a batch; a repeat count such as "GO 2", which sqlcmd accepts, does not match
                    // and stays in the batch text.
                    var batches = Regex.Split(text, @"^[ \t]*GO[ \t]*(?:--[^\n]*)?\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    int line = 1;
                    foreach (var b in batches)
                    {
                        try { if (b.Trim() != "") s.Batch(b); }
                        catch (Exception e)
                        {
                            errors++;
                            int num = e is TsqlError te ? te.Number : 50000;
                            Console.Error.WriteLine("Msg " + num + ", Level 16, State 1, " + Path.GetFileName(file) + " batch at line " + line + "\n" + e.Message + (e is TsqlError se && se.Sql != null ? "\n    SQL: " + se.Sql : ""));
                        }
                        line += b.Count(ch => ch == '\n') + 1;
                    }
                }
                if (s.TranCount > 0) { Console.Error.WriteLine("Open transaction at end of script rolled back."); s.Reset(false); errors++; }
            }
            return errors > 0 ? 1 : 0;
        }
    }

    /// <summary>脚本模式的输出：结果集按制表符分隔打印</summary>
    sealed class ConsoleSink : ISink
    {
        public void Rows(ResultSet rs, bool inProc)
        {
            // Prints a tab-separated header and rows with no dashed underline, unlike sqlcmd,
            // which pads columns with spaces.
            Console.WriteLine(string.Join("\t", rs.Cols.Select(c => c.Name)));
            foreach (var r in rs.Rows)
                Console.WriteLine(string.Join("\t", r.Select(v => v == null ? "NULL" : v is DateTime d ? d.ToString(Db.DateFmt) : Convert.ToString(v, CultureInfo.InvariantCulture))));
            Console.WriteLine("(" + rs.Rows.Count + " rows affected)");
        }
        public void Done(long? count, ushort cmd, bool inProc) { }
        public void Tran(int kind) { }
        public void Database(string newDb, string oldDb) { }
    }
}
