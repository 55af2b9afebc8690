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
            Db.Each(Conn.Handle, "SELECT 1 FROM sqlite_master WHERE type=?1 AND lower(name)=lower(?2) UNION ALL SELECT 1 FROM sqlite_temp_master WHERE type=?1 AND lower(name)=lower(?2)", x => r = true, type, name);
            return r;
        }

        #region DDL

        void Ddl(List<Tok> src, Frame f)
        {
            var tr = new Translator(this, f);
            tr.Load(src);
            var x = tr.Tokens;
            string k = x[0].Up, what = x.Count > 1 ? x[1].Up : "";
            if (k == "TRUNCATE")
            {
                string tb = x[2].T;
                Db.Run(this, "DELETE FROM " + Q(tb), out _, false);
                if (Exists("table", "sqlite_sequence")) Db.Each(Conn.Handle, "DELETE FROM sqlite_sequence WHERE lower(name)=lower(?1)", r => { }, tb);
                return;
            }
            if (k == "CREATE" && what == "TABLE")
            {
                string sql = tr.CreateTable(src, out string table, out long seed);
                Db.Run(this, sql, out _, false);
                if (seed != 1) Db.Run(this, "INSERT INTO sqlite_sequence(name, seq) VALUES ('" + table.Replace("'", "''") + "', " + (seed - 1) + ")", out _, false);
                return;
            }
            if (k == "CREATE" && (what == "INDEX" || what == "UNIQUE" || what == "CLUSTERED" || what == "NONCLUSTERED"))
            {
                int i = 1; bool unique = false;
                while (!x[i].Is("INDEX")) { if (x[i].Is("UNIQUE")) unique = true; i++; }
                string name = x[i + 1].T, table = x[i + 3].T;
                int o = i + 4, c = Lexer.Close(x, o);
                Db.Run(this, "CREATE " + (unique ? "UNIQUE " : "") + "INDEX " + Q(table + "_" + name) + " ON " + Q(table) + " (" + Lexer.Emit(x, o + 1, c) + ")", out _, false);
                return;
            }
            if ((k == "CREATE" || k == "ALTER") && what == "VIEW")
            {
                string name = x[2].T;
                int a = x.FindIndex(3, y => y.Is("AS"));
                if (k == "ALTER") Db.Run(this, "DROP VIEW IF EXISTS " + Q(name), out _, false);
                Db.Run(this, "CREATE VIEW " + Q(name) + " AS " + tr.Statement(src.GetRange(src.FindIndex(3, y => y.Is("AS")) + 1, src.Count - src.FindIndex(3, y => y.Is("AS")) - 1)), out _, false);
                return;
            }
            if (k == "ALTER" && what == "TABLE") { AlterTable(tr, x); return; }
            if (k == "DROP")
            {
                int i = 2;
                bool ifExists = x.Count > 3 && x[2].Is("IF") && x[3].Is("EXISTS");
                if (ifExists) i = 4;
                foreach (var (a, b) in Lexer.SplitCommas(x, i, x.Count))
                {
                    string name = x[a].T;
                    switch (what)
                    {
                        case "TABLE": case "VIEW":
                            string type = what.ToLowerInvariant();
                            if (!Exists(type, name))
                            {
                                if (ifExists) continue;
                                throw new TsqlError(3701, "Cannot drop the " + type + " '" + name + "', because it does not exist or you do not have permission.");
                            }
                            Db.Run(this, "DROP " + what + " " + Q(name), out _, false);
                            break;
                        case "PROC": case "PROCEDURE":
                            Db.Run(this, "DELETE FROM __procs WHERE name='" + Db.BareName(name).Replace("'", "''") + "'", out long ch, false);
                            if (ch == 0 && !ifExists) throw new TsqlError(3701, "Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission.");
                            break;
                        case "INDEX":
                            string idx = b - a >= 3 && x[a + 1].IsOp(".") ? x[a].T + "_" + x[a + 2].T : b - a >= 3 && x[a + 1].Is("ON") ? x[a + 2].T + "_" + x[a].T : name;
                            Db.Run(this, "DROP INDEX IF EXISTS " + Q(idx), out _, false);
                            break;
                        default: throw new TsqlError(50000, "DROP " + what + " is not supported by the stand-in.");
                    }
                }
                return;
            }
            throw new TsqlError(50000, k + " " + what + " is not supported by the stand-in.");
        }

        void AlterTable(Translator tr, List<Tok> x)
        {
            string table = x[2].T;
            int i = 3;
            if (x[i].Is("WITH")) i += 2;
            if (x[i].Is("NOCHECK") || x[i].Is("CHECK")) return;
            if (x[i].Is("ADD"))
            {
                var defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var (a0, b) in Lexer.SplitCommas(x, i + 1, x.Count))
                {
                    int a = a0;
                    string cname = null;
                    if (x[a].Is("CONSTRAINT")) { cname = x[a + 1].T; a += 2; }
                    if (x[a].Is("PRIMARY") || x[a].Is("UNIQUE"))
                    {
                        int o = a; while (!x[o].IsOp("(")) o++;
                        int c = Lexer.Close(x, o);
                        var cols = Lexer.SplitCommas(x, o + 1, c).Select(r => x[r.Item1].T).ToList();
                        if (x[a].Is("PRIMARY") && cols.Count == 1 && IsRowid(table, cols[0])) continue;
                        Db.Run(this, "CREATE UNIQUE INDEX IF NOT EXISTS " + Q(table + "_" + (cname ?? string.Join("_", cols))) + " ON " + Q(table) + " (" + string.Join(", ", cols.Select(Q)) + ")", out _, false);
                    }
                    else if (x[a].Is("DEFAULT"))
                    {
                        int fr = a + 1, d = 0;
                        for (; fr < b; fr++) { if (x[fr].IsOp("(")) d++; else if (x[fr].IsOp(")")) d--; else if (d == 0 && x[fr].Is("FOR")) break; }
                        defaults[x[fr + 1].T] = tr.DefaultExpr(a + 1, fr);
                    }
                    else if (x[a].Is("FOREIGN") || x[a].Is("CHECK")) { }
                    else
                    {
                        var (def, _, _, _) = tr.ColumnDef(a, b);
                        Db.Run(this, "ALTER TABLE " + Q(table) + " ADD COLUMN " + def, out _, false);
                    }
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
            if (x[i].Is("DROP"))
            {
                if (x[i + 1].Is("CONSTRAINT")) return;
                int a = x[i + 1].Is("COLUMN") ? i + 2 : i + 1;
                foreach (var (p, _) in Lexer.SplitCommas(x, a, x.Count))
                    Db.Run(this, "ALTER TABLE " + Q(table) + " DROP COLUMN " + Q(x[p].T), out _, false);
                return;
            }
            if (x[i].Is("ALTER") && x[i + 1].Is("COLUMN"))
            {
                var (def, _, _, _) = tr.ColumnDef(i + 2, x.Count);
                string col = x[i + 2].T;
                Rebuild(table, (c, item) =>
                {
                    if (!c.Equals(col, StringComparison.OrdinalIgnoreCase)) return null;
                    int d = item.FindIndex(y => y.Is("DEFAULT"));
                    string keep = d >= 0 ? " " + Lexer.Emit(item, d, item[d + 1].IsOp("(") ? Lexer.Close(item, d + 1) + 1 : d + 2) : "";
                    return def + (def.Contains(" DEFAULT ") ? "" : keep);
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
                long pages = long.Parse(bytes) / page + 1;
                Db.Each(db, "INSERT INTO temp.sysindexes VALUES (?1, 1, ?1, ?2, ?2, ?2, ?3, ?3)", r => { }, tb, pages.ToString(), rows);
            }
        }

        public void EnsureSysView(string v)
        {
            string body = null;
            const string user = "type IN ('table','view') AND name NOT LIKE 'sqlite%' AND substr(name,1,2)<>'__'";
            switch (v)
            {
                case "information_schema_tables":
                    body = "SELECT '" + Database + "' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, CASE type WHEN 'table' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM main.sqlite_master WHERE " + user; break;
                case "information_schema_columns":
                    body = "SELECT '" + Database + "' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.cid+1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT, " +
                           "CASE p.\"notnull\" WHEN 1 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, lower(CASE WHEN instr(p.type,'(')>0 THEN substr(p.type,1,instr(p.type,'(')-1) ELSE p.type END) AS DATA_TYPE " +
                           "FROM main.sqlite_master m, pragma_table_info(m.name) p WHERE m.type='table' AND m.name NOT LIKE 'sqlite%' AND substr(m.name,1,2)<>'__'"; break;
                case "sys_objects": body = "SELECT name, id AS object_id, xtype AS type FROM sysobjects"; break;
                case "sys_tables": body = "SELECT name, id AS object_id, xtype AS type FROM sysobjects WHERE xtype='U'"; break;
                case "sys_procedures": body = "SELECT name, id AS object_id, xtype AS type FROM sysobjects WHERE xtype='P'"; break;
                case "sys_views": body = "SELECT name, id AS object_id, xtype AS type FROM sysobjects WHERE xtype='V'"; break;
            }
            if (body != null) Db.Exec(Conn.Handle, "CREATE TEMP VIEW IF NOT EXISTS " + v + " AS " + body);
        }

        #endregion

        #region 系统过程

        /// <summary>sp_helpdb、sp_who 等；不是系统过程时返回 false</summary>
        bool SystemProc(string name, List<object> args, bool inProc)
        {
            switch (name.ToLowerInvariant())
            {
                case "sp_helpdb":
                    {
                        string dbn = args.Count > 0 && args[0] != null ? args[0].ToString() : Database;
                        string l = dbn.Replace("'", "''"), file = Db.File.Replace("'", "''");
                        Out.Rows(Db.Run(this, "SELECT '" + l + "' AS name, printf('%10.2f MB', page_count*page_size/1048576.0) AS db_size, 'sa' AS owner, 5 AS dbid, " +
                            "'" + File.GetCreationTime(Db.File).ToString("MMM d yyyy", CultureInfo.InvariantCulture) + "' AS created, 'Status=ONLINE' AS status, 100 AS compatibility_level FROM pragma_page_count(), pragma_page_size()", out _, true), inProc);
                        Out.Rows(Db.Run(this, "SELECT '" + l + "' AS name, 1 AS fileid, '" + file + "' AS filename, 'PRIMARY' AS filegroup, (page_count*page_size/1024) || ' KB' AS size, " +
                            "CASE WHEN max_page_count*page_size/1024 >= 2147483647 THEN 'Unlimited' ELSE (max_page_count*page_size/1024) || ' KB' END AS maxsize, '10%' AS growth, 'data only' AS usage " +
                            "FROM pragma_page_count(), pragma_page_size(), pragma_max_page_count()", out _, true), inProc);
                        return true;
                    }
                case "sp_who": case "sp_who2":
                    {
                        var rs = new ResultSet();
                        foreach (var (n, tp) in new[] { ("spid", ST.SmallInt), ("ecid", ST.SmallInt), ("status", ST.NVarChar), ("loginame", ST.NVarChar), ("hostname", ST.NVarChar),
                                                        ("blk", ST.NVarChar), ("dbname", ST.NVarChar), ("cmd", ST.NVarChar), ("request_id", ST.Int) })
                            rs.Cols.Add(new Col { Name = n, Type = tp });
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
                if (cmd == "SHRINKDATABASE" || cmd == "SHRINKFILE")
                {
                    if (TranCount > 0) throw new TsqlError(50000, "DBCC " + cmd + " cannot run inside a user transaction.");
                    Db.Exec(Conn.Handle, "PRAGMA wal_checkpoint(TRUNCATE)");
                    Db.Exec(Conn.Handle, "VACUUM");
                }
                return;
            }
            bool log = t[1].Is("LOG");
            if (!t[1].Is("DATABASE") && !log) throw new TsqlError(50000, k + " " + t[1].T + " is not supported by the stand-in.");
            int di = t.FindIndex(y => y.Is("DISK"));
            if (di < 0)
            {
                if (k == "BACKUP" && log) { Db.Exec(Conn.Handle, "PRAGMA wal_checkpoint(TRUNCATE)"); return; } // WITH TRUNCATE_ONLY / NO_LOG
                throw new TsqlError(50000, k + " needs TO/FROM DISK = 'file'.");
            }
            int e = di + 2;
            while (e < t.Count && !t[e].IsOp(",") && !t[e].Is("WITH")) e++;
            string file = Convert.ToString(Eval(t.GetRange(di + 2, e - di - 2), f));
            if (TranCount > 0) throw new TsqlError(3021, "Cannot perform a backup or restore operation within a transaction.");
            if (k == "BACKUP")
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!Directory.Exists(dir)) throw new TsqlError(3201, "Cannot open backup device '" + file + "'. Operating system error 3(The system cannot find the path specified.).");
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
                src.BackupDatabase(Conn);
            }
        }

        #endregion
    }
}
