// SQL Server 替身：TDS 协议的服务端（收发包、PRELOGIN/LOGIN7、SQL 批、RPC、事务管理请求、结果令牌）
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>一个 TDS 连接：收包、拆请求、交给会话执行，把结果按 TDS 令牌写回</summary>
    sealed class TdsConn : ISink
    {
        // Chinese_PRC_CI_AS：LCID 0x0804，不区分大小写/假名/全半角，代码页 936
        static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
        const ushort DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_INXACT = 0x04, DONE_COUNT = 0x10, DONE_ATTN = 0x20;

        readonly Socket sock;
        readonly NetworkStream ns;
        Session s;
        int packetSize = 4096;
        uint tdsVersion;
        MemoryStream buf = new MemoryStream();
        BinaryWriter w;
        (byte tok, ushort status, ushort cmd, long count)? pending;
        long tranId, curTran;

        public TdsConn(Socket socket)
        {
            sock = socket;
            ns = new NetworkStream(socket, true);
            w = new BinaryWriter(buf, Encoding.Unicode);
        }

        #region 收发

        byte[] ReadExact(int n)
        {
            var b = new byte[n];
            int o = 0;
            while (o < n)
            {
                int r = ns.Read(b, o, n - o);
                if (r <= 0) throw new EndOfStreamException();
                o += r;
            }
            return b;
        }

        /// <summary>读一条完整消息（可能跨多个包）</summary>
        (byte type, byte status, byte[] data) ReadMessage()
        {
            var ms = new MemoryStream();
            byte type = 0, first = 0;
            bool start = true;
            while (true)
            {
                var h = ReadExact(8);
                int len = (h[2] << 8) | h[3];
                if (start) { type = h[0]; first = h[1]; start = false; }
                if (len > 8) ms.Write(ReadExact(len - 8), 0, len - 8);
                if ((h[1] & 1) != 0) break;
            }
            return (type, first, ms.ToArray());
        }

        void Send(byte type)
        {
            var data = buf.ToArray();
            buf.SetLength(0);
            int max = packetSize - 8, off = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, data.Length - off);
                var p = new byte[n + 8];
                p[0] = type; p[1] = (byte)(off + n >= data.Length ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                p[4] = (byte)(s?.Spid >> 8 ?? 0); p[5] = (byte)(s?.Spid ?? 0);
                p[6] = id++;
                Buffer.BlockCopy(data, off, p, 8, n);
                ns.Write(p, 0, p.Length);
                off += n;
            } while (off < data.Length);
            ns.Flush();
        }

        #endregion

        public void Serve()
        {
            try
            {
                while (true)
                {
                    var (type, status, data) = ReadMessage();
                    if (s != null && (status & 0x18) != 0) s.Reset((status & 0x10) != 0);
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(data); break;
                        case 0x01: Request(() => s.Batch(Encoding.Unicode.GetString(data, Headers(data), data.Length - Headers(data))), false); break;
                        case 0x03: Rpc(data); break;
                        case 0x0E: Tm(data); break;
                        // Requests run to completion before the next message is read, so an
                        // attention arrives only after the request has ended and is just
                        // acknowledged with DONE_ATTN. SQL Server cancels the running batch.
                        case 0x06: Token(); WriteDone(0xFD, DONE_ATTN, 0, 0); Send(4); break;
                        // Any other message type ends the connection, including bulk load (0x07)
                        // and SSPI (0x11), which SQL Server accepts.
                        default: throw new IOException("unsupported TDS packet type " + type);
                    }
                }
            }
            catch (EndOfStreamException) { }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("[tds] " + e); }
            finally
            {
                s?.Dispose();
                try { sock.Close(); } catch { }
            }
        }

        int Headers(byte[] d)
        {
            if (tdsVersion < 0x72000000 || d.Length < 4) return 0;
            int total = BitConverter.ToInt32(d, 0);
            return total >= 4 && total <= d.Length ? total : 0;
        }

        #region 登录

        /// <summary>
        /// The client's PRELOGIN payload is never read. The reply is always fixed: version
        /// 10.50.1600, encryption not supported and MARS off. SQL Server answers each option from
        /// the client's request and can negotiate TLS.
        /// </summary>
        void PreLogin()
        {
            // VERSION, ENCRYPTION(不支持), INSTOPT, THREADID, MARS(关)
            var opts = new (byte, byte[])[] { (0, new byte[] { 10, 50, 0x06, 0x40, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[4]), (4, new byte[] { 0 }) };
            int off = opts.Length * 5 + 1;
            foreach (var (tk, v) in opts)
            {
                w.Write(tk); w.Write((byte)(off >> 8)); w.Write((byte)off); w.Write((byte)(v.Length >> 8)); w.Write((byte)v.Length);
                off += v.Length;
            }
            w.Write((byte)0xFF);
            foreach (var (_, v) in opts) w.Write(v);
            Send(4);
        }

        /// <summary>
        /// The password is never read and every login is accepted, whereas SQL Server rejects bad
        /// credentials with error 18456. LOGINACK also always reports TDS 7.4 whatever version the
        /// client sent, while SQL Server acknowledges the negotiated version.
        /// </summary>
        void Login(byte[] d)
        {
            tdsVersion = BitConverter.ToUInt32(d, 4);
            int ps = BitConverter.ToInt32(d, 8);
            string Str(int at) { int o = BitConverter.ToUInt16(d, at), n = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, o, n * 2); }
            string host = Str(36), user = Str(40), db = Str(68);
            try { s = new Session(this); }
            catch (Exception e) { Error(new TsqlError(4060, "Cannot open database: " + e.Message, 20)); WriteDone(0xFD, DONE_ERROR, 0, 0); Send(4); throw new EndOfStreamException(); }
            s.Login = user == "" ? "sa" : user; s.Host = host;
            s.Trace = Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE") == "1";
            s.Kill = () => { try { sock.Shutdown(SocketShutdown.Both); sock.Close(); } catch { } };
            if (db != "") s.Database = s.LoginDb = db;
            EnvString(1, s.Database, "master");
            w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0);
            // LOGINACK：TDS 7.4，"Microsoft SQL Server" 10.50.1600
            string prog = "Microsoft SQL Server";
            w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4)); w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(prog);
            w.Write(new byte[] { 10, 50, 0x06, 0x40 });
            int size = ps < 512 ? 4096 : Math.Min(ps, 32767);
            EnvString(4, size.ToString(CultureInfo.InvariantCulture), "4096");
            WriteDone(0xFD, 0, 0, 0);
            Send(4);
            packetSize = size;
        }

        #endregion

        #region 请求

        /// <summary>执行一个请求，出错时写 ERROR 令牌；rpc 时不写最后的 DONE（由调用方写 DONEPROC）</summary>
        bool Request(Action run, bool rpc)
        {
            bool ok = true;
            try { run(); }
            catch (TsqlError e) { Error(e); ok = false; }
            catch (Microsoft.Data.Sqlite.SqliteException e) { Error(new TsqlError(50000, e.Message)); ok = false; }
            catch (Exception e) when (!(e is IOException)) { Console.Error.WriteLine("[standin] " + e); Error(new TsqlError(50000, e.Message)); ok = false; }
            if (!rpc)
            {
                Token();
                if (pending == null) pending = (0xFD, 0, 0, 0);
                var p = pending.Value; pending = null;
                WriteDone(p.tok, (ushort)((p.status & ~DONE_MORE) | (ok ? 0 : DONE_ERROR) | (s.TranCount > 0 ? DONE_INXACT : 0)), p.cmd, p.count);
                Send(4);
            }
            return ok;
        }

        void Rpc(byte[] d)
        {
            int p = Headers(d);
            var calls = new List<(string, List<RpcArg>, List<(int ord, byte type, int len, byte prec, byte scale)>)>();
            while (p < d.Length)
            {
                string name;
                int nl = BitConverter.ToUInt16(d, p); p += 2;
                if (nl == 0xFFFF)
                {
                    int id = BitConverter.ToUInt16(d, p); p += 2;
                    // Only ids 10 to 13 and 15 get their real procedure names. Every other id
                    // becomes "sp_cursor" plus the number, so id 14 (sp_prepexecrpc) or 2
                    // (sp_cursoropen) are named differently from SQL Server.
                    name = id == 10 ? "sp_executesql" : id == 12 ? "sp_execute" : id == 13 ? "sp_prepexec" : id == 11 ? "sp_prepare" : id == 15 ? "sp_unprepare" : "sp_cursor" + id;
                }
                else { name = Encoding.Unicode.GetString(d, p, nl * 2); p += nl * 2; }
                p += 2; // option flags
                var args = new List<RpcArg>();
                var types = new List<(int, byte, int, byte, byte)>();
                while (p < d.Length && d[p] != 0x80 && d[p] != 0xFF && d[p] != 0xFE)
                {
                    int n = d[p++];
                    var a = new RpcArg { Name = n == 0 ? null : Encoding.Unicode.GetString(d, p, n * 2) };
                    p += n * 2;
                    byte st = d[p++];
                    a.Output = (st & 1) != 0; a.IsDefault = (st & 2) != 0;
                    var (v, ti) = ReadValue(d, ref p);
                    a.Value = v;
                    if (a.IsDefault && v != null) a.IsDefault = false;
                    args.Add(a);
                    types.Add((args.Count - 1, ti.Item1, ti.Item2, ti.Item3, ti.Item4));
                }
                if (p < d.Length) p++; // 批分隔符
                calls.Add((name, args, types));
            }
            for (int i = 0; i < calls.Count; i++)
            {
                var (name, args, types) = calls[i];
                int ret = 0;
                bool ok = Request(() => ret = s.Rpc(name, args), true);
                Token();
                if (ok)
                {
                    w.Write((byte)0x79); w.Write(ret);
                    for (int k = 0; k < args.Count; k++)
                        if (args[k].Output) ReturnValue(k, args[k], types[k]);
                }
                pending = (0xFE, (ushort)((ok ? 0 : DONE_ERROR) | (i < calls.Count - 1 ? DONE_MORE : 0)), 0, 0);
            }
            Token();
            var pd = pending ?? (0xFE, 0, 0, 0); pending = null;
            WriteDone(pd.tok, (ushort)(pd.status & ~DONE_MORE | (s.TranCount > 0 ? DONE_INXACT : 0)), pd.cmd, pd.count);
            Send(4);
        }

        void Tm(byte[] d)
        {
            int p = Headers(d);
            int type = BitConverter.ToUInt16(d, p);
            Request(() => s.TmRequest(type), false);
        }

        #endregion

        #region 参数值解码

        static Encoding CodePage(byte[] col)
        {
            int lcid = col[0] | col[1] << 8 | (col[2] & 0x0F) << 16;
            int cp = 1252;
            switch (lcid & 0xFFFF)
            {
                case 0x0804: case 0x1004: cp = 936; break;
                case 0x0404: case 0x0C04: case 0x1404: cp = 950; break;
                case 0x0411: cp = 932; break;
                case 0x0412: cp = 949; break;
            }
            return Encoding.GetEncoding(cp);
        }

        /// <summary>读一个 TYPE_INFO 与值，返回 .NET 值和（类型、长度、精度、小数位）</summary>
        static (object, (byte, int, byte, byte)) ReadValue(byte[] d, ref int p)
        {
            byte t = d[p++];
            int len = 0; byte prec = 0, scale = 0;
            byte[] col = null;
            switch (t)
            {
                case 0x30: case 0x32: len = 1; break;
                case 0x34: len = 2; break;
                case 0x38: case 0x3B: case 0x3A: case 0x7A: len = 4; break;
                case 0x7F: case 0x3E: case 0x3C: case 0x3D: len = 8; break;
                case 0x1F: len = 0; break;
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: len = d[p++]; break;
                case 0x6A: case 0x6C: case 0x37: case 0x3F: len = d[p++]; prec = d[p++]; scale = d[p++]; break;
                case 0x28: break;
                case 0x29: case 0x2A: case 0x2B: scale = d[p++]; break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: len = BitConverter.ToUInt16(d, p); p += 2; col = d.Skip(p).Take(5).ToArray(); p += 5; break;
                case 0xA5: case 0xAD: len = BitConverter.ToUInt16(d, p); p += 2; break;
                case 0x23: case 0x63: len = BitConverter.ToInt32(d, p); p += 4; col = d.Skip(p).Take(5).ToArray(); p += 5; break;
                case 0x22: len = BitConverter.ToInt32(d, p); p += 4; break;
                // Parameters of types such as xml (0xF1), table-valued (0xF3), sql_variant (0x62)
                // or UDT (0xF0) fail the request here, while SQL Server accepts them.
                default: throw new TsqlError(50000, "Unsupported parameter type 0x" + t.ToString("X2"));
            }
            var ti = (t, len, prec, scale);
            byte[] raw;
            // 取值
            switch (t)
            {
                case 0x1F: return (null, ti);
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3A: case 0x3D: case 0x3C: case 0x7A:
                    raw = d.Skip(p).Take(len).ToArray(); p += len; break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                    if (len == 0xFFFF) raw = Plp(d, ref p);
                    else { int n = BitConverter.ToUInt16(d, p); p += 2; if (n == 0xFFFF) return (null, ti); raw = d.Skip(p).Take(n).ToArray(); p += n; }
                    break;
                case 0x23: case 0x63: case 0x22:
                    {
                        int n = BitConverter.ToInt32(d, p); p += 4;
                        if (n == -1) return (null, ti);
                        raw = d.Skip(p).Take(n).ToArray(); p += n; break;
                    }
                default:
                    {
                        int n = d[p++];
                        if (n == 0) return (null, ti);
                        raw = d.Skip(p).Take(n).ToArray(); p += n; break;
                    }
            }
            if (raw == null) return (null, ti);
            switch (t)
            {
                case 0x30: return ((long)raw[0], ti);
                case 0x32: case 0x68: return (raw[0] != 0 ? 1L : 0L, ti);
                case 0x34: case 0x38: case 0x7F: case 0x26:
                    return (raw.Length == 1 ? raw[0] : raw.Length == 2 ? BitConverter.ToInt16(raw, 0) : raw.Length == 4 ? BitConverter.ToInt32(raw, 0) : BitConverter.ToInt64(raw, 0), ti);
                case 0x3B: case 0x3E: case 0x6D: return (raw.Length == 4 ? BitConverter.ToSingle(raw, 0) : BitConverter.ToDouble(raw, 0), ti);
                case 0x3C: case 0x7A: case 0x6E:
                    {
                        long m = raw.Length == 4 ? BitConverter.ToInt32(raw, 0) : ((long)BitConverter.ToInt32(raw, 0) << 32) | BitConverter.ToUInt32(raw, 4);
                        return (m / 10000m, ti);
                    }
                case 0x3A: case 0x3D: case 0x6F:
                    if (raw.Length == 4) return (new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(raw, 0)).AddMinutes(BitConverter.ToUInt16(raw, 2)), ti);
                    return (new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(raw, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(raw, 4) * 10 / 3.0)), ti);
                case 0x6A: case 0x6C: case 0x37: case 0x3F:
                    {
                        var mag = new BigInteger(raw.Skip(1).Concat(new byte[] { 0 }).ToArray());
                        decimal v = (decimal)mag / (decimal)BigInteger.Pow(10, scale);
                        return (raw[0] == 1 ? v : -v, ti);
                    }
                case 0x24: return (new Guid(raw).ToString().ToUpperInvariant(), ti);
                case 0x28: return (new DateTime(1, 1, 1).AddDays(raw[0] | raw[1] << 8 | raw[2] << 16), ti);
                case 0x29: case 0x2A: case 0x2B:
                    {
                        int tl = t == 0x29 ? raw.Length : raw.Length - 3 - (t == 0x2B ? 2 : 0);
                        long ticks = 0; for (int i = tl - 1; i >= 0; i--) ticks = ticks << 8 | raw[i];
                        var tod = TimeSpan.FromTicks(ticks * (long)Math.Pow(10, 7 - scale));
                        // The time value loses its fractional seconds because it is formatted as
                        // hh:mm:ss. SQL Server's time type keeps up to seven fractional digits.
                        if (t == 0x29) return (tod.ToString(@"hh\:mm\:ss"), ti);
                        var date = new DateTime(1, 1, 1).AddDays(raw[tl] | raw[tl + 1] << 8 | raw[tl + 2] << 16).Add(tod);
                        if (t == 0x2B) date = date.AddMinutes(BitConverter.ToInt16(raw, tl + 3));
                        return (date, ti);
                    }
                case 0xE7: case 0xEF: case 0x63: return (Encoding.Unicode.GetString(raw), ti);
                case 0xA7: case 0xAF: case 0x23: return (CodePage(col).GetString(raw), ti);
                default: return (raw, ti);
            }
        }

        static byte[] Plp(byte[] d, ref int p)
        {
            ulong total = BitConverter.ToUInt64(d, p); p += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int n = BitConverter.ToInt32(d, p); p += 4;
                if (n == 0) break;
                ms.Write(d, p, n); p += n;
            }
            return ms.ToArray();
        }

        #endregion

        #region 令牌

        /// <summary>写新令牌前先写出挂起的 DONE（带 MORE 标志）</summary>
        void Token()
        {
            if (pending == null) return;
            var p = pending.Value; pending = null;
            WriteDone(p.tok, (ushort)(p.status | DONE_MORE), p.cmd, p.count);
        }

        void WriteDone(byte tok, ushort status, ushort cmd, long count)
        {
            w.Write(tok); w.Write(status); w.Write(cmd); w.Write(count);
        }

        void BVarChar(string v) { w.Write((byte)v.Length); w.Write(Encoding.Unicode.GetBytes(v)); }

        void EnvString(byte type, string nv, string ov)
        {
            Token();
            w.Write((byte)0xE3); w.Write((ushort)(1 + 1 + nv.Length * 2 + 1 + ov.Length * 2)); w.Write(type);
            BVarChar(nv); BVarChar(ov);
        }

        void Error(TsqlError e)
        {
            Token();
            Console.Error.WriteLine("[" + (s?.Spid ?? 0) + "] Msg " + e.Number + ": " + e.Message + (e.Sql != null ? "\n    SQL: " + e.Sql : ""));
            // The server name is always "FOCUS", the message state is always 1, and the line
            // number is always 1. SQL Server reports its own instance name and the line within the
            // batch where the error occurred.
            string msg = e.Message.Length > 4000 ? e.Message.Substring(0, 4000) : e.Message, srv = "FOCUS";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + srv.Length * 2 + 1 + 4));
            w.Write(e.Number); w.Write((byte)1); w.Write((byte)e.Class);
            w.Write((ushort)msg.Length); w.Write(Encoding.Unicode.GetBytes(msg));
            BVarChar(srv); BVarChar("");
            w.Write(1);
        }

        public void Rows(ResultSet rs, bool inProc)
        {
            Token();
            w.Write((byte)0x81); w.Write((ushort)rs.Cols.Count);
            foreach (var c in rs.Cols)
            {
                // Flags 0x0009 set the nullable bit on every column, regardless of the column's
                // real nullability, which SQL Server reports per column.
                w.Write(0u); w.Write((ushort)0x0009);
                TypeInfo(c);
                BVarChar(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name);
            }
            foreach (var r in rs.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < rs.Cols.Count; i++) Value(rs.Cols[i], r[i]);
            }
            pending = (inProc ? (byte)0xFF : (byte)0xFD, DONE_COUNT, 0xC1, rs.Rows.Count);
        }

        public void Done(long? count, ushort cmd, bool inProc)
        {
            if (count == null) return;
            Token();
            pending = (inProc ? (byte)0xFF : (byte)0xFD, DONE_COUNT, cmd, count.Value);
        }

        public void Tran(int kind)
        {
            Token();
            w.Write((byte)0xE3); w.Write((ushort)11);
            if (kind == 0)
            {
                curTran = ++tranId;
                w.Write((byte)8); w.Write((byte)8); w.Write(curTran); w.Write((byte)0);
            }
            else
            {
                w.Write((byte)(kind == 1 ? 9 : 10)); w.Write((byte)0); w.Write((byte)8); w.Write(curTran);
                curTran = 0;
            }
        }

        public void Database(string nv, string ov) => EnvString(1, nv, ov);

        void TypeInfo(Col c)
        {
            switch (c.Type)
            {
                case ST.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                case ST.SmallInt: w.Write((byte)0x26); w.Write((byte)2); break;
                case ST.TinyInt: w.Write((byte)0x26); w.Write((byte)1); break;
                case ST.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
                case ST.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case ST.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                case ST.Real: w.Write((byte)0x6D); w.Write((byte)4); break;
                // Decimal columns always report precision 38, and non-max nvarchar/varbinary
                // columns always report a maximum of 8000 bytes, whereas SQL Server sends the
                // declared precision and length.
                case ST.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write((byte)c.Scale); break;
                case ST.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                case ST.NVarChar: w.Write((byte)0xE7); w.Write((ushort)(c.Max ? 0xFFFF : 8000)); w.Write(Collation); break;
                case ST.VarBinary: w.Write((byte)0xA5); w.Write((ushort)(c.Max ? 0xFFFF : 8000)); break;
            }
        }

        void Value(Col c, object v)
        {
            bool plp = (c.Type == ST.NVarChar || c.Type == ST.VarBinary) && c.Max;
            if (v == null)
            {
                if (plp) w.Write(ulong.MaxValue);
                else if (c.Type == ST.NVarChar || c.Type == ST.VarBinary) w.Write((ushort)0xFFFF);
                else w.Write((byte)0);
                return;
            }
            switch (c.Type)
            {
                case ST.Int: w.Write((byte)4); w.Write(Convert.ToInt32(v)); break;
                case ST.SmallInt: w.Write((byte)2); w.Write(Convert.ToInt16(v)); break;
                case ST.TinyInt: w.Write((byte)1); w.Write(Convert.ToByte(v)); break;
                case ST.BigInt: w.Write((byte)8); w.Write(Convert.ToInt64(v)); break;
                case ST.Bit: w.Write((byte)1); w.Write((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
                case ST.Float: w.Write((byte)8); w.Write(Convert.ToDouble(v)); break;
                case ST.Real: w.Write((byte)4); w.Write(Convert.ToSingle(v)); break;
                case ST.Decimal:
                    {
                        decimal m = Math.Round(Convert.ToDecimal(v), c.Scale);
                        var mag = BigInteger.Parse(Math.Abs(m).ToString("F" + c.Scale, CultureInfo.InvariantCulture).Replace(".", ""));
                        var b = mag.ToByteArray();
                        w.Write((byte)17); w.Write((byte)(m < 0 ? 0 : 1));
                        var bytes = new byte[16]; Array.Copy(b, bytes, Math.Min(16, b.Length)); w.Write(bytes);
                        break;
                    }
                case ST.DateTime:
                    {
                        var dt = (DateTime)v;
                        int days = (int)(dt.Date - new DateTime(1900, 1, 1)).TotalDays;
                        uint ticks = (uint)Math.Round(dt.TimeOfDay.Ticks / (TimeSpan.TicksPerMillisecond * 10 / 3.0));
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        w.Write((byte)8); w.Write(days); w.Write(ticks);
                        break;
                    }
                case ST.NVarChar: case ST.VarBinary:
                    {
                        byte[] b = v is byte[] bb ? bb : Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                        if (!plp) { w.Write((ushort)b.Length); w.Write(b); break; }
                        w.Write((ulong)b.Length);
                        if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                        w.Write(0);
                        break;
                    }
            }
        }

        void ReturnValue(int ord, RpcArg a, (int ord, byte type, int len, byte prec, byte scale) ti)
        {
            var c = new Col { Name = a.Name ?? "" };
            switch (ti.type)
            {
                case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
                    c.Type = ti.len == 1 || ti.type == 0x30 ? ST.TinyInt : ti.len == 2 || ti.type == 0x34 ? ST.SmallInt : ti.len == 8 || ti.type == 0x7F ? ST.BigInt : ST.Int; break;
                case 0x68: case 0x32: c.Type = ST.Bit; break;
                case 0x6D: case 0x3B: case 0x3E: c.Type = ti.len == 4 || ti.type == 0x3B ? ST.Real : ST.Float; break;
                case 0x6A: case 0x6C: case 0x6E: case 0x3C: case 0x7A: c.Type = ST.Decimal; c.Scale = ti.type == 0x6A || ti.type == 0x6C ? ti.scale : 4; break;
                case 0x6F: case 0x3A: case 0x3D: case 0x28: case 0x2A: case 0x2B: c.Type = ST.DateTime; break;
                case 0xA5: case 0xAD: case 0x22: c.Type = ST.VarBinary; c.Max = true; break;
                default: c.Type = ST.NVarChar; c.Max = true; break;
            }
            object v = a.Value;
            if (v != null)
            {
                if (c.Type == ST.DateTime) v = v is DateTime ? v : Db.ParseDate(Convert.ToString(v, CultureInfo.InvariantCulture));
                else if (c.Type == ST.NVarChar) v = Convert.ToString(v, CultureInfo.InvariantCulture);
                else if (c.Type == ST.Decimal) v = Convert.ToDecimal(v, CultureInfo.InvariantCulture);
            }
            w.Write((byte)0xAC); w.Write((ushort)ord); BVarChar(c.Name); w.Write((byte)1); w.Write(0u); w.Write((ushort)0x0009);
            TypeInfo(c); Value(c, v);
        }

        #endregion
    }
}
