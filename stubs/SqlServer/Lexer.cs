// SQL Server 替身：T-SQL 词法分析、记号的 SQLite 写法与返回给客户端的 SQL 错误
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>T-SQL 记号种类</summary>
    enum TK { Word, QIdent, Str, NStr, Num, Var, Op }

    /// <summary>T-SQL 记号</summary>
    sealed class Tok
    {
        public TK K;
        public string T;      // 词/运算符原文；方括号/双引号标识符与字符串为去掉引号后的内容；变量含 @
        public int Pos, End;  // 在原文中的位置
        public Tok(TK k, string t, int pos = 0, int end = 0) { K = k; T = t; Pos = pos; End = end; }
        public bool Is(string w) => K == TK.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string o) => K == TK.Op && T == o;
        public bool IsIdent => K == TK.Word || K == TK.QIdent;
        public bool IsStr => K == TK.Str || K == TK.NStr;
        public string Up => T.ToUpperInvariant();
        public override string ToString() => Lexer.Emit(this);
    }

    /// <summary>T-SQL 词法分析与记号输出（输出为 SQLite 语法）</summary>
    static class Lexer
    {
        public static List<Tok> Lex(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int st = i;
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    while (i < n)
                    {
                        if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { depth++; i += 2; }
                        else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                        else i++;
                    }
                    continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'')
                {
                    i++; string v = Quoted(s, ref i, '\'', '\'');
                    list.Add(new Tok(TK.NStr, v, st, i)); continue;
                }
                if (c == '\'') { string v = Quoted(s, ref i, '\'', '\''); list.Add(new Tok(TK.Str, v, st, i)); continue; }
                if (c == '[') { string v = Quoted(s, ref i, '[', ']'); list.Add(new Tok(TK.QIdent, v, st, i)); continue; }
                // Double-quoted text is always lexed as an identifier here, while SQL Server reads
                // it as a string literal when SET QUOTED_IDENTIFIER is OFF.
                if (c == '"') { string v = Quoted(s, ref i, '"', '"'); list.Add(new Tok(TK.QIdent, v, st, i)); continue; }
                if (c == '@')
                {
                    i++;
                    while (i < n && (IsIdChar(s[i]) || s[i] == '@')) i++;
                    list.Add(new Tok(TK.Var, s.Substring(st, i - st), st, i)); continue;
                }
                // Binary constants are not recognised. "0x1F" lexes as Num "0" and then Word
                // "x1F", whereas T-SQL reads it as one binary literal.
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && char.IsDigit(s[i])) i++;
                    if (i < n && s[i] == '.') { i++; while (i < n && char.IsDigit(s[i])) i++; }
                    if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    list.Add(new Tok(TK.Num, s.Substring(st, i - st), st, i)); continue;
                }
                if (IsIdStart(c))
                {
                    while (i < n && IsIdChar(s[i])) i++;
                    list.Add(new Tok(TK.Word, s.Substring(st, i - st), st, i)); continue;
                }
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||")
                { i += 2; list.Add(new Tok(TK.Op, two, st, i)); continue; }
                i++;
                list.Add(new Tok(TK.Op, c.ToString(), st, i));
            }
            return list;
        }

        static string Quoted(string s, ref int i, char open, char close)
        {
            var sb = new StringBuilder();
            i++; // 跳过开引号
            while (i < s.Length)
            {
                if (s[i] == close)
                {
                    if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                    i++; return sb.ToString();
                }
                sb.Append(s[i++]);
            }
            throw new TsqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
        }

        /// <summary>
        /// '#' neither starts nor continues an identifier, so a temporary table name such as #t
        /// lexes as Op "#" followed by Word "t". T-SQL takes #t as one identifier.
        /// </summary>
        static bool IsIdStart(char c) => char.IsLetter(c) || c == '_' || c > 127;
        static bool IsIdChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c > 127;

        /// <summary>单个记号的 SQLite 写法</summary>
        public static string Emit(Tok t)
        {
            switch (t.K)
            {
                case TK.QIdent: return "\"" + t.T.Replace("\"", "\"\"") + "\"";
                case TK.Str:
                case TK.NStr: return "'" + t.T.Replace("'", "''") + "'";
                case TK.Var: return t.T.ToLowerInvariant();
                default: return t.T;
            }
        }

        public static string Emit(List<Tok> toks, int from = 0, int to = -1)
        {
            if (to < 0) to = toks.Count;
            var sb = new StringBuilder();
            for (int i = from; i < to; i++)
            {
                var t = toks[i];
                if (sb.Length > 0 && !t.IsOp(".") && !toks[i - 1].IsOp(".") && !(t.IsOp("(") && toks[i - 1].K == TK.Word)) sb.Append(' ');
                sb.Append(Emit(t));
            }
            return sb.ToString();
        }

        /// <summary>与 i 处 "(" 配对的 ")" 下标</summary>
        public static int Close(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j < t.Count; j++)
            {
                if (t[j].IsOp("(")) d++;
                else if (t[j].IsOp(")")) { d--; if (d == 0) return j; }
            }
            throw new TsqlError(102, "Incorrect syntax: missing ')'.");
        }

        /// <summary>按顶层逗号切分 [from,to)</summary>
        public static List<(int, int)> SplitCommas(List<Tok> t, int from, int to)
        {
            var r = new List<(int, int)>(); int d = 0, s = from;
            for (int j = from; j < to; j++)
            {
                if (t[j].IsOp("(")) d++;
                else if (t[j].IsOp(")")) d--;
                else if (d == 0 && t[j].IsOp(",")) { r.Add((s, j)); s = j + 1; }
            }
            if (to > s) r.Add((s, to));
            return r;
        }
    }

    /// <summary>返回给客户端的 SQL 错误</summary>
    sealed class TsqlError : Exception
    {
        public int Number, Class;
        public string Sql;   // 出错的 SQLite 语句（只写进日志）
        public TsqlError(int number, string msg, int cls = 16) : base(msg) { Number = number; Class = cls; }
    }
}
