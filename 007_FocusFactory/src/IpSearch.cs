/*
 * Resolves an IPv4 address string to a "country|place" pair using a range table read once from a
 * text file. GetAddressWithIP turns the address into a 32-bit number with TryParseIP and gets the
 * shared list through GetRanges. It then scans the list for the narrowest range that holds that
 * number. LoadRanges parses both endpoints with the same TryParseIP, so the file's ranges and the
 * queries compare on one numeric scale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Focus.Common;
using Focus.Config;

namespace Focus.Factory
{
    /// <summary>
    /// IP 地址所在地查询。数据来自站点 config/ipdata.txt，每行一段：
    /// "起始IP 结束IP 国家 地区"（空白分隔，地区可含空格，# 开头为注释）
    /// </summary>
    public class IpSearch
    {
        /// <summary>
        /// 不在数据中的地址返回的结果
        /// </summary>
        public const string Unknown = "未知|未知";

        /// <summary>
        /// One usable line of the data file; after loading, Start is never greater than End, and
        /// both bounds are inclusive.
        /// </summary>
        private class IpRange
        {
            public uint Start;
            public uint End;
            public string Country;
            public string Place;
        }

        private static readonly object lockHelper = new object();
        private static List<IpRange> ranges = null;

        /// <summary>
        /// 查询 IP 所在地
        /// </summary>
        /// <param name="ip">IPv4 地址（::1 视为 127.0.0.1）</param>
        /// <returns>"国家|地区"，总含一个 "|"；查不到时为 "未知|未知"</returns>
        public static string GetAddressWithIP(string ip)
        {
            uint value;
            if (!TryParseIP(ip, out value))
            {
                return Unknown;
            }
            List<IpRange> list = GetRanges();
            IpRange found = null;
            foreach (IpRange range in list)
            {
                if (value >= range.Start && value <= range.End && (found == null || range.End - range.Start < found.End - found.Start))
                {
                    found = range;
                }
            }
            return found == null ? Unknown : found.Country + "|" + found.Place;
        }

        private static List<IpRange> GetRanges()
        {
            // The lock lets only one thread read the file. A missing file gives an empty list that
            // is cached too, so the file is not reread while ranges is set.
            lock (lockHelper)
            {
                if (ranges == null)
                {
                    ranges = LoadRanges(Utils.GetMapPath(BaseConfigs.GetWebpath + "config/ipdata.txt"));
                }
                return ranges;
            }
        }

        private static List<IpRange> LoadRanges(string path)
        {
            List<IpRange> list = new List<IpRange>();
            if (!File.Exists(path))
            {
                return list;
            }
            foreach (string rawline in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = rawline.Trim();
                if (line == "" || line.StartsWith("#"))
                {
                    continue;
                }
                // Splitting into at most four parts keeps a place name that contains spaces whole
                // in parts[3].
                string[] parts = line.Split(new char[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
                uint start, end;
                if (parts.Length < 3 || !TryParseIP(parts[0], out start) || !TryParseIP(parts[1], out end))
                {
                    continue;
                }
                IpRange range = new IpRange();
                // Min/Max accepts lines whose endpoints are written in reverse order.
                range.Start = Math.Min(start, end);
                range.End = Math.Max(start, end);
                // Removing "|" keeps exactly one separator in the returned pair.
                range.Country = parts[2].Replace("|", "");
                range.Place = parts.Length > 3 ? parts[3].Trim().Replace("|", "") : "";
                list.Add(range);
            }
            return list;
        }

        private static bool TryParseIP(string ip, out uint value)
        {
            value = 0;
            if (ip == null)
            {
                return false;
            }
            ip = ip.Trim();
            // The IPv6 loopback and the IPv4-mapped prefix become plain dotted form; any other
            // IPv6 text fails the four-part check below.
            if (ip == "::1")
            {
                ip = "127.0.0.1";
            }
            if (ip.StartsWith("::ffff:", StringComparison.OrdinalIgnoreCase))
            {
                ip = ip.Substring(7);
            }
            string[] parts = ip.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            foreach (string part in parts)
            {
                int b;
                if (!int.TryParse(part, out b) || b < 0 || b > 255)
                {
                    return false;
                }
                value = (value << 8) | (uint)b;
            }
            return true;
        }
    }
}
