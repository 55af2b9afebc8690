/*
 * Manages the support QQ entries by passing storage to DatabaseProvider and keeping one cached
 * DataTable of the list. GetQQKefuList reads through the cache. Every successful add, update or
 * delete removes the cached entry, so the next read reloads it from the database. The object-based
 * add and update turn any exception into false, while the positional update and the delete let
 * exceptions reach the caller. Two helpers work without the database: one pulls a sigkey out of
 * pasted status code, the other lists style subdirectories on disk.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Focus.Cache;
using Focus.Common;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 客服QQ管理（列表缓存在 /Focus/QQKefuList）
    /// </summary>
    public class QQKefus
    {
        /// <summary>
        /// The list read and every write path share this one key.
        /// </summary>
        private const string CacheKey = "/Focus/QQKefuList";

        /// <summary>
        /// 添加客服QQ
        /// </summary>
        public static bool AddQQKefu(QQKefuInfo _qqkefuinfo)
        {
            try
            {
                // The cache is cleared only after the insert returns, so a failed insert leaves
                // the cached list untouched and the exception becomes false.
                DatabaseProvider.GetInstance().AddQQKefu(_qqkefuinfo);
                FocusCache.GetCacheService().RemoveObject(CacheKey);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读取客服QQ信息
        /// </summary>
        /// <returns>客服QQ信息，不存在返回 null</returns>
        public static QQKefuInfo GetQQKefuInfo(int id)
        {
            using (IDataReader reader = DatabaseProvider.GetInstance().GetQQKefuInfo(id))
            {
                // Only the first row is mapped, and no row yields null below. Id and Displayorder
                // fall back to 0 when the column does not parse.
                if (reader.Read())
                {
                    QQKefuInfo qqkefuinfo = new QQKefuInfo();
                    qqkefuinfo.Id = Utils.StrToInt(reader["id"].ToString(), 0);
                    qqkefuinfo.QQ = reader["qq"].ToString().Trim();
                    qqkefuinfo.Name = reader["name"].ToString().Trim();
                    qqkefuinfo.Sign = reader["sign"].ToString().Trim();
                    qqkefuinfo.Color = reader["color"].ToString().Trim();
                    qqkefuinfo.Face = reader["face"].ToString().Trim();
                    qqkefuinfo.Displayorder = Utils.StrToInt(reader["displayorder"].ToString(), 0);
                    // Code is not trimmed, unlike the other text columns.
                    qqkefuinfo.Code = reader["code"].ToString();
                    return qqkefuinfo;
                }
            }
            return null;
        }

        /// <summary>
        /// 更新客服QQ
        /// </summary>
        public static bool UpdateQQKefu(QQKefuInfo _qqkefuinfo)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateQQKefu(_qqkefuinfo);
                FocusCache.GetCacheService().RemoveObject(CacheKey);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新客服QQ的显示顺序、号码和签名（列表页批量保存）
        /// </summary>
        public static void UpdateQQKefu(int displayorder, string qq, string sign, int id)
        {
            // Unlike the object overload, exceptions here reach the caller, and the cache is
            // dropped only if the update returns normally.
            DatabaseProvider.GetInstance().UpdateQQKefu(displayorder, qq, sign, id);
            FocusCache.GetCacheService().RemoveObject(CacheKey);
        }

        /// <summary>
        /// 删除客服QQ
        /// </summary>
        /// <param name="idlist">ID列表(逗号分隔)</param>
        public static void DeleteQQKefu(string idlist)
        {
            // A null list or any non-numeric piece, e.g. "3,x", makes the call a no-op with no
            // database access and no cache change.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return;
            }
            DatabaseProvider.GetInstance().DeleteQQKefu(idlist);
            FocusCache.GetCacheService().RemoveObject(CacheKey);
        }

        /// <summary>
        /// 客服QQ列表（缓存）：qq, name, sign, face, code, color ...
        /// </summary>
        public static DataTable GetQQKefuList()
        {
            FocusCache cache = FocusCache.GetCacheService();
            DataTable dt = cache.RetrieveObject(CacheKey) as DataTable;
            // On a cache miss the list is loaded from the database and stored under CacheKey with
            // whatever strategy lifetime is active in FocusCache.
            if (dt == null)
            {
                dt = DatabaseProvider.GetInstance().GetQQKefuList();
                cache.AddObject(CacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// 下一个显示顺序
        /// </summary>
        public static int GetQQKefuMaxDisplayOrder()
        {
            return DatabaseProvider.GetInstance().GetQQKefuMaxDisplayOrder();
        }

        /// <summary>
        /// 客服QQ列表的绑定 SQL
        /// </summary>
        public static string GetQQKefuSqlString()
        {
            return DatabaseProvider.GetInstance().GetQQKefuSqlString();
        }

        /// <summary>
        /// 从 QQ 在线状态代码（WPA）中取出 sigkey，如 ...check?sigkey=abc123&amp;... 取 abc123
        /// </summary>
        /// <param name="code">粘贴的代码</param>
        /// <returns>sigkey，没有时返回 ""</returns>
        public static string GetQQCodeSigkey(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return "";
            }
            // Example: "SIGKEY=Ab9_z" matches because of IgnoreCase, and the character class stops
            // at "_", giving "Ab9". Only the first occurrence is used.
            Match m = Regex.Match(code, @"sigkey=([0-9a-zA-Z]+)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : "";
        }

        /// <summary>
        /// 客服QQ样式列表（images/kefu 下的子目录）：id, directory
        /// </summary>
        /// <param name="kefupath">样式所在的物理路径</param>
        public static DataTable GetQQKefuStyleList(string kefupath)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("directory", typeof(string));
            // An empty or missing path still returns the two-column schema with no rows, so
            // binders see the expected columns.
            if (string.IsNullOrEmpty(kefupath))
            {
                return dt;
            }
            // On systems whose separator is '/', backslashes in a Windows-style path are converted
            // before the existence check.
            string path = Path.DirectorySeparatorChar == '/' ? kefupath.Replace('\\', '/') : kefupath;
            if (!Directory.Exists(path))
            {
                return dt;
            }
            string[] dirs = Directory.GetDirectories(path);
            // Sorting gives the same ids for the same set of directories: "b", "A", "c" become
            // A=1, b=2, c=3.
            Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
            int id = 1;
            foreach (string dir in dirs)
            {
                DataRow row = dt.NewRow();
                row["id"] = id++;
                row["directory"] = Path.GetFileName(dir);
                dt.Rows.Add(row);
            }
            // Rows are marked Unchanged, so the returned table reports no pending changes.
            dt.AcceptChanges();
            return dt;
        }
    }
}
