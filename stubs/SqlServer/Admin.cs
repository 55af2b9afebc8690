// SQL Server 替身：DDL、sysindexes、系统过程 sp_helpdb/sp_who，以及 BACKUP/RESTORE DATABASE、DBCC SHRINKDATABASE、KILL
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn
{
    /// <summary>DDL、系统过程与管理语句（备份、还原、收缩、进程）</summary>
    sealed partial class Session
    {
        static string Q(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";

        bool Exists(string type, string name)
        {
            bool r = false;
            Db.Each(Conn.Handle, "SELECT 1 FROM sqlite_master WHERE type=?1 AND lower(name)=lower(?2)", x => r = true, type, name);
            return r;
        }

        #region DDL

        void Ddl(List<Tok> src, Frame f)
        {
            var tr = new Translator(this, f);
            tr.Load(src);
            var x = tr.Tokens;
            string k = x[0].Up, what = x.Count > 1 ? x[1].Up : "";
            if (k == "CREATE" && what == "TABLE")
            {
                Db.Run(this, tr.CreateTable(src), out _, false);
                return;
            }
            if (k == "CREATE" && what == "INDEX")
            {
                string name = x[2].T, table = x[4].T;
                int o = 5, c = Lexer.Close(x, o);
                // SQLite keeps all index names in one namespace, unlike SQL Server, where index
                // names are per table, so the index is stored as table_name.
                Db.Run(this, "CREATE INDEX " + Q(table + "_" + name) + " ON " + Q(table) + " (" + Lexer.Emit(x, o + 1, c) + ")", out _, false);
                return;
            }
            if (k == "ALTER" && what == "TABLE") { AlterTable(tr, x); return; }
            if (k == "DROP" && what == "TABLE")
            {
                string name = x[2].T;
                if (!Exists("table", name)) throw new TsqlError(3701, "Cannot drop the table '" + name + "', because it does not exist or you do not have permission.");
                Db.Run(this, "DROP TABLE " + Q(name), out _, false);
                return;
            }
            // Other DDL forms fail here with error 50000, where SQL Server would run them.
            throw new TsqlError(50000, k + " " + what + " is not supported by the stand-in.");
        }

        void AlterTable(Translator tr, List<Tok> x)
        {
            string table = x[2].T;
            int i = 3;
            if (x[i].Is("WITH")) i += 2;
            if (x[i].Is("ADD"))
            {
                var defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var (a0, b) in Lexer.SplitCommas(x, i + 1, x.Count))
                {
                    int a = a0;
                    string cname = null;
                    if (x[a].Is("CONSTRAINT")) { cname = x[a + 1].T; a += 2; }
                    if (x[a].Is("PRIMARY"))
                    {
                        int o = a; while (!x[o].IsOp("(")) o++;
                        int c = Lexer.Close(x, o);
                        var cols = Lexer.SplitCommas(x, o + 1, c).Select(r => x[r.Item1].T).ToList();
                        if (cols.Count == 1 && IsRowid(table, cols[0])) continue;
                        // The key is added as a unique index rather than a constraint, so unlike
                        // SQL Server the columns need not be NOT NULL and a repeated constraint
                        // name is accepted.
                        Db.Run(this, "CREATE UNIQUE INDEX IF NOT EXISTS " + Q(table + "_" + (cname ?? string.Join("_", cols))) + " ON " + Q(table) + " (" + string.Join(", ", cols.Select(Q)) + ")", out _, false);
                    }
                    else if (x[a].Is("DEFAULT"))
                    {
                        int fr = a + 1, d = 0;
                        for (; fr < b; fr++) { if (x[fr].IsOp("(")) d++; else if (x[fr].IsOp(")")) d--; else if (d == 0 && x[fr].Is("FOR")) break; }
                        defaults[x[fr + 1].T] = tr.DefaultExpr(a + 1, fr);
                    }
                    else throw new TsqlError(50000, "This ALTER TABLE form is not supported by the stand-in.");
                }
                if (defaults.Count > 0)
                    Rebuild(table, (col, item) =>
                    {
                        if (!defaults.TryGetValue(col, out var dv)) return null;
                        int d = item.FindIndex(y => y.Is("DEFAULT"));
                        if (d >= 0) item.RemoveRange(d, item[d + 1].IsOp("(") ? Lexer.Close(item, d + 1) - d + 1 : 2);
                        return Lexer.Emit(item) + " DEFAULT (" + dv + ")";
                    });
                return;
            }
            throw new TsqlError(50000, "This ALTER TABLE form is not supported by the stand-in.");
        }

        bool IsRowid(string table, string col)
        {
            bool r = false;
            Db.Each(Conn.Handle, "SELECT 1 FROM pragma_table_info(?1) WHERE lower(name)=lower(?2) AND pk=1 AND upper(type)='INTEGER'", y => r = true, table, col);
            return r;
        }

        /// <summary>按修改后的列定义重建表（SQLite 不能 ADD CONSTRAINT / ALTER COLUMN）</summary>
        void Rebuild(string table, Func<string, List<Tok>, string> change)
        {
            string sql = null, name = table;
            Db.Each(Conn.Handle, "SELECT sql, name FROM sqlite_master WHERE type='table' AND lower(name)=lower(?1)", r => { sql = r[0]; name = r[1]; }, table);
            if (sql == null) throw new TsqlError(4902, "Cannot find the object \"" + table + "\" because it does not exist or you do not have permissions.");
            var tk = Lexer.Lex(sql);
            int o = tk.FindIndex(y => y.IsOp("(")), c = Lexer.Close(tk, o);
            var items = new List<string>();
            foreach (var (a, b) in Lexer.SplitCommas(tk, o + 1, c))
            {
                var item = tk.GetRange(a, b - a);
                string nd = item[0].K == TK.QIdent || (item[0].K == TK.Word && !item[0].Is("PRIMARY") && !item[0].Is("UNIQUE") && !item[0].Is("CONSTRAINT") && !item[0].Is("FOREIGN") && !item[0].Is("CHECK"))
                    ? change(item[0].T, item) : null;
                items.Add(nd ?? Lexer.Emit(tk, a, b));
            }
            var idx = new List<string>();
            Db.Each(Conn.Handle, "SELECT sql FROM sqlite_master WHERE type='index' AND tbl_name=?1 AND sql IS NOT NULL", r => idx.Add(r[0]), name);
            long seq = -1;
            if (Exists("table", "sqlite_sequence")) Db.Each(Conn.Handle, "SELECT seq FROM sqlite_sequence WHERE name=?1", r => seq = long.Parse(r[0]), name);
            Db.Exec(Conn.Handle, "SAVEPOINT rebuild");
            try
            {
                Db.Exec(Conn.Handle, "CREATE TABLE \"__rebuild\" (" + string.Join(", ", items) + ")");
                Db.Exec(Conn.Handle, "INSERT INTO \"__rebuild\" SELECT * FROM " + Q(name));
                Db.Exec(Conn.Handle, "DROP TABLE " + Q(name));
                Db.Exec(Conn.Handle, "ALTER TABLE \"__rebuild\" RENAME TO " + Q(name));
                foreach (var s in idx) Db.Exec(Conn.Handle, s);
                if (seq >= 0) Db.Exec(Conn.Handle, "UPDATE sqlite_sequence SET seq=max(seq," + seq + ") WHERE name='" + name.Replace("'", "''") + "'");
                Db.Exec(Conn.Handle, "RELEASE rebuild");
            }
            catch { Db.Exec(Conn.Handle, "ROLLBACK TO rebuild"); Db.Exec(Conn.Handle, "RELEASE rebuild"); throw; }
        }

        #endregion

        #region 系统视图

        public void RefreshSysindexes()
        {
            var db = Conn.Handle;
            Db.Exec(db, "CREATE TEMP TABLE IF NOT EXISTS sysindexes(id TEXT, indid INTEGER, name TEXT, reserved INTEGER, used INTEGER, dpages INTEGER, rowcnt INTEGER, rows INTEGER)");
            Db.Exec(db, "DELETE FROM temp.sysindexes");
            long page = Db.ScalarLong(db, "PRAGMA page_size");
            var tables = new List<string>();
            Db.Each(db, "SELECT name FROM main.sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%'", r => tables.Add(r[0]));
            foreach (var tb in tables)
            {
                var cols = new List<string>();
                Db.Each(db, "SELECT name FROM pragma_table_info(?1)", r => cols.Add(r[0]), tb);
                string sum = cols.Count == 0 ? "0" : string.Join("+", cols.Select(c => "ifnull(length(" + Q(c) + "),0)"));
                string bytes = "0", rows = "0";
                Db.Each(db, "SELECT ifnull(sum(" + sum + "),0), count(*) FROM main." + Q(tb), r => { bytes = r[0]; rows = r[1]; });
                // Pages are estimated from summed value lengths rather than measured: 10000 bytes
                // at a 4096-byte page gives 3. That one figure is used for reserved, used and
                // dpages alike.
                long pages = long.Parse(bytes) / page + 1;
                Db.Each(db, "INSERT INTO temp.sysindexes VALUES (?1, 1, ?1, ?2, ?2, ?2, ?3, ?3)", r => { }, tb, pages.ToString(), rows);
            }
        }

        #endregion

        #region 系统过程

        /// <summary>sp_helpdb、sp_who；不是系统过程时返回 false</summary>
        bool SystemProc(string name, List<object> args, bool inProc)
        {
            switch (name.ToLowerInvariant())
            {
                case "sp_helpdb":
                    {
                        string dbn = args.Count > 0 && args[0] != null ? args[0].ToString() : Database;
                        string l = dbn.Replace("'", "''"), file = Db.File.Replace("'", "''");
                        // A name argument is only echoed back. The sizes describe this file, and
                        // dbid, owner, compatibility level and growth are fixed values.
                        Out.Rows(Db.Run(this, "SELECT '" + l + "' AS name, printf('%10.2f MB', page_count*page_size/1048576.0) AS db_size, 'sa' AS owner, 5 AS dbid, " +
                            "'" + File.GetCreationTime(Db.File).ToString("MMM d yyyy", CultureInfo.InvariantCulture) + "' AS created, 'Status=ONLINE' AS status, 100 AS compatibility_level FROM pragma_page_count(), pragma_page_size()", out _, true), inProc);
                        Out.Rows(Db.Run(this, "SELECT '" + l + "' AS name, 1 AS fileid, '" + file + "' AS filename, 'PRIMARY' AS filegroup, (page_count*page_size/1024) || ' KB' AS size, " +
                            "CASE WHEN max_page_count*page_size/1024 >= 2147483647 THEN 'Unlimited' ELSE (max_page_count*page_size/1024) || ' KB' END AS maxsize, '10%' AS growth, 'data only' AS usage " +
                            "FROM pragma_page_count(), pragma_page_size(), pragma_max_page_count()", out _, true), inProc);
                        return true;
                    }
                case "sp_who":
                    {
                        var rs = new ResultSet();
                        foreach (var (n, tp) in new[] { ("spid", ST.SmallInt), ("ecid", ST.SmallInt), ("status", ST.NVarChar), ("loginame", ST.NVarChar), ("hostname", ST.NVarChar),
                                                        ("blk", ST.NVarChar), ("dbname", ST.NVarChar), ("cmd", ST.NVarChar), ("request_id", ST.Int) })
                            rs.Cols.Add(new Col { Name = n, Type = tp });
                        // Filter arguments are ignored and only these sessions are listed, with
                        // blk, ecid and request_id always zero.
                        foreach (var s in All.Values.OrderBy(x => x.Spid))
                            rs.Rows.Add(new object[] { (short)s.Spid, (short)0, s == this ? "runnable" : "sleeping", s.Login, s.Host, "0", s.Database, s == this ? "SELECT" : "AWAITING COMMAND", 0 });
                        Out.Rows(rs, inProc);
                        return true;
                    }
            }
            return false;
        }

        #endregion

        #region 备份、还原、收缩、KILL

        void Admin(List<Tok> t, Frame f)
        {
            string k = t[0].Up;
            if (k == "KILL")
            {
                int spid = Convert.ToInt32(Eval(t.GetRange(1, t.Count - 1), f));
                if (spid == Spid) throw new TsqlError(6104, "Cannot use KILL to kill your own process.");
                if (!All.TryGetValue(spid, out var victim)) throw new TsqlError(6106, "Process ID " + spid + " is not an active process ID.");
                victim.Kill?.Invoke();
                return;
            }
            if (k == "DBCC")
            {
                string cmd = t[1].Up;
                // Other DBCC commands do nothing here, and shrink target arguments are ignored.
                if (cmd == "SHRINKDATABASE")
                {
                    if (TranCount > 0) throw new TsqlError(50000, "DBCC " + cmd + " cannot run inside a user transaction.");
                    Db.Exec(Conn.Handle, "PRAGMA wal_checkpoint(TRUNCATE)");
                    Db.Exec(Conn.Handle, "VACUUM");
                }
                return;
            }
            if (!t[1].Is("DATABASE")) throw new TsqlError(50000, k + " " + t[1].T + " is not supported by the stand-in.");
            int di = t.FindIndex(y => y.Is("DISK"));
            if (di < 0) throw new TsqlError(50000, k + " needs TO/FROM DISK = 'file'.");
            int e = di + 2;
            while (e < t.Count && !t[e].IsOp(",") && !t[e].Is("WITH")) e++;
            string file = Convert.ToString(Eval(t.GetRange(di + 2, e - di - 2), f));
            if (TranCount > 0) throw new TsqlError(3021, "Cannot perform a backup or restore operation within a transaction.");
            if (k == "BACKUP")
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!Directory.Exists(dir)) throw new TsqlError(3201, "Cannot open backup device '" + file + "'. Operating system error 3(The system cannot find the path specified.).");
                // The file is always overwritten, so NOINIT does not append as it does in SQL
                // Server. The database name is ignored and the current database is copied.
                if (File.Exists(file)) File.Delete(file);
                Db.Run(this, "VACUUM INTO '" + file.Replace("'", "''") + "'", out _, false);
                return;
            }
            // RESTORE DATABASE … FROM DISK = 'file'
            if (!File.Exists(file)) throw new TsqlError(3201, "Cannot open backup device '" + file + "'. Operating system error 2(The system cannot find the file specified.).");
            using (var src = new SqliteConnection("Data Source=" + file + ";Mode=ReadOnly;Pooling=False"))
            {
                src.Open();
                try { Db.ScalarLong(src.Handle, "SELECT count(*) FROM sqlite_master"); }
                catch (TsqlError) { throw new TsqlError(3241, "The media family on device '" + file + "' is incorrectly formed. SQL Server cannot process this media family."); }
                // The file must be an SQLite database. It replaces the current database whatever
                // name is given, and other open sessions are not refused, where SQL Server
                // requires exclusive access.
                src.BackupDatabase(Conn);
            }
        }

        #endregion
    }
}
