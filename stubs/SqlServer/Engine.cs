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
    sealed class BlockNode : Node { public List<Node> Body = new List<Node>(); }
    sealed class IfNode : Node { public List<Tok> Cond; public Node Then, Else; }
    sealed class WhileNode : Node { public List<Tok> Cond; public Node Body; }
    sealed class TryNode : Node { public BlockNode Try = new BlockNode(), Catch = new BlockNode(); }
    sealed class ProcNode : Node { public string Text; }

    sealed class PDef { public string Name, Type; public bool HasDefault, Output; public object Default; }
    sealed class ProcDef { public string Name; public List<PDef> Params = new List<PDef>(); public List<Node> Body; }

    /// <summary>T-SQL 批的语法分析：控制流语句成树，其余语句按 T-SQL 规则（可无分号）切开</summary>
    sealed class Parser
    {
        List<Tok> t; string src; int p;

        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "IF", "ELSE", "WHILE", "BEGIN", "END", "RETURN", "PRINT", "EXEC", "EXECUTE",
            "CREATE", "ALTER", "DROP", "TRUNCATE", "USE", "BACKUP", "RESTORE", "DBCC", "KILL", "COMMIT", "ROLLBACK", "SAVE", "GOTO", "BREAK",
            "CONTINUE", "RAISERROR", "THROW", "WAITFOR", "GRANT", "DENY", "REVOKE", "OPEN", "FETCH", "CLOSE", "DEALLOCATE", "MERGE", "WITH" };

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
            if (k.Is("BEGIN") && !Next(1, "TRAN", "TRANSACTION", "DISTRIBUTED"))
            {
                if (Next(1, "TRY"))
                {
                    var tn = new TryNode(); p += 2;
                    Block(tn.Try.Body, "TRY");
                    if (!(k = t[p]).Is("BEGIN") || !Next(1, "CATCH")) throw new TsqlError(102, "Incorrect syntax: BEGIN CATCH expected.");
                    p += 2; Block(tn.Catch.Body, "CATCH");
                    return tn;
                }
                p++;
                var b = new BlockNode(); Block(b.Body, null); return b;
            }
            if (k.Is("IF"))
            {
                p++;
                var n = new IfNode { Cond = Cond() };
                n.Then = Stmt(false);
                while (p < t.Count && t[p].IsOp(";")) p++;
                if (p < t.Count && t[p].Is("ELSE")) { p++; n.Else = Stmt(false); }
                return n;
            }
            if (k.Is("WHILE")) { p++; var n = new WhileNode { Cond = Cond() }; n.Body = Stmt(false); return n; }
            if ((k.Is("CREATE") || k.Is("ALTER")) && (Next(1, "PROC", "PROCEDURE") || (Next(1, "OR") && Next(3, "PROC", "PROCEDURE"))))
            {
                var n = new ProcNode { Text = src.Substring(k.Pos) }; p = t.Count; return n;
            }
            if (k.Is("ELSE") || k.Is("END")) throw new TsqlError(156, "Incorrect syntax near the keyword '" + k.T + "'.");
            int st = p;
            string fw = k.Up;
            bool body = false, sawSet = false;
            int depth = 0, cs = 0;
            for (p = st + 1; p < t.Count; p++)
            {
                var x = t[p];
                if (x.IsOp("(")) { depth++; continue; }
                if (x.IsOp(")")) { depth--; continue; }
                if (depth > 0) continue;
                if (x.IsOp(";")) break;
                if (x.K != TK.Word) continue;
                if (x.Is("CASE")) { cs++; continue; }
                if (cs > 0) { if (x.Is("END")) cs--; continue; }
                if (fw == "INSERT" && (x.Is("VALUES") || x.Is("DEFAULT"))) body = true;
                if (!Starters.Contains(x.T)) continue;
                var prev = t[p - 1];
                string u = x.Up;
                if (u == "SELECT")
                {
                    if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("FOR") || (prev.Is("AS") && (fw == "CREATE" || fw == "ALTER"))) continue;
                    if ((fw == "INSERT" || fw == "WITH") && !body) { body = true; continue; }
                    break;
                }
                if ((u == "INSERT" || u == "UPDATE" || u == "DELETE") && fw == "WITH" && !body) { body = true; continue; }
                if (u == "SET" && fw == "UPDATE" && !sawSet) { sawSet = true; continue; }
                if ((u == "EXEC" || u == "EXECUTE") && fw == "INSERT" && !body) { body = true; continue; }
                if ((u == "INSERT" || u == "UPDATE" || u == "DELETE") && (prev.Is("ON") || prev.Is("FOR") || prev.IsOp(",") || prev.Is("AFTER") || prev.Is("OF"))) continue;
                if ((u == "ALTER" || u == "DROP") && fw == "ALTER") continue;
                if (u == "IF" && (prev.Is("TABLE") || prev.Is("PROCEDURE") || prev.Is("PROC") || prev.Is("VIEW") || prev.Is("INDEX"))) continue;
                if (u == "WITH" && !IsCte(p)) continue;
                break;
            }
            return new StmtNode { T = t.GetRange(st, p - st), First = first };
        }

        bool IsCte(int i) => i + 2 < t.Count && t[i + 1].IsIdent && ((t[i + 2].Is("AS") && i + 3 < t.Count && t[i + 3].IsOp("(")) ||
            (t[i + 2].IsOp("(") && Lexer.Close(t, i + 2) + 1 < t.Count && t[Lexer.Close(t, i + 2) + 1].Is("AS")));

        void Block(List<Node> body, string kind)
        {
            while (p < t.Count && !(t[p].Is("END") && (kind == null || Next(1, kind))))
            {
                if (t[p].IsOp(";")) { p++; continue; }
                body.Add(Stmt(false));
            }
            if (p >= t.Count) throw new TsqlError(102, "Incorrect syntax: END expected.");
            p += kind == null ? 1 : 2;
        }

        List<Tok> Cond()
        {
            int st = p, depth = 0, cs = 0;
            for (; p < t.Count; p++)
            {
                var x = t[p];
                if (x.IsOp("(")) { depth++; continue; }
                if (x.IsOp(")")) { depth--; continue; }
                if (depth > 0 || x.K != TK.Word) continue;
                if (x.Is("CASE")) { cs++; continue; }
                if (cs > 0) { if (x.Is("END")) cs--; continue; }
                if (Starters.Contains(x.T) && p > st) break;
            }
            if (p == st || p >= t.Count) throw new TsqlError(102, "Incorrect syntax near condition.");
            return t.GetRange(st, p - st);
        }

        /// <summary>CREATE/ALTER PROCEDURE 文本 → 过程定义</summary>
        public static ProcDef Proc(string text)
        {
            var ps = new Parser { t = Lexer.Lex(text), src = text };
            var t = ps.t;
            int i = 1;
            if (t[i].Is("OR")) i += 2;
            i++; // PROC
            var def = new ProcDef();
            int n0 = i;
            while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
            def.Name = t[i].T; i++;
            if (i < t.Count && t[i].IsOp(";")) i += 2;
            if (i < t.Count && t[i].IsOp("(")) i++;
            while (i < t.Count && t[i].K == TK.Var)
            {
                var pd = new PDef { Name = t[i].T }; i++;
                if (t[i].Is("AS")) i++;
                int ts = i; i++;
                if (i < t.Count && t[i].IsOp("(")) i = Lexer.Close(t, i) + 1;
                pd.Type = string.Concat(t.Skip(ts).Take(i - ts).Select(x => x.T)).ToLowerInvariant();
                if (t[i].Is("VARYING")) i++;
                if (t[i].IsOp("="))
                {
                    i++;
                    bool neg = t[i].IsOp("-"); if (neg) i++;
                    var v = t[i]; i++;
                    pd.HasDefault = true;
                    pd.Default = v.Is("NULL") ? null : v.K == TK.Num ? (object)(neg ? "-" : "") + v.T : v.T;
                    if (pd.Default is string ds && v.K == TK.Num) pd.Default = ds.Contains(".") ? (object)double.Parse(ds, CultureInfo.InvariantCulture) : long.Parse(ds);
                }
                while (t[i].Is("OUT") || t[i].Is("OUTPUT") || t[i].Is("READONLY")) { if (!t[i].Is("READONLY")) pd.Output = true; i++; }
                def.Params.Add(pd);
                if (t[i].IsOp(",")) i++;
            }
            if (i < t.Count && t[i].IsOp(")")) i++;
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
        public bool InProc; public long? Return; public bool Break, Continue; public TsqlError LastError; public int Depth;
    }

    /// <summary>执行结果的去处（TDS 连接或脚本模式的控制台）</summary>
    interface ISink
    {
        void Rows(ResultSet rs, bool inProc);
        void Done(long? count, ushort cmd, bool inProc);
        void Tran(int kind);   // 0 开始 1 提交 2 回滚
        void Database(string newDb, string oldDb);
    }

    sealed class RpcArg { public string Name; public object Value; public string Type; public bool Output, IsDefault; }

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
        public int TranCount, RowCountLimit;
        public long RowCount;
        public int LastErrorNum;
        public ISink Out;
        public Action Kill;
        public Frame Cur;
        public DateTime LoginTime = DateTime.Now;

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
            NoCount = false; RowCountLimit = 0; Database = LoginDb;
            var temps = new List<string>();
            Db.Each(Conn.Handle, "SELECT name FROM sqlite_temp_master WHERE type='table' AND name LIKE '#%'", r => temps.Add(r[0]));
            foreach (var tb in temps) Db.Exec(Conn.Handle, "DROP TABLE temp.\"" + tb.Replace("\"", "\"\"") + "\"");
        }

        public object GetVar(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "@__rowcount": return RowCount;
                case "@__error": return (long)LastErrorNum;
                case "@__trancount": return (long)TranCount;
            }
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
            if (n.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var f = ExecuteSql(args, 0);
                return (int)(f.Return ?? 0);
            }
            if (n.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) { Reset(false); return 0; }
            if (SystemProc(n, args.Select(a => a.Value).ToList(), true)) return 0;
            var (ret, fr, def) = CallProc(n, args, 0);
            foreach (var a in args.Where(a => a.Output))
            {
                var pd = def.Params.FirstOrDefault(x => x.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)) ?? def.Params.ElementAtOrDefault(args.IndexOf(a));
                if (pd != null) a.Value = fr.Vars[pd.Name].Value;
            }
            return ret;
        }

        #endregion

        #region 解释执行

        void RunAll(List<Node> nodes, Frame f)
        {
            foreach (var n in nodes)
            {
                Run(n, f);
                if (f.Return != null || f.Break || f.Continue) break;
            }
        }

        void Run(Node n, Frame f)
        {
            Cur = f;
            switch (n)
            {
                case BlockNode b: RunAll(b.Body, f); break;
                case IfNode i:
                    if (Cond(i.Cond, f)) Run(i.Then, f);
                    else if (i.Else != null) Run(i.Else, f);
                    break;
                case WhileNode w:
                    for (int guard = 0; Cond(w.Cond, f); guard++)
                    {
                        if (guard > 10000000) throw new TsqlError(50000, "WHILE loop limit reached.");
                        Run(w.Body, f);
                        f.Continue = false;
                        if (f.Break) { f.Break = false; break; }
                        if (f.Return != null) break;
                    }
                    break;
                case TryNode tr:
                    try { RunAll(tr.Try.Body, f); }
                    catch (TsqlError e) { f.LastError = e; LastErrorNum = e.Number; RunAll(tr.Catch.Body, f); }
                    break;
                case ProcNode pn: CreateProc(pn.Text); Out.Done(null, 0, f.InProc); break;
                case StmtNode s:
                    try { Simple(s, f); LastErrorNum = 0; }
                    catch (TsqlError e) { LastErrorNum = e.Number; throw; }
                    break;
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
                case "MERGE": case "WITH": Dml(t, f, 0xC5); return;
                case "EXEC": case "EXECUTE": Exec(t, 1, f); return;
                case "RETURN":
                    f.Return = t.Count > 1 ? Convert.ToInt64(Eval(t.GetRange(1, t.Count - 1), f) ?? 0L) : 0L; return;
                case "BEGIN":
                    if (TranCount == 0 && raw.sqlite3_get_autocommit(Conn.Handle) != 0) { Db.Exec(Conn.Handle, "BEGIN"); Out.Tran(0); }
                    TranCount++; Out.Done(null, 0, f.InProc); return;
                case "COMMIT": Commit(); Out.Done(null, 0, f.InProc); return;
                case "ROLLBACK": Rollback(); Out.Done(null, 0, f.InProc); return;
                case "SAVE": case "PRINT": case "GOTO": case "WAITFOR": case "GRANT": case "DENY": case "REVOKE": Out.Done(null, 0, f.InProc); return;
                case "BREAK": f.Break = true; return;
                case "CONTINUE": f.Continue = true; return;
                case "CREATE": case "ALTER": case "DROP": case "TRUNCATE": Ddl(t, f); Out.Done(null, 0, f.InProc); return;
                case "USE":
                    {
                        string old = Database; Database = t[1].T;
                        Out.Database(Database, old); Out.Done(null, 0, f.InProc); return;
                    }
                case "RAISERROR": case "THROW": Raise(t, f); return;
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

        void Declare(List<Tok> t, int a, int b, Frame f, HashSet<string> outSet = null)
        {
            foreach (var (p, q) in Lexer.SplitCommas(t, a, b))
            {
                if (t[p].K != TK.Var) throw new TsqlError(102, "Incorrect syntax near '" + t[p].T + "'.");
                string name = t[p].T;
                int i = p + 1;
                if (i < q && t[i].Is("AS")) i++;
                int ts = i;
                while (i < q && !t[i].IsOp("=") && !t[i].Is("OUTPUT") && !t[i].Is("OUT")) { if (t[i].IsOp("(")) i = Lexer.Close(t, i); i++; }
                string type = string.Concat(t.Skip(ts).Take(i - ts).Select(x => x.T)).ToLowerInvariant();
                if (type.StartsWith("table") || type.StartsWith("cursor")) throw new TsqlError(50000, "DECLARE " + type + " is not supported by the stand-in.");
                object v = null;
                if (i < q && t[i].IsOp("=")) v = Coerce(Eval(t.GetRange(i + 1, q - i - 1), f), type);
                else if (i < q && outSet != null) outSet.Add(name);
                f.Vars[name] = new Var(type, v);
            }
        }

        void Set(List<Tok> t, Frame f)
        {
            if (t.Count > 2 && t[1].K == TK.Var)
            {
                if (!f.Vars.TryGetValue(t[1].T, out var v)) throw new TsqlError(137, "Must declare the scalar variable \"" + t[1].T + "\".");
                string op = t[2].T;
                var expr = t.GetRange(3, t.Count - 3);
                if (op.Length == 2 && op[1] == '=')
                {
                    var e = new List<Tok> { t[1], new Tok(TK.Op, op.Substring(0, 1)), new Tok(TK.Op, "(") };
                    e.AddRange(expr); e.Add(new Tok(TK.Op, ")"));
                    expr = e;
                }
                else if (op != "=") throw new TsqlError(102, "Incorrect syntax near '" + op + "'.");
                v.Value = Coerce(Eval(expr, f), v.Type);
                Out.Done(null, 0, f.InProc);
                return;
            }
            string opt = t.Count > 1 ? t[1].Up : "";
            if (opt == "NOCOUNT") NoCount = t[2].Is("ON");
            else if (opt == "ROWCOUNT") RowCountLimit = Convert.ToInt32(Eval(t.GetRange(2, t.Count - 2), f) ?? 0L);
            Out.Done(null, 0, f.InProc);
        }

        void Select(List<Tok> t, Frame f)
        {
            int a = 1;
            if (a < t.Count && (t[a].Is("DISTINCT") || t[a].Is("ALL"))) a++;
            if (a < t.Count && t[a].Is("TOP")) { a++; if (t[a].IsOp("(")) a = Lexer.Close(t, a) + 1; else a++; }
            var tr = new Translator(this, f);
            if (a + 1 < t.Count && t[a].K == TK.Var && t[a + 1].IsOp("="))
            {
                // SELECT @v = 表达式, … 赋值
                int d = 0, e = a;
                for (; e < t.Count; e++)
                {
                    if (t[e].IsOp("(")) d++; else if (t[e].IsOp(")")) d--;
                    else if (d == 0 && t[e].K == TK.Word && (t[e].Is("FROM") || t[e].Is("WHERE") || t[e].Is("GROUP") || t[e].Is("ORDER") || t[e].Is("HAVING") || t[e].Is("UNION"))) break;
                }
                var targets = new List<string>();
                var nt = t.GetRange(0, a);
                foreach (var (p, q) in Lexer.SplitCommas(t, a, e))
                {
                    if (t[p].K != TK.Var || !t[p + 1].IsOp("=")) throw new TsqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
                    targets.Add(t[p].T);
                    if (nt.Count > a) nt.Add(new Tok(TK.Op, ","));
                    nt.AddRange(t.GetRange(p + 2, q - p - 2));
                }
                nt.AddRange(t.GetRange(e, t.Count - e));
                var rs = Db.Run(this, tr.Statement(nt), out _, false);
                if (rs.Rows.Count > 0)
                {
                    var last = rs.Rows[rs.Rows.Count - 1];
                    for (int i = 0; i < targets.Count; i++)
                    {
                        if (!f.Vars.TryGetValue(targets[i], out var v)) throw new TsqlError(137, "Must declare the scalar variable \"" + targets[i] + "\".");
                        v.Value = Coerce(last[i], v.Type);
                    }
                }
                RowCount = rs.Rows.Count;
                Out.Done(null, 0, f.InProc);
                return;
            }
            string sql = tr.Statement(t);
            var r = Db.Run(this, sql, out long ch, true, tr.Hints);
            if (r == null) { RowCount = ch; Out.Done(NoCount ? (long?)null : ch, 0xC3, f.InProc); return; } // SELECT … INTO
            if (RowCountLimit > 0 && r.Rows.Count > RowCountLimit) r.Rows.RemoveRange(RowCountLimit, r.Rows.Count - RowCountLimit);
            RowCount = r.Rows.Count;
            Out.Rows(r, f.InProc);
        }

        void Dml(List<Tok> t, Frame f, ushort cmd)
        {
            string sql = new Translator(this, f).Statement(t);
            var rs = Db.Run(this, sql, out long ch, true);
            if (rs != null) { RowCount = rs.Rows.Count; Out.Rows(rs, f.InProc); return; }
            RowCount = ch;
            Out.Done(NoCount ? (long?)null : ch, cmd, f.InProc);
        }

        void Raise(List<Tok> t, Frame f)
        {
            string msg; int num = 50000, sev = 16;
            if (t[0].Is("THROW"))
            {
                if (t.Count == 1) throw f.LastError ?? new TsqlError(50000, "THROW without an active error.");
                var args = Lexer.SplitCommas(t, 1, t.Count);
                num = Convert.ToInt32(Eval(t.GetRange(args[0].Item1, args[0].Item2 - args[0].Item1), f));
                msg = Convert.ToString(Eval(t.GetRange(args[1].Item1, args[1].Item2 - args[1].Item1), f), CultureInfo.InvariantCulture);
            }
            else
            {
                int o = 1; if (t[o].IsOp("(")) o++;
                int c = t[1].IsOp("(") ? Lexer.Close(t, 1) : t.Count;
                var args = Lexer.SplitCommas(t, o, c);
                msg = Convert.ToString(Eval(t.GetRange(args[0].Item1, args[0].Item2 - args[0].Item1), f), CultureInfo.InvariantCulture);
                if (args.Count > 1) sev = Convert.ToInt32(Eval(t.GetRange(args[1].Item1, args[1].Item2 - args[1].Item1), f));
                var extra = args.Skip(3).Select(r => Eval(t.GetRange(r.Item1, r.Item2 - r.Item1), f)).ToArray();
                int ai = 0;
                msg = System.Text.RegularExpressions.Regex.Replace(msg, @"%[-+ 0#]*\d*(?:\.\d+)?[dsiuxX]", m => ai < extra.Length ? Convert.ToString(extra[ai++], CultureInfo.InvariantCulture) : m.Value);
            }
            if (sev <= 10) { Out.Done(null, 0, f.InProc); return; }
            throw new TsqlError(num, msg, Math.Min(sev, 16));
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
                var nf = new Frame { InProc = f.InProc, Depth = f.Depth };
                try { RunAll(Parser.Parse(sql), nf); } finally { Cur = f; }
                return;
            }
            string retVar = null;
            if (a + 1 < t.Count && t[a].K == TK.Var && t[a + 1].IsOp("=")) { retVar = t[a].T; a += 2; }
            int ne = a;
            while (ne + 1 < t.Count && t[ne + 1].IsOp(".")) ne += 2;
            string name = t[ne].K == TK.Var ? Convert.ToString(GetVar(t[ne].T)) : t[ne].T;
            var args = new List<RpcArg>();
            var outMap = new Dictionary<RpcArg, string>();
            foreach (var (p0, q0) in Lexer.SplitCommas(t, ne + 1, t.Count))
            {
                int p = p0, q = q0;
                var arg = new RpcArg();
                if (t[p].K == TK.Var && p + 1 < q && t[p + 1].IsOp("=")) { arg.Name = t[p].T; p += 2; }
                if (q - 1 > p && (t[q - 1].Is("OUTPUT") || t[q - 1].Is("OUT"))) { arg.Output = true; q--; }
                if (q - p == 1 && t[p].Is("DEFAULT")) arg.IsDefault = true;
                else if (q - p == 1 && t[p].K == TK.Word && !t[p].Is("NULL")) arg.Value = t[p].T;
                else arg.Value = Eval(t.GetRange(p, q - p), f);
                if (arg.Output && t[p].K == TK.Var) outMap[arg] = t[p].T;
                args.Add(arg);
            }
            string n = Db.BareName(name);
            long ret = 0;
            if (n.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var nf = ExecuteSql(args, f.Depth + 1);
                foreach (var kv in outMap) if (kv.Key.Name != null && nf.Vars.TryGetValue(kv.Key.Name, out var ov)) f.Vars[kv.Value].Value = Coerce(ov.Value, f.Vars[kv.Value].Type);
                Cur = f;
            }
            else if (!SystemProc(n, args.Select(x => x.Value).ToList(), f.InProc))
            {
                var (r, fr, def) = CallProc(n, args, f.Depth + 1);
                Cur = f;
                ret = r;
                foreach (var kv in outMap)
                {
                    var pd = kv.Key.Name != null ? def.Params.FirstOrDefault(x => x.Name.Equals(kv.Key.Name, StringComparison.OrdinalIgnoreCase)) : def.Params.ElementAtOrDefault(args.IndexOf(kv.Key));
                    if (pd != null && f.Vars.TryGetValue(kv.Value, out var v)) v.Value = Coerce(fr.Vars[pd.Name].Value, v.Type);
                }
            }
            if (retVar != null && f.Vars.TryGetValue(retVar, out var rv)) rv.Value = ret;
        }

        /// <summary>sp_executesql：参数 0 为语句，1 为参数声明，其后为参数值</summary>
        Frame ExecuteSql(List<RpcArg> args, int depth)
        {
            if (args.Count == 0) throw new TsqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
            string stmt = Convert.ToString(args[0].Value) ?? "";
            var f = new Frame { InProc = true, Depth = depth };
            if (args.Count > 1 && args[1].Value is string decl && decl.Trim() != "")
            {
                var dt = Lexer.Lex(decl);
                var outs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                Declare(dt, 0, dt.Count, f, outs);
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
            return f;
        }

        (int, Frame, ProcDef) CallProc(string name, List<RpcArg> args, int depth)
        {
            if (depth > 32) throw new TsqlError(217, "Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32).");
            string text = null;
            Db.Each(Conn.Handle, "SELECT text FROM __procs WHERE name=?1", r => text = r[0], name);
            if (text == null) throw new TsqlError(2812, "Could not find stored procedure '" + name + "'.");
            var def = procCache.GetOrAdd(text, Parser.Proc);
            var f = new Frame { InProc = true, Depth = depth };
            int pos = 0;
            foreach (var a in args.Where(x => x.Name != null))
                if (!def.Params.Any(pd => pd.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new TsqlError(8145, a.Name + " is not a parameter for procedure " + def.Name + ".");
            foreach (var pd in def.Params)
            {
                var a = args.FirstOrDefault(x => x.Name != null && x.Name.Equals(pd.Name, StringComparison.OrdinalIgnoreCase));
                if (a == null && pos < args.Count && string.IsNullOrEmpty(args[pos].Name)) a = args[pos];
                pos++;
                object v;
                if (a != null && !a.IsDefault) v = a.Value;
                else if (pd.HasDefault) v = pd.Default;
                else throw new TsqlError(201, "Procedure or function '" + def.Name + "' expects parameter '" + pd.Name + "', which was not supplied.");
                f.Vars[pd.Name] = new Var(pd.Type, Coerce(v, pd.Type));
            }
            bool nc = NoCount;
            var saved = Cur;
            try { RunAll(def.Body, f); }
            finally { NoCount = nc; Cur = saved; }
            return ((int)(f.Return ?? 0), f, def);
        }

        void CreateProc(string text)
        {
            var def = Parser.Proc(text);
            var tk = Lexer.Lex(text);
            bool alter = tk[0].Is("ALTER") || tk[1].Is("OR");
            string name = def.Name;
            bool exists = false;
            Db.Each(Conn.Handle, "SELECT 1 FROM sysobjects WHERE lower(name)=lower(?1)", r => exists = true, name);
            if (exists && !alter) throw new TsqlError(2714, "There is already an object named '" + name + "' in the database.");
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
