// SQL Server 替身：SQLite 连接（自定义函数、排序规则、sysobjects/spt_values 视图）、语句执行与结果列的 SQL Server 类型
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn
{
    /// <summary>结果列的 SQL Server 类型</summary>
    enum ST { Int, SmallInt, TinyInt, BigInt, Bit, Float, Real, Decimal, DateTime, NVarChar, VarBinary }

    /// <summary>译者对结果列的提示：类型类别（text/date）与是否为无名表达式列</summary>
    sealed class ColHint { public string Kind; public bool NoName; }

    sealed class Col
    {
        public string Name; public ST Type; public int Scale; public bool Max;
    }

    /// <summary>一个结果集（全部行已读出）</summary>
    sealed class ResultSet
    {
        public List<Col> Cols = new List<Col>();
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>SQLite 连接的打开、自定义函数与排序规则、语句执行、类型换算</summary>
    static class Db
    {
        public static string File;
        public const string DateFmt = "yyyy-MM-dd HH:mm:ss";
        static readonly object catLock = new object();
        static long catVersion = -1;
        static Dictionary<string, HashSet<string>> catalog = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        public static SqliteConnection Open(Session s)
        {
            var c = new SqliteConnection("Data Source=" + File + ";Pooling=False");
            c.Open();
            Exec(c.Handle, "PRAGMA busy_timeout=15000");
            if (ScalarLong(c.Handle, "SELECT count(*) FROM sqlite_master WHERE name='__procs'") == 0)
            {
                Exec(c.Handle, "PRAGMA journal_mode=WAL");
                Exec(c.Handle, "CREATE TABLE IF NOT EXISTS __procs(name TEXT PRIMARY KEY COLLATE NOCASE, text TEXT)");
            }
            c.CreateCollation("TSQL", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
            // Overrides SQLite's two-argument LIKE with T-SQL wildcards, always case-insensitive
            // whatever the collation.
            c.CreateFunction("like", (string p, string v) => p == null || v == null ? (bool?)null : Like(p, v));
            c.CreateFunction("tsql_convert", (string type, object v) => Convert(type, v));
            c.CreateFunction("tsql_datediff", (string u, object a, object b) => DateDiff(u, a, b));
            c.CreateFunction("tsql_object_id", (string n) => ObjectId(s, n));
            c.CreateFunction("tsql_objectproperty", (string id, string p) => ObjectProperty(s, id, p));
            // Object ids here are the object names as text, not integers as in SQL Server. uid and
            // parent_obj are always 0, and names starting with two underscores are hidden.
            Exec(c.Handle, @"CREATE TEMP VIEW sysobjects AS
                SELECT name, name AS id, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type, 0 AS uid, 0 AS parent_obj
                FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND substr(name,1,2)<>'__'
                UNION ALL SELECT name, name, 'P', 'P', 0, 0 FROM main.__procs");
            // Only one row exists, the page-size entry, unlike SQL Server's full spt_values table.
            Exec(c.Handle, "CREATE TEMP VIEW spt_values AS SELECT 1 AS number, 'E' AS type, page_size AS low, page_size AS high, 'PAGE' AS name FROM pragma_page_size()");
            return c;
        }

        public static void Exec(sqlite3 db, string sql)
        {
            int rc = raw.sqlite3_exec(db, sql);
            if (rc != raw.SQLITE_OK) throw new TsqlError(50000, raw.sqlite3_errmsg(db).utf8_to_string());
        }

        #region 执行

        /// <summary>执行一条 SQLite 语句；有结果列时返回结果集</summary>
        public static ResultSet Run(Session s, string sql, out long changes, bool typed, ColHint[] hints = null)
        {
            var db = s.Conn.Handle;
            changes = 0;
            if (s.Trace) Console.Error.WriteLine("[sqlite] " + sql);
            int rc = raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt st, out string tail);
            if (rc != raw.SQLITE_OK) throw SqliteError(db, sql);
            if (st == null) return null;
            try
            {
                int np = raw.sqlite3_bind_parameter_count(st);
                for (int i = 1; i <= np; i++)
                {
                    string name = raw.sqlite3_bind_parameter_name(st, i).utf8_to_string();
                    Bind(st, i, s.GetVar(name));
                }
                int nc = raw.sqlite3_column_count(st);
                ResultSet rs = nc > 0 ? new ResultSet() : null;
                var decl = new string[nc];
                for (int i = 0; i < nc; i++)
                {
                    decl[i] = raw.sqlite3_column_decltype(st, i).utf8_to_string();
                    string name = raw.sqlite3_column_name(st, i).utf8_to_string() ?? "";
                    string origin = raw.sqlite3_column_origin_name(st, i).utf8_to_string();
                    if (hints != null && hints.Length == nc) { if (hints[i].NoName) name = ""; }
                    else if (string.IsNullOrEmpty(origin) && !Regex.IsMatch(name, @"^[\p{L}_#][\p{L}\p{N}_#$@]*$")) name = "";
                    rs.Cols.Add(new Col { Name = name });
                }
                while (true)
                {
                    rc = raw.sqlite3_step(st);
                    if (rc == raw.SQLITE_DONE) break;
                    if (rc != raw.SQLITE_ROW) throw SqliteError(db, sql);
                    if (rs == null) continue;
                    var row = new object[nc];
                    for (int i = 0; i < nc; i++)
                    {
                        switch (raw.sqlite3_column_type(st, i))
                        {
                            case raw.SQLITE_INTEGER: row[i] = raw.sqlite3_column_int64(st, i); break;
                            case raw.SQLITE_FLOAT: row[i] = raw.sqlite3_column_double(st, i); break;
                            case raw.SQLITE_TEXT: row[i] = raw.sqlite3_column_text(st, i).utf8_to_string(); break;
                            case raw.SQLITE_BLOB: row[i] = raw.sqlite3_column_blob(st, i).ToArray(); break;
                            default: row[i] = null; break;
                        }
                    }
                    rs.Rows.Add(row);
                }
                changes = raw.sqlite3_changes(db);
                if (rs != null && typed) Type(rs, decl, hints != null && hints.Length == nc ? hints : null);
                return rs;
            }
            finally { raw.sqlite3_finalize(st); }
        }

        static TsqlError SqliteError(sqlite3 db, string sql)
        {
            string msg = raw.sqlite3_errmsg(db).utf8_to_string();
            int num = 50000;
            if (msg.StartsWith("UNIQUE constraint failed") || msg.StartsWith("PRIMARY KEY")) num = 2627;
            else if (msg.StartsWith("NOT NULL constraint failed")) num = 515;
            else if (msg.StartsWith("no such table")) num = 208;
            else if (msg.StartsWith("no such column")) num = 207;
            else if (msg.Contains("syntax error")) num = 102;
            // Only these SQLite messages map to SQL Server error numbers; others become 50000, and
            // the message text stays SQLite's.
            return new TsqlError(num, msg) { Sql = sql };
        }

        static void Bind(sqlite3_stmt st, int i, object v)
        {
            switch (v)
            {
                case null: raw.sqlite3_bind_null(st, i); break;
                case DBNull _: raw.sqlite3_bind_null(st, i); break;
                case string sv: raw.sqlite3_bind_text(st, i, sv); break;
                case long l: raw.sqlite3_bind_int64(st, i, l); break;
                case int n: raw.sqlite3_bind_int64(st, i, n); break;
                case bool b: raw.sqlite3_bind_int64(st, i, b ? 1 : 0); break;
                case double d: raw.sqlite3_bind_double(st, i, d); break;
                // Whole decimals are bound as integers and others as double, so digits beyond
                // double precision are lost, unlike SQL Server decimal.
                case decimal m: if (m == decimal.Truncate(m) && Math.Abs(m) < long.MaxValue) raw.sqlite3_bind_int64(st, i, (long)m); else raw.sqlite3_bind_double(st, i, (double)m); break;
                // Dates are stored to whole seconds, dropping the milliseconds that SQL Server
                // datetime keeps.
                case DateTime dt: raw.sqlite3_bind_text(st, i, dt.ToString(DateFmt, CultureInfo.InvariantCulture)); break;
                case byte[] bytes: raw.sqlite3_bind_blob(st, i, bytes); break;
                default: raw.sqlite3_bind_text(st, i, System.Convert.ToString(v, CultureInfo.InvariantCulture)); break;
            }
        }

        #endregion

        #region 类型

        /// <summary>按列声明类型（没有时按值）定出每列的 SQL Server 类型，并把值换成相应的 .NET 值</summary>
        static void Type(ResultSet rs, string[] decl, ColHint[] hints)
        {
            for (int i = 0; i < rs.Cols.Count; i++)
            {
                var col = rs.Cols[i];
                var (t, scale) = FromDecl(decl[i]);
                if (t == null && hints?[i].Kind == "text") t = ST.NVarChar;
                // With neither a declared type nor a text hint, the type is guessed from the
                // values, unlike SQL Server's fixed result metadata.
                if (t == null) t = Infer(rs, i);
                col.Type = t.Value; col.Scale = scale;
                // 换值；换不了时改为文本列
                bool ok = true;
                foreach (var r in rs.Rows) if (r[i] != null && ConvertValue(r[i], col) == null) { ok = false; break; }
                // A single value that does not fit turns the whole column into text or binary; for
                // example, 70000 in a smallint column makes the column nvarchar.
                if (!ok) col.Type = AnyBlob(rs, i) ? ST.VarBinary : ST.NVarChar;
                foreach (var r in rs.Rows) if (r[i] != null) r[i] = ConvertValue(r[i], col);
                if (col.Type == ST.NVarChar) col.Max = rs.Rows.Any(r => r[i] is string sv && sv.Length > 4000);
                if (col.Type == ST.VarBinary) col.Max = rs.Rows.Any(r => r[i] is byte[] b && b.Length > 8000);
                // An int column is widened to bigint when a value passes the int range, for
                // example 3000000000.
                if (col.Type == ST.Int && rs.Rows.Any(r => r[i] is long l && (l > int.MaxValue || l < int.MinValue))) col.Type = ST.BigInt;
            }
        }

        static bool AnyBlob(ResultSet rs, int i) => rs.Rows.Any(r => r[i] is byte[]);

        /// <summary>SQL Server 类型名 → 结果类型（不认识时为 null）</summary>
        public static (ST?, int) FromDecl(string d)
        {
            if (string.IsNullOrEmpty(d)) return (null, 0);
            string b = d.ToLowerInvariant().Trim();
            int p = b.IndexOf('(');
            string name = (p < 0 ? b : b.Substring(0, p)).Trim().Trim('[', ']', '"');
            switch (name)
            {
                case "int": case "integer": return (ST.Int, 0);
                case "smallint": return (ST.SmallInt, 0);
                case "tinyint": return (ST.TinyInt, 0);
                case "bigint": return (ST.BigInt, 0);
                case "bit": return (ST.Bit, 0);
                case "float": case "double": return (ST.Float, 0);
                case "real": return (ST.Real, 0);
                case "money": return (ST.Decimal, 4);
                case "smallmoney": return (ST.Decimal, 4);
                case "decimal": case "numeric":
                    var m = Regex.Match(b, @"\(\s*\d+\s*,\s*(\d+)\s*\)");
                    return (ST.Decimal, m.Success ? int.Parse(m.Groups[1].Value) : 0);
                case "datetime": case "smalldatetime": case "date": case "datetime2": return (ST.DateTime, 0);
                // uniqueidentifier, xml and time come back as nvarchar, not as their SQL Server
                // types.
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname": case "xml": case "uniqueidentifier": case "time": return (ST.NVarChar, 0);
                case "binary": case "varbinary": case "image": case "blob": return (ST.VarBinary, 0);
            }
            return (null, 0);
        }

        static ST Infer(ResultSet rs, int i)
        {
            bool any = false, allInt = true, allNum = true, allDate = true, anyBlob = false;
            foreach (var r in rs.Rows)
            {
                var v = r[i]; if (v == null) continue;
                any = true;
                if (!(v is long)) allInt = false;
                if (!(v is long || v is double)) allNum = false;
                if (!(v is string s && IsCanonicalDate(s))) allDate = false;
                if (v is byte[]) anyBlob = true;
            }
            // An all-null column is typed int when it has rows and nvarchar when there are none.
            if (!any) return rs.Rows.Count > 0 ? ST.Int : ST.NVarChar;
            if (allInt) return ST.Int;
            if (allNum) return ST.Float;
            if (allDate) return ST.DateTime;
            if (anyBlob) return ST.VarBinary;
            return ST.NVarChar;
        }

        public static bool IsCanonicalDate(string s) => Regex.IsMatch(s, @"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}(:\d{2}(\.\d+)?)?)?$");

        /// <summary>SQLite 值 → 列类型的 .NET 值；不能换时返回 null</summary>
        static object ConvertValue(object v, Col c)
        {
            try
            {
                switch (c.Type)
                {
                    case ST.Int: case ST.SmallInt: case ST.TinyInt: case ST.BigInt:
                        long l;
                        if (v is long lv) l = lv;
                        else if (v is double dv) { if (dv != Math.Floor(dv)) return null; l = (long)dv; }
                        else if (v is string sv && long.TryParse(sv.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long pl)) l = pl;
                        else return null;
                        if (c.Type == ST.Int) return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                        if (c.Type == ST.SmallInt) return l >= short.MinValue && l <= short.MaxValue ? (object)(short)l : null;
                        if (c.Type == ST.TinyInt) return l >= 0 && l <= 255 ? (object)(byte)l : null;
                        return l;
                    case ST.Bit:
                        if (v is long b) return b != 0;
                        if (v is double bd) return bd != 0;
                        if (v is string bs) { if (bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase)) return true; if (bs == "0" || bs.Equals("false", StringComparison.OrdinalIgnoreCase)) return false; }
                        return null;
                    case ST.Float: case ST.Real:
                        if (v is long || v is double) return System.Convert.ToDouble(v);
                        if (v is string fs && double.TryParse(fs, NumberStyles.Float, CultureInfo.InvariantCulture, out double fd)) return fd;
                        return null;
                    case ST.Decimal:
                        decimal m;
                        if (v is long ml) m = ml;
                        else if (v is double md) m = (decimal)md;
                        else if (v is string ms && decimal.TryParse(ms, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal pm)) m = pm;
                        else return null;
                        return Math.Round(m, c.Scale);
                    case ST.DateTime:
                        return v is string ds ? ParseDate(ds) : null;
                    case ST.NVarChar:
                        if (v is byte[]) return null;
                        return v is double d2 ? d2.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(v, CultureInfo.InvariantCulture);
                    case ST.VarBinary:
                        return v is byte[] ? v : v is string s2 ? Encoding.UTF8.GetBytes(s2) : null;
                }
            }
            catch (OverflowException) { }
            return null;
        }

        static readonly string[] dateFormats = {
            "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy/M/d H:m:s", "yyyy/M/d H:m", "yyyy/M/d", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy-M-d", "yyyy.M.d", "yyyy.M.d H:m:s", "yyyyMMdd", "yyyyMMdd H:m:s",
            "M/d/yyyy h:m:s tt", "M/d/yyyy H:m:s", "M/d/yyyy h:m tt", "M/d/yyyy H:m", "M/d/yyyy", "yyyy/M/d tt h:m:s", "yyyy/M/d h:m:s tt" };

        /// <summary>宽松地解析日期文本（固定格式、不依赖区域）</summary>
        public static object ParseDate(string s)
        {
            // Only the listed formats are accepted, regardless of SQL Server language or
            // DATEFORMAT settings; text matching none of them gives null.
            s = s.Trim().Replace("上午", "AM").Replace("下午", "PM");
            if (DateTime.TryParseExact(s, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime d)) return d;
            return null;
        }

        /// <summary>日期文本 → 统一存储格式；不像日期时返回 null</summary>
        public static string NormalizeDate(string s) => ParseDate(s) is DateTime d ? d.ToString(DateFmt, CultureInfo.InvariantCulture) : null;

        #endregion

        #region 目录（列名 → 声明类型），供 + 与日期字面量判断

        public static Dictionary<string, HashSet<string>> Catalog(Session s)
        {
            long ver = ScalarLong(s.Conn.Handle, "PRAGMA schema_version");
            lock (catLock)
            {
                if (ver == catVersion) return catalog;
                var cat = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
                var tables = new List<string>();
                Each(s.Conn.Handle, "SELECT name FROM sqlite_master WHERE type='table'", r => tables.Add(r[0]));
                foreach (var t in tables)
                    Each(s.Conn.Handle, "SELECT name, type FROM pragma_table_info('" + t.Replace("'", "''") + "')", r =>
                    {
                        if (!cat.TryGetValue(r[0], out var set)) cat[r[0]] = set = new HashSet<string>();
                        set.Add(Kind(r[1]));
                    });
                catalog = cat; catVersion = ver;
                return cat;
            }
        }

        /// <summary>类型名归类："text"、"date"、"num"</summary>
        public static string Kind(string decl)
        {
            var (t, _) = FromDecl(decl);
            if (t == ST.NVarChar) return "text";
            if (t == ST.DateTime) return "date";
            if (decl != null && decl.Equals("INTEGER", StringComparison.OrdinalIgnoreCase)) return "num";
            return t == null ? "?" : "num";
        }

        public static long ScalarLong(sqlite3 db, string sql)
        {
            long v = 0;
            Each(db, sql, r => v = long.Parse(r[0] ?? "0"));
            return v;
        }

        public static void Each(sqlite3 db, string sql, Action<string[]> f, params string[] args)
        {
            if (raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt st) != raw.SQLITE_OK) throw SqliteError(db, sql);
            try
            {
                for (int i = 0; i < args.Length; i++) raw.sqlite3_bind_text(st, i + 1, args[i]);
                int n = raw.sqlite3_column_count(st);
                while (raw.sqlite3_step(st) == raw.SQLITE_ROW)
                {
                    var r = new string[n];
                    for (int i = 0; i < n; i++) r[i] = raw.sqlite3_column_text(st, i).utf8_to_string();
                    f(r);
                }
            }
            finally { raw.sqlite3_finalize(st); }
        }

        #endregion

        #region 函数

        static readonly Dictionary<string, Regex> likeCache = new Dictionary<string, Regex>();

        /// <summary>T-SQL LIKE：不区分大小写，支持 % _ [..] [^..]</summary>
        static bool Like(string p, string v)
        {
            Regex re;
            lock (likeCache)
            {
                if (!likeCache.TryGetValue(p, out re))
                {
                    var sb = new StringBuilder("^");
                    for (int i = 0; i < p.Length; i++)
                    {
                        char c = p[i];
                        if (c == '%') sb.Append(".*");
                        else if (c == '_') sb.Append('.');
                        else if (c == '[')
                        {
                            int j = p.IndexOf(']', i + 1);
                            if (j < 0) { sb.Append("\\["); continue; }
                            string body = p.Substring(i + 1, j - i - 1);
                            bool neg = body.StartsWith("^");
                            if (neg) body = body.Substring(1);
                            sb.Append('[').Append(neg ? "^" : "").Append(body.Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
                            i = j;
                        }
                        else sb.Append(Regex.Escape(c.ToString()));
                    }
                    sb.Append("$");
                    try { re = new Regex(sb.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant); }
                    catch (ArgumentException) { re = new Regex("^" + Regex.Escape(p) + "$", RegexOptions.IgnoreCase); }
                    if (likeCache.Count > 2000) likeCache.Clear();
                    likeCache[p] = re;
                }
            }
            return re.IsMatch(v);
        }

        /// <summary>CONVERT</summary>
        static object Convert(string type, object v)
        {
            // CONVERT here takes no style argument. Dates come back as text, and decimal results
            // come back as a rounded double.
            if (v is DBNull) return null;
            string t = type.ToLowerInvariant();
            var (st, scale) = FromDecl(t);
            var m = Regex.Match(t, @"\(\s*(\d+)\s*\)");
            int len = m.Success ? int.Parse(m.Groups[1].Value) : (t.Contains("(max)") || t.StartsWith("text") || t.StartsWith("ntext") ? int.MaxValue : 30);
            switch (st)
            {
                case ST.NVarChar:
                    string s;
                    if (v is double d) s = d.ToString(CultureInfo.InvariantCulture);
                    else if (v is byte[] b) s = Encoding.UTF8.GetString(b);
                    else s = System.Convert.ToString(v, CultureInfo.InvariantCulture);
                    return s.Length > len ? s.Substring(0, len) : s;
                case ST.Int: case ST.SmallInt: case ST.TinyInt: case ST.BigInt: case ST.Bit:
                    if (v is long) return st == ST.Bit ? ((long)v != 0 ? 1L : 0L) : v;
                    if (v is double dd) return (long)Math.Truncate(dd);
                    string vs = v.ToString().Trim();
                    if (long.TryParse(vs, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return st == ST.Bit ? (l != 0 ? 1L : 0L) : l;
                    if (st == ST.Bit && bool.TryParse(vs, out bool bb)) return bb ? 1L : 0L;
                    throw new TsqlError(245, "Conversion failed when converting the varchar value '" + vs + "' to data type " + t + ".");
                case ST.Float: case ST.Real: case ST.Decimal:
                    if (v is long || v is double) return st == ST.Decimal ? (object)Math.Round(System.Convert.ToDouble(v), scale) : System.Convert.ToDouble(v);
                    if (double.TryParse(v.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double f)) return st == ST.Decimal ? Math.Round(f, scale) : f;
                    throw new TsqlError(8114, "Error converting data type varchar to " + t + ".");
                case ST.DateTime:
                    if (v is string ds) { var n = NormalizeDate(ds); if (n != null) return n; }
                    if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(System.Convert.ToDouble(v)).ToString(DateFmt, CultureInfo.InvariantCulture);
                    throw new TsqlError(241, "Conversion failed when converting date and/or time from character string.");
            }
            return v;
        }

        static DateTime? AsDate(object v)
        {
            if (v is string s) return ParseDate(s) as DateTime?;
            if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(System.Convert.ToDouble(v));
            return null;
        }

        static string Unit(string u)
        {
            switch (u.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "dayofyear": case "dy": case "y": return "dayofyear";
                case "day": case "dd": case "d": return "day";
                case "week": case "wk": case "ww": return "week";
                case "weekday": case "dw": case "w": return "weekday";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                case "millisecond": case "ms": return "millisecond";
            }
            throw new TsqlError(155, "'" + u + "' is not a recognized datepart option.");
        }

        static long? DateDiff(string u, object a, object b)
        {
            var x = AsDate(a); var y = AsDate(b);
            // Text that is not a date gives null here, where SQL Server raises a conversion error.
            if (x == null || y == null) return null;
            DateTime p = x.Value, q = y.Value;
            switch (Unit(u))
            {
                case "year": return q.Year - p.Year;
                case "quarter": return (q.Year - p.Year) * 4 + (q.Month - 1) / 3 - (p.Month - 1) / 3;
                case "month": return (q.Year - p.Year) * 12 + q.Month - p.Month;
                case "day": case "dayofyear": case "weekday": return (long)(q.Date - p.Date).TotalDays;
                case "week": return (long)((q.Date.AddDays(-(int)q.DayOfWeek) - p.Date.AddDays(-(int)p.DayOfWeek)).TotalDays / 7);
                case "hour": return (long)(Trunc(q, TimeSpan.TicksPerHour) - Trunc(p, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour;
                case "minute": return (long)(Trunc(q, TimeSpan.TicksPerMinute) - Trunc(p, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute;
                case "second": return (long)(Trunc(q, TimeSpan.TicksPerSecond) - Trunc(p, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond;
                default: return (long)(q - p).TotalMilliseconds;
            }
        }

        static long Trunc(DateTime d, long unit) => d.Ticks / unit * unit;

        /// <summary>对象名去掉方括号与架构前缀</summary>
        public static string BareName(string n)
        {
            if (n == null) return null;
            var parts = Lexer.Lex(n).Where(t => t.IsIdent).Select(t => t.T).ToList();
            // Schema and brackets are dropped, so objects with the same name in different schemas
            // are not told apart.
            return parts.Count == 0 ? n.Trim() : parts[parts.Count - 1];
        }

        static string ObjectType(Session s, string name)
        {
            string r = null;
            if (name == null) return null;
            Each(s.Conn.Handle, "SELECT xtype FROM sysobjects WHERE lower(name)=lower(?1)", x => r = x[0], BareName(name));
            return r;
        }

        static string ObjectId(Session s, string name) => ObjectType(s, name) == null ? null : BareName(name);

        static long? ObjectProperty(Session s, string id, string prop)
        {
            string t = ObjectType(s, id);
            if (t == null || prop == null) return null;
            // Only IsUserTable is supported; every other property gives 0.
            return prop.Equals("isusertable", StringComparison.OrdinalIgnoreCase) && t == "U" ? 1 : 0;
        }

        #endregion
    }
}
