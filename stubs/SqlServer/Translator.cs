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

        static readonly HashSet<string> TextFuncs = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "LTRIM", "RTRIM", "TRIM", "UPPER", "LOWER", "SUBSTRING", "LEFT", "RIGHT", "REPLACE", "STR", "CHAR", "NCHAR", "SPACE", "REPLICATE",
            "DB_NAME", "REVERSE", "STUFF", "QUOTENAME", "CONCAT", "DATENAME", "OBJECT_NAME", "USER_NAME", "SUSER_SNAME", "HOST_NAME", "APP_NAME", "NEWID", "FORMAT" };
        static readonly HashSet<string> TableHints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "NOLOCK", "READUNCOMMITTED", "READCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "NOWAIT", "TABLOCK", "TABLOCKX", "PAGLOCK", "READPAST", "XLOCK", "INDEX", "SERIALIZABLE", "REPEATABLEREAD" };
        static readonly HashSet<string> ListEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "FROM", "INTO", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "FOR", "OPTION" };

        /// <summary>普通语句（SELECT/INSERT/UPDATE/DELETE/WITH …）</summary>
        public string Statement(List<Tok> src)
        {
            Prepare(src);
            if (t.Count > 1 && t[0].Is("INSERT") && !t[1].Is("INTO")) t.Insert(1, W("INTO"));
            if (t.Count > 1 && t[0].Is("DELETE") && !t[1].Is("FROM")) t.Insert(1, W("FROM"));
            InsertDates();
            Hints = t[0].Is("SELECT") ? ColumnHints() : null;
            SelectInto();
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
                r[k] = new ColHint { NoName = !aliased && !col, Kind = TextRight(x0) && !DateRight(x0) ? "text" : DateRight(x0) ? "date" : null };
            }
            return r;
        }

        bool DateRight(int j)
        {
            if (j >= t.Count) return false;
            var k = t[j];
            if (k.K == TK.Var) return f.Vars.TryGetValue(k.T, out var v) && v.Type != null && Db.Kind(v.Type) == "date";
            if (k.K == TK.Word && j + 1 < t.Count && t[j + 1].IsOp("("))
            {
                switch (k.Up)
                {
                    case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": case "DATEADD": return true;
                    case "CONVERT": return j + 2 < t.Count && Db.Kind(t[j + 2].T) == "date";
                    case "CAST":
                        int c = Lexer.Close(t, j + 1);
                        for (int m = c - 1; m > j; m--) if (t[m].Is("AS")) return Db.Kind(t[m + 1].T) == "date";
                        return false;
                    case "MAX": case "MIN": case "ISNULL": case "COALESCE": return DateRight(j + 2);
                }
                return false;
            }
            if (k.Is("CURRENT_TIMESTAMP")) return true;
            if (k.IsIdent)
            {
                while (j + 2 < t.Count && t[j + 1].IsOp(".") && t[j + 2].IsIdent) j += 2;
                return IsCol(t[j].T, "date");
            }
            return false;
        }

        /// <summary>表达式（用于 SET/IF/RETURN 等）</summary>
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

        #region 架构前缀、表提示、系统视图

        void StripSchema()
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].IsIdent && i + 1 < t.Count && t[i + 1].IsOp("."))
                {
                    if (t[i].T.Equals("dbo", StringComparison.OrdinalIgnoreCase))
                    {
                        int st = i;
                        if (st >= 2 && t[st - 1].IsOp(".") && t[st - 2].IsIdent) st -= 2;
                        t.RemoveRange(st, i + 2 - st); i = st - 1; continue;
                    }
                    if (i + 2 < t.Count && t[i + 2].IsOp(".")) { t.RemoveRange(i, 3); i--; continue; } // db..table
                    if (i + 2 < t.Count && t[i + 2].IsIdent && (t[i].T.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase) || t[i].T.Equals("sys", StringComparison.OrdinalIgnoreCase)))
                    {
                        string v = t[i].T.ToLowerInvariant() + "_" + t[i + 2].T.ToLowerInvariant();
                        s.EnsureSysView(v);
                        t[i] = new Tok(TK.QIdent, v); t.RemoveRange(i + 1, 2); continue;
                    }
                }
                // 表提示 WITH (NOLOCK) / (NOLOCK)
                if (t[i].IsOp("(") && i + 1 < t.Count && t[i + 1].K == TK.Word && TableHints.Contains(t[i + 1].T) && (!t[i + 1].Is("INDEX") || (i > 0 && t[i - 1].Is("WITH"))))
                {
                    int c = Lexer.Close(t, i);
                    int st = i > 0 && t[i - 1].Is("WITH") ? i - 1 : i;
                    t.RemoveRange(st, c + 1 - st); i = st - 1;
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
            if (n == "CAST")
            {
                int c = Lexer.Close(t, j + 1);
                for (int k = c - 1; k > j; k--) if (t[k].Is("AS")) return IsTextType(t[k + 1].T);
                return false;
            }
            if (n == "ISNULL" || n == "COALESCE" || n == "NULLIF" || n == "MAX" || n == "MIN") return TextRight(j + 2);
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
                bool date = (i >= 2 && IsCmp(t[i - 1]) && IsDateSide(t[i - 2])) || (i + 2 < t.Count && IsCmp(t[i + 1]) && IsDateSide(t[i + 2]))
                    || (i >= 2 && t[i - 1].Is("BETWEEN") && IsDateSide(t[i - 2])) || (i >= 4 && t[i - 1].Is("AND") && t[i - 3].Is("BETWEEN") && IsDateSide(t[i - 4]));
                if (!date) continue;
                string n = Db.NormalizeDate(t[i].T);
                if (n != null) t[i] = S(n);
            }
        }

        /// <summary>INSERT … (列) VALUES (…) 中写入日期列的字符串</summary>
        void InsertDates()
        {
            if (!t[0].Is("INSERT")) return;
            int o = t.FindIndex(x => x.IsOp("("));
            int v = t.FindIndex(x => x.Is("VALUES"));
            if (o < 0 || v < o) return;
            var cols = Lexer.SplitCommas(t, o + 1, Lexer.Close(t, o)).Select(r => t[r.Item1]).ToList();
            for (int p = v + 1; p < t.Count && t[p].IsOp("("); )
            {
                int c = Lexer.Close(t, p);
                var vals = Lexer.SplitCommas(t, p + 1, c);
                for (int k = 0; k < vals.Count && k < cols.Count; k++)
                {
                    var (a, b) = vals[k];
                    if (b == a + 1 && t[a].IsStr && IsCol(cols[k].T, "date") && Db.NormalizeDate(t[a].T) is string n) t[a] = S(n);
                }
                p = c + 1;
                if (p < t.Count && t[p].IsOp(",")) p++; else break;
            }
        }

        #endregion

        #region SELECT 列表: 别名 = 表达式、TOP、INTO

        /// <summary>SELECT 列表的 [起, 止)；j 为 SELECT 下标</summary>
        (int, int) SelectList(int j)
        {
            int a = j + 1;
            if (a < t.Count && (t[a].Is("DISTINCT") || t[a].Is("ALL"))) a++;
            if (a < t.Count && t[a].Is("TOP"))
            {
                a++;
                if (a < t.Count && t[a].IsOp("(")) a = Lexer.Close(t, a) + 1; else a++;
                if (a < t.Count && t[a].Is("PERCENT")) a++;
                if (a + 1 < t.Count && t[a].Is("WITH") && t[a + 1].Is("TIES")) a += 2;
            }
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
                if (a < t.Count && (t[a].Is("DISTINCT") || t[a].Is("ALL"))) a++;
                if (a >= t.Count || !t[a].Is("TOP")) continue;
                int b = a + 1;
                List<Tok> n;
                if (t[b].IsOp("(")) { int c = Lexer.Close(t, b); n = t.GetRange(b, c - b + 1); b = c + 1; }
                else { n = t.GetRange(b, 1); b++; }
                bool percent = false;
                if (b < t.Count && t[b].Is("PERCENT")) { percent = true; b++; }
                if (b + 1 < t.Count && t[b].Is("WITH") && t[b + 1].Is("TIES")) b += 2;
                t.RemoveRange(a, b - a);
                if (percent) continue;
                int d = 0, e = j + 1;
                for (; e < t.Count; e++)
                {
                    if (t[e].IsOp("(")) d++;
                    else if (t[e].IsOp(")")) { if (d == 0) break; d--; }
                    else if (d == 0 && (t[e].IsOp(";") || t[e].Is("UNION") || t[e].Is("EXCEPT") || t[e].Is("INTERSECT"))) break;
                }
                var lim = new List<Tok> { W("LIMIT") };
                lim.AddRange(n);
                t.InsertRange(e, lim);
            }
        }

        /// <summary>SELECT … INTO 表 FROM … → CREATE TABLE 表 AS SELECT …</summary>
        void SelectInto()
        {
            if (!t[0].Is("SELECT")) return;
            var (a, e) = SelectList(0);
            if (e >= t.Count || !t[e].Is("INTO")) return;
            var name = t[e + 1];
            t.RemoveRange(e, 2);
            t.InsertRange(0, new[] { W("CREATE"), W(name.T.StartsWith("#") ? "TEMP TABLE" : "TABLE"), name, W("AS") });
        }

        #endregion

        #region 函数、全局变量、关键字

        void Functions()
        {
            for (int i = 0; i < t.Count; i++)
            {
                var k = t[i];
                if (k.K == TK.Var && k.T.StartsWith("@@"))
                {
                    t[i] = GlobalVar(k.T.Substring(2).ToUpperInvariant());
                    continue;
                }
                if (k.Is("CURRENT_TIMESTAMP") && !(i + 1 < t.Count && t[i + 1].IsOp("(")))
                {
                    t[i] = W("datetime('now','localtime')"); continue;
                }
                if (k.Is("COLLATE") && i + 1 < t.Count)
                {
                    string c = t[i + 1].T.ToUpperInvariant();
                    t[i + 1] = W(c.Contains("_CS") || c.Contains("BIN") ? "BINARY" : "TSQL"); i++; continue;
                }
                if (k.IsOp("!<")) { t[i] = O(">="); continue; }
                if (k.IsOp("!>")) { t[i] = O("<="); continue; }
                if (k.K != TK.Word || i + 1 >= t.Count || !t[i + 1].IsOp("(")) continue;
                int c0 = Lexer.Close(t, i + 1);
                switch (k.Up)
                {
                    case "GETDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP":
                        t.RemoveRange(i, c0 - i + 1); t.Insert(i, W("datetime('now','localtime')")); break;
                    case "GETUTCDATE": case "SYSUTCDATETIME":
                        t.RemoveRange(i, c0 - i + 1); t.Insert(i, W("datetime('now')")); break;
                    case "SCOPE_IDENTITY": case "IDENT_CURRENT":
                        t.RemoveRange(i, c0 - i + 1); t.Insert(i, W("last_insert_rowid()")); break;
                    case "ISNULL": t[i] = W("ifnull"); break;
                    case "LEN": t[i] = W("tsql_len"); break;
                    case "DATALENGTH": t[i] = W("length"); break;
                    case "SUBSTRING": t[i] = W("substr"); break;
                    case "CHARINDEX": t[i] = W("tsql_charindex"); break;
                    case "RIGHT": t[i] = W("tsql_right"); break;
                    case "SPACE": t[i] = W("tsql_space"); break;
                    case "REPLICATE": t[i] = W("tsql_replicate"); break;
                    case "CEILING": t[i] = W("tsql_ceiling"); break;
                    case "ISNUMERIC": t[i] = W("tsql_isnumeric"); break;
                    case "STR": t[i] = W("tsql_str"); break;
                    case "COUNT_BIG": t[i] = W("count"); break;
                    case "OBJECT_ID": t[i] = W("tsql_object_id"); break;
                    case "OBJECTPROPERTY": t[i] = W("tsql_objectproperty"); break;
                    case "OBJECT_NAME": t.RemoveAt(i); i--; break;
                    case "RAND": t.RemoveRange(i, c0 - i + 1); t.Insert(i, W("((abs(random()) % 1000000000) / 1000000000.0)")); break;
                    case "DB_NAME": t.RemoveRange(i, c0 - i + 1); t.Insert(i, S(s.Database)); break;
                    case "USER_NAME": case "SUSER_SNAME": case "SUSER_NAME": t.RemoveRange(i, c0 - i + 1); t.Insert(i, S("dbo")); break;
                    case "HOST_NAME": case "APP_NAME": t.RemoveRange(i, c0 - i + 1); t.Insert(i, S("localhost")); break;
                    case "ERROR_MESSAGE": t.RemoveRange(i, c0 - i + 1); t.Insert(i, S(f.LastError?.Message ?? "")); break;
                    case "ERROR_NUMBER": t.RemoveRange(i, c0 - i + 1); t.Insert(i, new Tok(TK.Num, (f.LastError?.Number ?? 0).ToString())); break;
                    case "LEFT":
                        {
                            var args = Lexer.SplitCommas(t, i + 2, c0);
                            t[i] = W("substr");
                            if (args.Count == 2) t.InsertRange(args[1].Item1, new[] { new Tok(TK.Num, "1"), O(",") });
                            break;
                        }
                    case "DATEDIFF": case "DATEADD": case "DATEPART": case "DATENAME":
                        t[i] = W(k.Up == "DATENAME" ? "tsql_datepart" : "tsql_" + k.T.ToLowerInvariant());
                        if (t[i + 2].IsIdent || t[i + 2].IsStr) t[i + 2] = S(t[i + 2].T);
                        break;
                    case "YEAR": case "MONTH": case "DAY":
                        t.InsertRange(i + 2, new[] { S(k.T.ToLowerInvariant()), O(",") });
                        t[i] = W("tsql_datepart"); break;
                    case "CONVERT":
                        {
                            var args = Lexer.SplitCommas(t, i + 2, c0);
                            string type = TypeText(args[0].Item1, args[0].Item2);
                            t.RemoveRange(args[0].Item1, args[0].Item2 - args[0].Item1);
                            t.Insert(args[0].Item1, S(type));
                            t[i] = W("tsql_convert");
                            break;
                        }
                    case "CAST":
                        {
                            int asAt = -1, d = 0;
                            for (int m = i + 2; m < c0; m++)
                            {
                                if (t[m].IsOp("(")) d++; else if (t[m].IsOp(")")) d--;
                                else if (d == 0 && t[m].Is("AS")) asAt = m;
                            }
                            if (asAt < 0) break;
                            string type = TypeText(asAt + 1, c0);
                            t.RemoveRange(asAt, c0 - asAt);
                            t.InsertRange(i + 2, new[] { S(type), O(",") });
                            t[i] = W("tsql_convert");
                            break;
                        }
                }
            }
        }

        string TypeText(int a, int b) => string.Concat(t.Skip(a).Take(b - a).Select(x => x.T)).ToLowerInvariant();

        Tok GlobalVar(string n)
        {
            switch (n)
            {
                case "IDENTITY": return W("last_insert_rowid()");
                case "ROWCOUNT": return new Tok(TK.Var, "@__rowcount");
                case "ERROR": return new Tok(TK.Var, "@__error");
                case "TRANCOUNT": return new Tok(TK.Var, "@__trancount");
                case "SPID": return new Tok(TK.Num, s.Spid.ToString());
                case "VERSION": return S("Microsoft SQL Server 2008 R2 (SQLite stand-in " + SQLitePCL.raw.sqlite3_libversion().utf8_to_string() + ")");
                case "SERVERNAME": case "SERVICENAME": return S("FOCUS");
                case "FETCH_STATUS": return new Tok(TK.Num, "-1");
                case "DATEFIRST": return new Tok(TK.Num, "7");
                case "LANGUAGE": return S("us_english");
                case "MAX_PRECISION": return new Tok(TK.Num, "38");
            }
            throw new TsqlError(137, "Must declare the scalar variable \"@@" + n + "\".");
        }

        #endregion

        #region DDL

        static bool IsTextDecl(string decl) => Db.Kind(decl) == "text";

        /// <summary>CREATE TABLE（T-SQL）→ SQLite；返回 SQL，identity 种子经 seed 返回</summary>
        public string CreateTable(List<Tok> src, out string table, out long seed)
        {
            Prepare(src);
            seed = 1;
            int i = 2;
            var nameTok = t[i];
            table = nameTok.T;
            int o = i + 1;
            if (!t[o].IsOp("(")) throw new TsqlError(102, "Incorrect syntax near '" + t[o].T + "'.");
            int c = Lexer.Close(t, o);
            var cols = new List<string>();
            var extra = new List<string>();
            string identity = null;
            List<string> pk = null;
            foreach (var (a0, b) in Lexer.SplitCommas(t, o + 1, c))
            {
                int a = a0;
                if (t[a].Is("CONSTRAINT")) a += 2;
                if (t[a].Is("PRIMARY") || t[a].Is("UNIQUE"))
                {
                    int p = a; while (p < b && !t[p].IsOp("(")) p++;
                    if (p >= b) continue;
                    var names = Lexer.SplitCommas(t, p + 1, Lexer.Close(t, p)).Select(r => t[r.Item1].T).ToList();
                    if (t[a].Is("PRIMARY")) pk = names; else extra.Add("UNIQUE (" + string.Join(", ", names.Select(Q)) + ")");
                    continue;
                }
                if (t[a].Is("FOREIGN") || t[a].Is("CHECK") || t[a].Is("INDEX")) continue;
                var (def, isId, sd, inlinePk) = ColumnDef(a, b);
                if (isId) { identity = t[a].T; seed = sd; }
                cols.Add(def);
            }
            if (pk != null)
            {
                if (identity != null && pk.Count == 1 && pk[0].Equals(identity, StringComparison.OrdinalIgnoreCase)) { }
                else if (identity != null) extra.Add("UNIQUE (" + string.Join(", ", pk.Select(Q)) + ")");
                else extra.Add("PRIMARY KEY (" + string.Join(", ", pk.Select(Q)) + ")");
            }
            bool temp = table.StartsWith("#");
            return "CREATE " + (temp ? "TEMP " : "") + "TABLE " + Q(table) + " (" + string.Join(", ", cols.Concat(extra)) + ")";
        }

        static string Q(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";

        /// <summary>一个列定义 [a,b)</summary>
        public (string, bool, long, bool) ColumnDef(int a, int b)
        {
            string name = t[a].T;
            int i = a + 1;
            string decl = "";
            if (i < b && t[i].IsIdent && !IsAttr(t[i]))
            {
                decl = t[i].T.ToLowerInvariant(); i++;
                if (i < b && t[i].IsOp("(")) { int c = Lexer.Close(t, i); decl += "(" + string.Concat(t.Skip(i + 1).Take(c - i - 1).Select(x => x.T)) + ")"; i = c + 1; }
                if (decl == "sysname") decl = "nvarchar(128)";
            }
            bool identity = false, notNull = false, pk = false, unique = false;
            long seed = 1;
            string dflt = null;
            while (i < b)
            {
                var k = t[i];
                if (k.Is("IDENTITY"))
                {
                    identity = true; i++;
                    if (i < b && t[i].IsOp("(")) { int c = Lexer.Close(t, i); if (t[i + 1].K == TK.Num) seed = long.Parse(t[i + 1].T); i = c + 1; }
                }
                else if (k.Is("NOT") && i + 1 < b && t[i + 1].Is("NULL")) { notNull = true; i += 2; }
                else if (k.Is("NULL")) i++;
                else if (k.Is("CONSTRAINT")) i += 2;
                else if (k.Is("PRIMARY")) { pk = true; i += 2; while (i < b && (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED"))) i++; }
                else if (k.Is("UNIQUE")) { unique = true; i++; while (i < b && (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED"))) i++; }
                else if (k.Is("DEFAULT"))
                {
                    int e = i + 1;
                    while (e < b && !IsAttr(t[e])) { if (t[e].IsOp("(")) e = Lexer.Close(t, e); e++; }
                    dflt = DefaultExpr(i + 1, e);
                    i = e;
                }
                else if (k.Is("COLLATE")) i += 2;
                else if (k.Is("CHECK") || k.Is("REFERENCES"))
                {
                    i++;
                    while (i < b && !IsAttr(t[i])) { if (t[i].IsOp("(")) i = Lexer.Close(t, i); i++; }
                }
                else i++; // ROWGUIDCOL、SPARSE、ON DELETE … 等
            }
            if (identity) return (Q(name) + " INTEGER PRIMARY KEY AUTOINCREMENT", true, seed, true);
            var sb = new System.Text.StringBuilder(Q(name));
            if (decl != "") sb.Append(' ').Append(decl);
            if (IsTextDecl(decl)) sb.Append(" COLLATE TSQL");
            if (notNull) sb.Append(" NOT NULL");
            if (dflt != null) sb.Append(" DEFAULT (").Append(dflt).Append(')');
            if (pk) sb.Append(" PRIMARY KEY");
            if (unique) sb.Append(" UNIQUE");
            return (sb.ToString(), false, seed, pk);
        }

        static bool IsAttr(Tok k) => k.K == TK.Word && (k.Is("IDENTITY") || k.Is("NOT") || k.Is("NULL") || k.Is("CONSTRAINT") || k.Is("PRIMARY") || k.Is("UNIQUE") ||
            k.Is("DEFAULT") || k.Is("COLLATE") || k.Is("CHECK") || k.Is("REFERENCES") || k.Is("ROWGUIDCOL") || k.Is("SPARSE") || k.Is("FOR"));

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

        /// <summary>把已 Prepare 的记号中 [a,b) 的列定义译出（ALTER TABLE ADD 用）</summary>
        public List<Tok> Tokens => t;
        public void Load(List<Tok> src) => Prepare(src);

        #endregion
    }
}
