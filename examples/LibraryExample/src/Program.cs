/*
 * Console demo that writes and reads a string and a hash field through RedisCacheHelper on a local
 * server, deletes both keys and prints whether one still exists. It then renames a cloned DcNode's
 * meta and prints both names, and compares FocusDataRow instances. Each step only prints its
 * result; nothing is asserted.
 */
using System;
using System.Collections.Generic;
using Focus.Cache;
using Focus.Entity;
using StackExchange.Redis;

namespace Focus.Examples
{
    /// <summary>
    /// 网站页面用不到的两个库的示例：013 Focus.Cache 的 RedisCacheHelper，014 Focus.Entity 的 DcNode 和 FocusDataRow
    /// 用法：mono Focus.LibraryExample.exe [redis-server 端口，默认 6379]（127.0.0.1）
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            #region RedisCacheHelper：存取一个值和一个哈希项
            // A non-numeric argument makes int.Parse throw. With no argument, port 6379 is used.
            int port = args.Length > 0 ? int.Parse(args[0]) : 6379;
            var options = new ConfigurationOptions { ClientName = "example:" };
            options.EndPoints.Add("127.0.0.1", port);
            RedisCacheHelper cache = RedisCacheHelper.CreateCache(options);

            cache.Set("title", "Focus BMS 示例");
            Console.WriteLine("Redis 127.0.0.1:" + port + "  Get(\"title\")             = " + cache.Get<string>("title"));
            // The hash "online" gets field "admin" = 3, which is read back as an int.
            cache.HashSet("online", "admin", 3);
            Console.WriteLine("Redis 127.0.0.1:" + port + "  HashGet(\"online\",\"admin\") = " + cache.HashGet<int>("online", "admin"));
            // Both keys are removed so that a rerun starts clean. The Exists line shows the result
            // of the delete.
            cache.Delete("title");
            cache.Delete("online");
            Console.WriteLine("after Delete: Exists(\"title\") = " + cache.Exists("title"));
            #endregion

            #region DcNode：Clone 是深拷贝
            var node = new DcNode { id = "n1", meta = new DcNodeMeta { name = "新闻", sqlstr = "SELECT * FROM fnt_news" } };
            var copy = (DcNode)node.Clone();
            copy.meta.name = "产品";
            Console.WriteLine("DcNode clone: id=" + copy.id + ", sqlstr=" + copy.meta.sqlstr + ", bgetdata=" + copy.bgetdata
                + "; renamed to " + copy.meta.name + ", original still " + node.meta.name);
            #endregion

            #region FocusDataRow：按值比较，null 与 "" 相同
            // a and b differ only by a null versus "" title, and c differs by id, so the printed
            // pair shows how Equals treats each difference.
            var a = new FocusDataRow { data = new Dictionary<string, string> { { "id", "1" }, { "title", null } } };
            var b = new FocusDataRow { data = new Dictionary<string, string> { { "id", "1" }, { "title", "" } } };
            var c = new FocusDataRow { data = new Dictionary<string, string> { { "id", "2" }, { "title", "" } } };
            Console.WriteLine("FocusDataRow {id=1,title=null} equals {id=1,title=\"\"}: " + a.Equals(b) + "; equals {id=2,title=\"\"}: " + a.Equals(c));
            #endregion
        }
    }
}
