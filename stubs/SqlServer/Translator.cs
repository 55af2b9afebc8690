// SQL Server 替身：把一条 T-SQL 语句改写成 SQLite 语句（字符串 +、日期字面量、别名 =、TOP、程序用到的函数、CREATE TABLE 列定义）
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    /// <summary>把一条 T-SQL 语句（记号）改写成 SQLite 语句</summary>
    sealed class Translator
    {
        readonly Session s;
        readonly Frame f;
        List<Tok> t;
        Dictionary<string, HashSet<string>> cat;

        public Translator(Session session, Frame frame) { s = session; f = frame; }

        static readonly HashSet<string> TextFuncs = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "LEFT", "OBJECT_NAME" };
        static readonly HashSet<string> ListEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION" };

        /// <summary>普通语句（SELECT/INSERT/UPDATE/DELETE）</summary>
        public string Statement(List<Tok> src)
        {
            Prepare(src);
            Hints = t[0].Is("SELECT") ? ColumnHints() : null;
            Rest();
            return Lexer.Emit(t);
        }

        /// <summary>顶层 SELECT 各列的类型提示与是否无名（列表含 * 时为 null）</summary>
        public ColHint[] Hints;

        ColHint[] ColumnHints()
        {
            var (a, e) = SelectList(0);
            var items = Lexer.SplitCommas(t, a, e);
            var r = new ColHint[items.Count];
            for (int k = 0; k < items.Count; k++)
            {
                var (p, q) = items[k];
                if (t.Skip(p).Take(q - p).Any(x => x.IsOp("*") ) && (q - p == 1 || t[q - 2].IsOp("."))) return null;
                bool aliased = (q - p >= 3 && (t[p].IsIdent || t[p].IsStr) && t[p + 1].IsOp("=")) || (q - p >= 2 && (t[q - 1].IsIdent || t[q - 1].IsStr) && !t[q - 2].IsOp("."));
                int x0 = q - p >= 3 && t[p + 1].IsOp("=") && !t[p].IsStr ? p + 2 : p;
                bool col = true;
                for (int m = p; m < q; m++) if (!(t[m].IsIdent || t[m].IsOp("."))) col = false;
                r[k] = new ColHint { NoName = !aliased && !col, Kind = TextRight(x0) ? "text" : null };
            }
            return r;
        }

        /// <summary>表达式（用于 SET/IF 等）</summary>
        public string Expr(List<Tok> src)
        {
            Prepare(src);
            Rest();
            return Lexer.Emit(t);
        }

        void Prepare(List<Tok> src)
        {
            t = new List<Tok>(src);
            cat = Db.Catalog(s);
            StripSchema();
            if (t.Any(x => x.IsIdent && x.T.Equals("sysindexes", StringComparison.OrdinalIgnoreCase))) s.RefreshSysindexes();
        }

        void Rest()
        {
            Plus();
            Dates();
            Aliases();
            Top();
            Functions();
        }

        static Tok W(string w) => new Tok(TK.Word, w);
        static Tok O(string o) => new Tok(TK.Op, o);
        static Tok S(string v) => new Tok(TK.Str, v);

        #region 架构前缀

        void StripSchema()
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].IsIdent && i + 1 < t.Count && t[i + 1].IsOp(".") && t[i].T.Equals("dbo", StringComparison.OrdinalIgnoreCase))
                {
                    int st = i;
                    if (st >= 2 && t[st - 1].IsOp(".") && t[st - 2].IsIdent) st -= 2;
                    t.RemoveRange(st, i + 2 - st); i = st - 1;
                }
            }
        }

        static bool IsFuncName(Tok w) => !(w.Is("FROM") || w.Is("JOIN") || w.Is("AS") || w.Is("ON") || w.Is("WHERE") || w.Is("AND") || w.Is("OR"));

        #endregion

        #region + 字符串连接

        void Plus()
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsOp("+")) continue;
                // Unlike SQL Server, where '1' + 2 converts the string by type precedence and
                // gives 3, any + with a side judged text here becomes ||, so the same expression
                // gives '12'. When neither side is judged text, + stays numeric addition.
                if (TextLeft(i - 1) || TextRight(i + 1)) t[i] = O("||");
            }
        }

        bool TextRight(int j)
        {
            if (j < 0 || j >= t.Count) return false;
            var k = t[j];
            if (k.IsStr) return true;
            if (k.K == TK.Var) return IsTextVar(k.T);
            if (k.IsOp("(")) return TextRight(j + 1) || (t[j + 1].Is("SELECT") && TextRight(j + 2));
            if (k.K == TK.Word && j + 1 < t.Count && t[j + 1].IsOp("(")) return TextFunc(j);
            if (k.IsIdent)
            {
                while (j + 2 < t.Count && t[j + 1].IsOp(".") && t[j + 2].IsIdent) j += 2;
                return IsCol(t[j].T, "text");
            }
            return false;
        }

        bool TextLeft(int j)
        {
            if (j < 0) return false;
            var k = t[j];
            if (j > 0 && t[j - 1].IsOp("||")) return true;
            if (k.IsStr) return true;
            if (k.K == TK.Var) return IsTextVar(k.T);
            if (k.IsOp(")"))
            {
                int d = 0, o = j;
                for (; o >= 0; o--) { if (t[o].IsOp(")")) d++; else if (t[o].IsOp("(")) { d--; if (d == 0) break; } }
                if (o > 0 && t[o - 1].K == TK.Word && IsFuncName(t[o - 1])) return TextFunc(o - 1);
                return TextRight(o);
            }
            if (k.IsIdent) return IsCol(k.T, "text");
            return false;
        }

        bool TextFunc(int j)
        {
            string n = t[j].T.ToUpperInvariant();
            if (n == "CONVERT") return j + 2 < t.Count && IsTextType(t[j + 2].T);
            if (n == "MAX" || n == "MIN") return TextRight(j + 2);
            return TextFuncs.Contains(n);
        }

        static bool IsTextType(string n) => Db.Kind(n) == "text";

        bool IsTextVar(string name) => f.Vars.TryGetValue(name, out var v) && v.Type != null && Db.Kind(v.Type) == "text";

        bool IsCol(string name, string kind) => cat.TryGetValue(name, out var set) && set.Count > 0 && set.All(x => x == kind);

        #endregion

        #region 日期字面量

        static bool IsCmp(Tok k) => k.K == TK.Op && (k.T == "=" || k.T == "<" || k.T == ">" || k.T == "<=" || k.T == ">=" || k.T == "<>" || k.T == "!=");

        bool IsDateSide(Tok k) => (k.IsIdent && IsCol(k.T, "date")) || (k.K == TK.Var && f.Vars.TryGetValue(k.T, out var v) && v.Type != null && Db.Kind(v.Type) == "date");

        void Dates()
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].IsStr || !System.Text.RegularExpressions.Regex.IsMatch(t[i].T, @"^\s*\d")) continue;
                bool date = (i >= 2 && IsCmp(t[i - 1]) && IsDateSide(t[i - 2])) || (i + 2 < t.Count && IsCmp(t[i + 1]) && IsDateSide(t[i + 2]));
                if (!date) continue;
                string n = Db.NormalizeDate(t[i].T);
                if (n != null) t[i] = S(n);
            }
        }

        #endregion

        #region SELECT 列表: 别名 = 表达式、TOP

        /// <summary>SELECT 列表的 [起, 止)；j 为 SELECT 下标</summary>
        (int, int) SelectList(int j)
        {
            int a = j + 1;
            if (a < t.Count && t[a].Is("TOP")) a += 2;
            int d = 0, e = a;
            for (; e < t.Count; e++)
            {
                if (t[e].IsOp("(")) d++;
                else if (t[e].IsOp(")")) { if (d == 0) break; d--; }
                else if (d == 0 && (t[e].IsOp(";") || (t[e].K == TK.Word && ListEnd.Contains(t[e].T)))) break;
            }
            return (a, e);
        }

        void Aliases()
        {
            for (int j = t.Count - 1; j >= 0; j--)
            {
                if (!t[j].Is("SELECT")) continue;
                var (a, e) = SelectList(j);
                var items = Lexer.SplitCommas(t, a, e);
                for (int k = items.Count - 1; k >= 0; k--)
                {
                    var (p, q) = items[k];
                    if (q - p >= 3 && (t[p].IsIdent || t[p].IsStr) && t[p + 1].IsOp("="))
                    {
                        var alias = new Tok(TK.QIdent, t[p].T);
                        t.Insert(q, alias); t.Insert(q, W("AS"));
                        t.RemoveRange(p, 2);
                    }
                }
            }
        }

        void Top()
        {
            for (int j = t.Count - 1; j >= 0; j--)
            {
                if (!t[j].Is("SELECT")) continue;
                int a = j + 1;
                if (a >= t.Count || !t[a].Is("TOP")) continue;
                var n = t[a + 1];
                t.RemoveRange(a, 2);
                int d = 0, e = j + 1;
                for (; e < t.Count; e++)
                {
                    if (t[e].IsOp("(")) d++;
                    else if (t[e].IsOp(")")) { if (d == 0) break; d--; }
                    else if (d == 0 && (t[e].IsOp(";") || t[e].Is("UNION"))) break;
                }
                t.InsertRange(e, new[] { W("LIMIT"), n });
            }
        }

        #endregion

        #region 函数

        void Functions()
        {
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (k.K != TK.Word || i + 1 >= t.Count || !t[i + 1].IsOp("(")) continue;
                int c0 = Lexer.Close(t, i + 1);
                switch (k.Up)
                {
                    case "GETDATE":
                        // SQLite's datetime text carries whole seconds only, while SQL Server's
                        // GETDATE returns a datetime with fractions of a second.
                        t.RemoveRange(i, c0 - i + 1); t.Insert(i, W("datetime('now','localtime')")); break;
                    case "SCOPE_IDENTITY":
                        t.RemoveRange(i, c0 - i + 1); t.Insert(i, W("last_insert_rowid()")); break;
                    case "OBJECT_ID": t[i] = W("tsql_object_id"); break;
                    case "OBJECTPROPERTY": t[i] = W("tsql_objectproperty"); break;
                    // Only the function name is dropped, so OBJECT_NAME(x) yields x itself, unlike
                    // SQL Server, which looks up the name that belongs to an object id.
                    case "OBJECT_NAME": t.RemoveAt(i); i--; break;
                    case "LEFT":
                        {
                            var args = Lexer.SplitCommas(t, i + 2, c0);
                            t[i] = W("substr");
                            if (args.Count == 2) t.InsertRange(args[1].Item1, new[] { new Tok(TK.Num, "1"), O(",") });
                            break;
                        }
                    case "DATEDIFF":
                        t[i] = W("tsql_datediff");
                        if (t[i + 2].IsIdent || t[i + 2].IsStr) t[i + 2] = S(t[i + 2].T);
                        break;
                    case "CONVERT":
                        {
                            var args = Lexer.SplitCommas(t, i + 2, c0);
                            string type = TypeText(args[0].Item1, args[0].Item2);
                            t.RemoveRange(args[0].Item1, args[0].Item2 - args[0].Item1);
                            t.Insert(args[0].Item1, S(type));
                            t[i] = W("tsql_convert");
                            break;
                        }
                }
            }
        }

        string TypeText(int a, int b) => string.Concat(t.Skip(a).Take(b - a).Select(x => x.T)).ToLowerInvariant();

        #endregion

        #region DDL

        static bool IsTextDecl(string decl) => Db.Kind(decl) == "text";

        /// <summary>CREATE TABLE（T-SQL）→ SQLite</summary>
        public string CreateTable(List<Tok> src)
        {
            Prepare(src);
            string table = t[2].T;
            int o = 3;
            if (!t[o].IsOp("(")) throw new TsqlError(102, "Incorrect syntax near '" + t[o].T + "'.");
            var cols = Lexer.SplitCommas(t, o + 1, Lexer.Close(t, o)).Select(r => ColumnDef(r.Item1, r.Item2));
            return "CREATE TABLE " + Q(table) + " (" + string.Join(", ", cols) + ")";
        }

        static string Q(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";

        /// <summary>一个列定义 [a,b)</summary>
        public string ColumnDef(int a, int b)
        {
            string name = t[a].T;
            int i = a + 1;
            string decl = "";
            if (i < b && t[i].IsIdent && !IsAttr(t[i]))
            {
                decl = t[i].T.ToLowerInvariant(); i++;
                if (i < b && t[i].IsOp("(")) { int c = Lexer.Close(t, i); decl += "(" + string.Concat(t.Skip(i + 1).Take(c - i - 1).Select(x => x.T)) + ")"; i = c + 1; }
            }
            bool identity = false, notNull = false, pk = false;
            string dflt = null;
            while (i < b)
            {
                var k = t[i];
                if (k.Is("IDENTITY"))
                {
                    identity = true; i++;
                    // The seed and increment of IDENTITY(seed, increment) are skipped here, though
                    // SQL Server honours them. The AUTOINCREMENT column built below starts at 1
                    // and steps by 1.
                    if (i < b && t[i].IsOp("(")) i = Lexer.Close(t, i) + 1;
                }
                else if (k.Is("NOT") && i + 1 < b && t[i + 1].Is("NULL")) { notNull = true; i += 2; }
                else if (k.Is("PRIMARY")) { pk = true; i += 2; }
                else if (k.Is("DEFAULT"))
                {
                    int e = i + 1;
                    while (e < b && !IsAttr(t[e])) { if (t[e].IsOp("(")) e = Lexer.Close(t, e); e++; }
                    dflt = DefaultExpr(i + 1, e);
                    i = e;
                }
                else i++;
            }
            if (identity) return Q(name) + " INTEGER PRIMARY KEY AUTOINCREMENT";
            var sb = new System.Text.StringBuilder(Q(name));
            if (decl != "") sb.Append(' ').Append(decl);
            if (IsTextDecl(decl)) sb.Append(" COLLATE TSQL");
            if (notNull) sb.Append(" NOT NULL");
            if (dflt != null) sb.Append(" DEFAULT (").Append(dflt).Append(')');
            if (pk) sb.Append(" PRIMARY KEY");
            return sb.ToString();
        }

        static bool IsAttr(Tok k) => k.K == TK.Word && (k.Is("IDENTITY") || k.Is("NOT") || k.Is("NULL") || k.Is("PRIMARY") || k.Is("DEFAULT"));

        /// <summary>默认值表达式 [a,b)，译为 SQLite</summary>
        public string DefaultExpr(int a, int b)
        {
            var saved = t;
            t = t.GetRange(a, b - a);
            Rest();
            string r = Lexer.Emit(t);
            t = saved;
            return r;
        }

        /// <summary>Prepare 过的记号（ALTER TABLE、CREATE INDEX 用）</summary>
        public List<Tok> Tokens => t;
        public void Load(List<Tok> src) => Prepare(src);

        #endregion
    }
}
