// SQL Server 替身：T-SQL 批的语法分析与解释执行（DECLARE/SET/IF、EXEC、存储过程、sp_executesql、会话状态）
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn
{
    #region 语法树

    abstract class Node { }
    sealed class StmtNode : Node { public List<Tok> T; public bool First; }
    sealed class IfNode : Node { public List<Tok> Cond; public Node Then; }
    sealed class ProcNode : Node { public string Text; }

    sealed class PDef { public string Name, Type; }
    sealed class ProcDef { public string Name; public List<PDef> Params = new List<PDef>(); public List<Node> Body; }

    /// <summary>T-SQL 批的语法分析：IF 与 CREATE PROCEDURE 成节点，其余语句按 T-SQL 规则（可无分号）切开</summary>
    sealed class Parser
    {
        List<Tok> t; string src; int p;

        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "IF", "EXEC", "CREATE", "ALTER", "DROP", "USE", "BACKUP", "RESTORE", "DBCC", "KILL" };

        public static List<Node> Parse(string src)
        {
            var ps = new Parser { t = Lexer.Lex(src), src = src };
            var r = new List<Node>();
            bool first = true;
            while (ps.p < ps.t.Count)
            {
                if (ps.t[ps.p].IsOp(";")) { ps.p++; continue; }
                r.Add(ps.Stmt(first)); first = false;
            }
            return r;
        }

        bool Next(int k, params string[] words) => p + k < t.Count && words.Any(w => t[p + k].Is(w));

        Node Stmt(bool first)
        {
            var k = t[p];
            if (k.Is("IF"))
            {
                p++;
                var n = new IfNode { Cond = Cond() };
                n.Then = Stmt(false);
                return n;
            }
            if (k.Is("CREATE") && Next(1, "PROC", "PROCEDURE"))
            {
                // The procedure text runs to the end of the batch, and CREATE PROCEDURE is
                // accepted at any position in it here, whereas SQL Server raises error 111 unless
                // it is the first statement of the batch.
                var n = new ProcNode { Text = src.Substring(k.Pos) }; p = t.Count; return n;
            }
            int st = p;
            string fw = k.Up;
            bool sawSet = false;
            int depth = 0;
            for (p = st + 1; p < t.Count; p++)
            {
                var x = t[p];
                if (x.IsOp("(")) { depth++; continue; }
                if (x.IsOp(")")) { depth--; continue; }
                if (depth > 0) continue;
                if (x.IsOp(";")) break;
                if (x.K != TK.Word || !Starters.Contains(x.T)) continue;
                string u = x.Up;
                if (u == "SELECT" && t[p - 1].Is("UNION")) continue;
                if (u == "SET" && fw == "UPDATE" && !sawSet) { sawSet = true; continue; }
                break;
            }
            return new StmtNode { T = t.GetRange(st, p - st), First = first };
        }

        List<Tok> Cond()
        {
            int st = p, depth = 0;
            for (; p < t.Count; p++)
            {
                var x = t[p];
                if (x.IsOp("(")) { depth++; continue; }
                if (x.IsOp(")")) { depth--; continue; }
                if (depth > 0 || x.K != TK.Word) continue;
                if (Starters.Contains(x.T) && p > st) break;
            }
            if (p == st || p >= t.Count) throw new TsqlError(102, "Incorrect syntax near condition.");
            return t.GetRange(st, p - st);
        }

        /// <summary>CREATE PROCEDURE 文本 → 过程定义</summary>
        public static ProcDef Proc(string text)
        {
            var ps = new Parser { t = Lexer.Lex(text), src = text };
            var t = ps.t;
            int i = 2; // CREATE PROC 名称
            var def = new ProcDef();
            def.Name = t[i].T; i++;
            while (i < t.Count && t[i].K == TK.Var)
            {
                var pd = new PDef { Name = t[i].T }; i++;
                int ts = i; i++;
                if (i < t.Count && t[i].IsOp("(")) i = Lexer.Close(t, i) + 1;
                pd.Type = string.Concat(t.Skip(ts).Take(i - ts).Select(x => x.T)).ToLowerInvariant();
                def.Params.Add(pd);
                if (t[i].IsOp(",")) i++;
            }
            while (i < t.Count && !t[i].Is("AS")) i++;
            if (i >= t.Count) throw new TsqlError(156, "Incorrect syntax: AS expected in procedure definition.");
            ps.p = i + 1;
            def.Body = new List<Node>();
            while (ps.p < t.Count)
            {
                if (t[ps.p].IsOp(";")) { ps.p++; continue; }
                def.Body.Add(ps.Stmt(false));
            }
            return def;
        }
    }

    #endregion

    sealed class Var { public string Type; public object Value; public Var(string t, object v) { Type = t; Value = v; } }

    /// <summary>变量作用域（一个批、一次过程调用或一段动态 SQL）</summary>
    sealed class Frame
    {
        public Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        public bool InProc;
    }

    /// <summary>执行结果的去处（TDS 连接或脚本模式的控制台）</summary>
    interface ISink
    {
        void Rows(ResultSet rs, bool inProc);
        void Done(long? count, ushort cmd, bool inProc);
        void Tran(int kind);   // 0 开始 1 提交 2 回滚
        void Database(string newDb, string oldDb);
    }

    sealed class RpcArg { public string Name; public object Value; public bool Output, IsDefault; }

    /// <summary>一个客户端会话：SQLite 连接、会话状态和 T-SQL 解释执行</summary>
    sealed partial class Session : IDisposable
    {
        public static readonly ConcurrentDictionary<int, Session> All = new ConcurrentDictionary<int, Session>();
        static int nextSpid = 50;
        static readonly ConcurrentDictionary<string, ProcDef> procCache = new ConcurrentDictionary<string, ProcDef>();

        public SqliteConnection Conn;
        public string Database = "master", LoginDb = "master", Login = "sa", Host = "";
        public int Spid;
        public bool NoCount, Trace;
        public int TranCount;
        public ISink Out;
        public Action Kill;
        public Frame Cur;

        public Session(ISink sink)
        {
            Out = sink;
            Spid = System.Threading.Interlocked.Increment(ref nextSpid);
            Conn = Db.Open(this);
            All[Spid] = this;
        }

        public void Dispose()
        {
            All.TryRemove(Spid, out _);
            try { Conn.Dispose(); } catch { }
        }

        /// <summary>连接池复用时的重置</summary>
        public void Reset(bool keepTran)
        {
            if (!keepTran && TranCount > 0) { TranCount = 0; if (raw.sqlite3_get_autocommit(Conn.Handle) == 0) Db.Exec(Conn.Handle, "ROLLBACK"); }
            // Only the transaction, NOCOUNT and the current database are reset in this stub,
            // whereas sp_reset_connection in SQL Server also restores the other session settings.
            NoCount = false; Database = LoginDb;
        }

        public object GetVar(string name)
        {
            if (Cur != null && Cur.Vars.TryGetValue(name, out var v)) return v.Value;
            throw new TsqlError(137, "Must declare the scalar variable \"" + name + "\".");
        }

        #region 入口

        /// <summary>执行一个 SQL 批</summary>
        public void Batch(string text)
        {
            var f = new Frame();
            RunAll(Parser.Parse(text), f);
        }

        /// <summary>执行一个 RPC 请求（sp_executesql 或存储过程）；返回返回值，输出参数写回 args</summary>
        public int Rpc(string name, List<RpcArg> args)
        {
            string n = Db.BareName(name);
            if (n.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) { ExecuteSql(args); return 0; }
            if (n.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) { Reset(false); return 0; }
            if (SystemProc(n, args.Select(a => a.Value).ToList(), true)) return 0;
            var (fr, def) = CallProc(n, args);
            foreach (var a in args.Where(a => a.Output))
            {
                var pd = def.Params.FirstOrDefault(x => x.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)) ?? def.Params.ElementAtOrDefault(args.IndexOf(a));
                if (pd != null) a.Value = fr.Vars[pd.Name].Value;
            }
            // The return status is 0 in every case in this stub, whereas SQL Server returns the
            // value given by the procedure's RETURN statement.
            return 0;
        }

        #endregion

        #region 解释执行

        void RunAll(List<Node> nodes, Frame f)
        {
            foreach (var n in nodes) Run(n, f);
        }

        void Run(Node n, Frame f)
        {
            Cur = f;
            switch (n)
            {
                case IfNode i:
                    if (Cond(i.Cond, f)) Run(i.Then, f);
                    break;
                case ProcNode pn: CreateProc(pn.Text); Out.Done(null, 0, f.InProc); break;
                case StmtNode s: Simple(s, f); break;
            }
            Cur = f;
        }

        bool Cond(List<Tok> cond, Frame f)
        {
            Cur = f;
            var sql = "SELECT CASE WHEN (" + new Translator(this, f).Expr(cond) + ") THEN 1 ELSE 0 END";
            var rs = Db.Run(this, sql, out _, false);
            return rs.Rows.Count > 0 && rs.Rows[0][0] is long l && l == 1;
        }

        object Eval(List<Tok> expr, Frame f)
        {
            if (expr.Count == 0) throw new TsqlError(102, "Incorrect syntax: expression expected.");
            Cur = f;
            var rs = Db.Run(this, "SELECT " + new Translator(this, f).Expr(expr), out _, false);
            return rs.Rows.Count > 0 ? rs.Rows[0][0] : null;
        }

        void Simple(StmtNode n, Frame f)
        {
            var t = n.T;
            string k = t[0].K == TK.Word ? t[0].Up : "";
            switch (k)
            {
                case "DECLARE": Declare(t, 1, t.Count, f); return;
                case "SET": Set(t, f); return;
                case "SELECT": Select(t, f); return;
                case "INSERT": Dml(t, f, 0xC3); return;
                case "UPDATE": Dml(t, f, 0xC5); return;
                case "DELETE": Dml(t, f, 0xC4); return;
                case "EXEC": Exec(t, 1, f); return;
                case "CREATE": case "ALTER": case "DROP": Ddl(t, f); Out.Done(null, 0, f.InProc); return;
                case "USE":
                    {
                        string old = Database; Database = t[1].T;
                        Out.Database(Database, old); Out.Done(null, 0, f.InProc); return;
                    }
                case "BACKUP": case "RESTORE": case "DBCC": case "KILL": Admin(t, f); Out.Done(null, 0, f.InProc); return;
            }
            if (n.First && t[0].IsIdent) { Exec(t, 0, f); return; }
            throw new TsqlError(102, "Incorrect syntax near '" + t[0].T + "'.");
        }

        void Commit()
        {
            if (TranCount == 0) throw new TsqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            if (--TranCount == 0) { if (raw.sqlite3_get_autocommit(Conn.Handle) == 0) Db.Exec(Conn.Handle, "COMMIT"); Out.Tran(1); }
        }

        void Rollback()
        {
            if (TranCount == 0) throw new TsqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            TranCount = 0;
            if (raw.sqlite3_get_autocommit(Conn.Handle) == 0) Db.Exec(Conn.Handle, "ROLLBACK");
            Out.Tran(2);
        }

        /// <summary>事务管理请求（TDS TM_BEGIN/COMMIT/ROLLBACK）</summary>
        public void TmRequest(int type)
        {
            if (type == 5) { if (TranCount == 0 && raw.sqlite3_get_autocommit(Conn.Handle) != 0) Db.Exec(Conn.Handle, "BEGIN"); TranCount++; Out.Tran(0); }
            else if (type == 7) Commit();
            else if (type == 8) Rollback();
        }

        void Declare(List<Tok> t, int a, int b, Frame f)
        {
            foreach (var (p, q) in Lexer.SplitCommas(t, a, b))
            {
                if (t[p].K != TK.Var) throw new TsqlError(102, "Incorrect syntax near '" + t[p].T + "'.");
                string name = t[p].T;
                int i = p + 1;
                int ts = i;
                while (i < q && !t[i].IsOp("=")) { if (t[i].IsOp("(")) i = Lexer.Close(t, i); i++; }
                string type = string.Concat(t.Skip(ts).Take(i - ts).Select(x => x.T)).ToLowerInvariant();
                object v = null;
                if (i < q && t[i].IsOp("=")) v = Coerce(Eval(t.GetRange(i + 1, q - i - 1), f), type);
                f.Vars[name] = new Var(type, v);
            }
        }

        void Set(List<Tok> t, Frame f)
        {
            if (t.Count > 2 && t[1].K == TK.Var)
            {
                if (!f.Vars.TryGetValue(t[1].T, out var v)) throw new TsqlError(137, "Must declare the scalar variable \"" + t[1].T + "\".");
                string op = t[2].T;
                if (op != "=") throw new TsqlError(102, "Incorrect syntax near '" + op + "'.");
                // Only the plain '=' form is accepted. Compound assignments such as += raise error
                // 102 in this stub, unlike SQL Server, which supports them.
                v.Value = Coerce(Eval(t.GetRange(3, t.Count - 3), f), v.Type);
                Out.Done(null, 0, f.InProc);
                return;
            }
            string opt = t.Count > 1 ? t[1].Up : "";
            // Among SET options only NOCOUNT takes effect here. Every other option is accepted and
            // ignored, while SQL Server applies it to the session.
            if (opt == "NOCOUNT") NoCount = t[2].Is("ON");
            Out.Done(null, 0, f.InProc);
        }

        void Select(List<Tok> t, Frame f)
        {
            var tr = new Translator(this, f);
            string sql = tr.Statement(t);
            var r = Db.Run(this, sql, out _, true, tr.Hints);
            Out.Rows(r, f.InProc);
        }

        void Dml(List<Tok> t, Frame f, ushort cmd)
        {
            string sql = new Translator(this, f).Statement(t);
            Db.Run(this, sql, out long ch, true);
            Out.Done(NoCount ? (long?)null : ch, cmd, f.InProc);
        }

        /// <summary>值按 T-SQL 类型换算（变量赋值、参数传入）</summary>
        public static object Coerce(object v, string type)
        {
            if (v == null || v is DBNull) return null;
            if (v is int i) v = (long)i;
            else if (v is short sh) v = (long)sh;
            else if (v is byte by) v = (long)by;
            else if (v is bool bo) v = bo ? 1L : 0L;
            else if (v is decimal m) v = m == decimal.Truncate(m) && Math.Abs(m) < 1e15m ? (object)(long)m : (double)m;
            else if (v is float fl) v = (double)fl;
            else if (v is DateTime dt) v = dt.ToString(Db.DateFmt, CultureInfo.InvariantCulture);
            else if (v is Guid g) v = g.ToString().ToUpperInvariant();
            if (string.IsNullOrEmpty(type)) return v;
            var (st, scale) = Db.FromDecl(type);
            switch (st)
            {
                case ST.Int: case ST.SmallInt: case ST.TinyInt: case ST.BigInt: case ST.Bit:
                    long l;
                    if (v is long lv) l = lv;
                    else if (v is double d) l = (long)Math.Truncate(d);
                    else if (v is string s && long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long pl)) l = pl;
                    else if (v is string s2 && double.TryParse(s2.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double pd) && st != ST.Bit) l = (long)Math.Truncate(pd);
                    else throw new TsqlError(245, "Conversion failed when converting the value '" + v + "' to data type " + type + ".");
                    return st == ST.Bit ? (l != 0 ? 1L : 0L) : l;
                case ST.Float: case ST.Real: case ST.Decimal:
                    // Decimal values are kept as a double rounded to the scale, unlike SQL Server,
                    // which keeps exact decimal values.
                    if (v is long || v is double) return st == ST.Decimal ? Math.Round(Convert.ToDouble(v), scale) : Convert.ToDouble(v);
                    if (v is string fs && double.TryParse(fs.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double fd)) return st == ST.Decimal ? Math.Round(fd, scale) : fd;
                    throw new TsqlError(8114, "Error converting data type varchar to " + type + ".");
                case ST.DateTime:
                    if (v is string ds) return ds.Trim() == "" ? "1900-01-01 00:00:00" : Db.NormalizeDate(ds) ?? throw new TsqlError(241, "Conversion failed when converting date and/or time from character string.");
                    if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v)).ToString(Db.DateFmt, CultureInfo.InvariantCulture);
                    return v;
                case ST.NVarChar:
                    string str = v is double dd ? dd.ToString("R", CultureInfo.InvariantCulture) : v is byte[] b ? System.Text.Encoding.UTF8.GetString(b) : Convert.ToString(v, CultureInfo.InvariantCulture);
                    var mm = System.Text.RegularExpressions.Regex.Match(type, @"\(\s*(\d+)\s*\)");
                    if (mm.Success && str.Length > int.Parse(mm.Groups[1].Value)) str = str.Substring(0, int.Parse(mm.Groups[1].Value));
                    else if (!mm.Success && !type.Contains("max") && !type.Contains("text") && (type.StartsWith("varchar") || type.StartsWith("nvarchar") || type.StartsWith("char") || type.StartsWith("nchar")) && str.Length > 1 && !type.Contains("(")) str = str.Substring(0, 1);
                    return str;
            }
            return v;
        }

        #endregion

        #region EXEC、存储过程

        void Exec(List<Tok> t, int a, Frame f)
        {
            if (a < t.Count && t[a].IsOp("("))
            {
                int c = Lexer.Close(t, a);
                string sql = Convert.ToString(Eval(t.GetRange(a + 1, c - a - 1), f), CultureInfo.InvariantCulture) ?? "";
                var nf = new Frame { InProc = f.InProc };
                try { RunAll(Parser.Parse(sql), nf); } finally { Cur = f; }
                return;
            }
            var args = new List<object>();
            foreach (var (p, q) in Lexer.SplitCommas(t, a + 1, t.Count))
                args.Add(q - p == 1 && t[p].K == TK.Word ? t[p].T : Eval(t.GetRange(p, q - p), f));
            if (!SystemProc(t[a].T, args, f.InProc)) throw new TsqlError(2812, "Could not find stored procedure '" + t[a].T + "'.");
        }

        /// <summary>sp_executesql：参数 0 为语句，1 为参数声明，其后为参数值</summary>
        void ExecuteSql(List<RpcArg> args)
        {
            if (args.Count == 0) throw new TsqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
            string stmt = Convert.ToString(args[0].Value) ?? "";
            var f = new Frame { InProc = true };
            if (args.Count > 1 && args[1].Value is string decl && decl.Trim() != "")
            {
                var dt = Lexer.Lex(decl);
                Declare(dt, 0, dt.Count, f);
                var names = f.Vars.Keys.ToList();
                var given = args.Skip(2).ToList();
                for (int i = 0; i < names.Count; i++)
                {
                    var a = given.FirstOrDefault(x => x.Name != null && x.Name.Equals(names[i], StringComparison.OrdinalIgnoreCase)) ?? (i < given.Count && string.IsNullOrEmpty(given[i].Name) ? given[i] : null);
                    if (a == null || a.IsDefault)
                        throw new TsqlError(8178, "The parameterized query '(" + decl + ")" + (stmt.Length > 60 ? stmt.Substring(0, 60) : stmt) + "' expects the parameter '" + names[i] + "', which was not supplied.");
                    f.Vars[names[i]].Value = Coerce(a.Value, f.Vars[names[i]].Type);
                }
            }
            bool nc = NoCount;
            var saved = Cur;
            try { RunAll(Parser.Parse(stmt), f); }
            finally { NoCount = nc; Cur = saved; }
            foreach (var a in args.Skip(2).Where(x => x.Output && x.Name != null))
                if (f.Vars.TryGetValue(a.Name, out var v)) a.Value = v.Value;
        }

        (Frame, ProcDef) CallProc(string name, List<RpcArg> args)
        {
            string text = null;
            Db.Each(Conn.Handle, "SELECT text FROM __procs WHERE name=?1", r => text = r[0], name);
            if (text == null) throw new TsqlError(2812, "Could not find stored procedure '" + name + "'.");
            var def = procCache.GetOrAdd(text, Parser.Proc);
            var f = new Frame { InProc = true };
            int pos = 0;
            foreach (var a in args.Where(x => x.Name != null))
                if (!def.Params.Any(pd => pd.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new TsqlError(8145, a.Name + " is not a parameter for procedure " + def.Name + ".");
            foreach (var pd in def.Params)
            {
                var a = args.FirstOrDefault(x => x.Name != null && x.Name.Equals(pd.Name, StringComparison.OrdinalIgnoreCase));
                if (a == null && pos < args.Count && string.IsNullOrEmpty(args[pos].Name)) a = args[pos];
                pos++;
                // A parameter with no matching argument fails with error 201 even if the procedure
                // declares a default, because defaults are not parsed into PDef. SQL Server would
                // use the declared default.
                if (a == null || a.IsDefault) throw new TsqlError(201, "Procedure or function '" + def.Name + "' expects parameter '" + pd.Name + "', which was not supplied.");
                f.Vars[pd.Name] = new Var(pd.Type, Coerce(a.Value, pd.Type));
            }
            bool nc = NoCount;
            var saved = Cur;
            try { RunAll(def.Body, f); }
            finally { NoCount = nc; Cur = saved; }
            return (f, def);
        }

        void CreateProc(string text)
        {
            string name = Parser.Proc(text).Name;
            bool exists = false;
            Db.Each(Conn.Handle, "SELECT 1 FROM sysobjects WHERE lower(name)=lower(?1)", r => exists = true, name);
            if (exists) throw new TsqlError(2714, "There is already an object named '" + name + "' in the database.");
            using (var cmd = Conn.CreateCommand())
            {
                cmd.CommandText = "INSERT OR REPLACE INTO __procs(name, text) VALUES ($n, $t)";
                cmd.Parameters.AddWithValue("$n", name);
                cmd.Parameters.AddWithValue("$t", text);
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
