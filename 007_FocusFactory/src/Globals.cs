/*
 * Static helpers shared by the admin and the front end. Database backup, restore and size calls
 * pass through to the data provider, and backup or restore errors come back as message text. The
 * control-panel menu is parsed from config/menu.config into two cached DataTables. The class also
 * stores off-site referrers in a cookie and builds search URLs. GetMainMenu and GetSubMain both
 * fall back to LoadMenu, which fills both cache keys at once.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Xml;
using Focus.Cache;
using Focus.Common;
using Focus.Config;
using Focus.Data;

namespace Focus.Factory
{
    /// <summary>
    /// 全局功能：数据库备份与恢复、后台控制面板菜单、来路记录、搜索地址
    /// </summary>
    public class Globals
    {
        #region 数据库
        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <returns>成功返回 ""，否则为错误信息</returns>
        public static string BackUpDatabase()
        {
            try
            {
                // The provider's return value passes through unchanged; the summary above defines
                // "" as success.
                return DatabaseProvider.GetInstance().BackUpDatabase();
            }
            catch (Exception ex)
            {
                // Apostrophes and newlines become spaces, so the message is one line with no
                // single quotes.
                return ex.Message.Replace("'", " ").Replace("\n", " ");
            }
        }

        /// <summary>
        /// 从 backup 目录下的备份文件恢复数据库
        /// </summary>
        /// <param name="backupfile">备份文件名（不含路径）</param>
        /// <returns>成功返回 ""，否则为错误信息</returns>
        public static string RestoreDatabase(string backupfile)
        {
            try
            {
                // Restoring follows the same pattern as backup, with errors handled in the same
                // way.
                return DatabaseProvider.GetInstance().RestoreDatabase(backupfile);
            }
            catch (Exception ex)
            {
                return ex.Message.Replace("'", " ").Replace("\n", " ");
            }
        }

        /// <summary>
        /// 数据库大小
        /// </summary>
        public static long GetDbSize()
        {
            // There is no catch here, so provider exceptions reach the caller.
            return DatabaseProvider.GetInstance().GetDbSize();
        }

        /// <summary>
        /// 数据库空间上限，-1 为不限
        /// </summary>
        public static long GetDbSpace()
        {
            return DatabaseProvider.GetInstance().GetDbSpace();
        }
        #endregion

        #region 后台菜单
        /// <summary>
        /// 控制面板的菜单组（id, menutitle），数据来自 config/menu.config，缓存在 /Focus/MainMenuList
        /// </summary>
        public static DataTable GetMainMenu()
        {
            FocusCache cache = FocusCache.GetCacheService();
            DataTable dt = cache.RetrieveObject("/Focus/MainMenuList") as DataTable;
            if (dt == null)
            {
                // A miss on this key reloads both menu tables, then reads this one back from the
                // cache.
                LoadMenu();
                dt = cache.RetrieveObject("/Focus/MainMenuList") as DataTable;
            }
            return dt;
        }

        /// <summary>
        /// 某菜单组下的菜单项（id, menutitle, link, parentid），全部菜单项缓存在 /Focus/SubMainList
        /// </summary>
        /// <param name="parentid">菜单组 id</param>
        public static DataTable GetSubMain(string parentid)
        {
            FocusCache cache = FocusCache.GetCacheService();
            DataTable dt = cache.RetrieveObject("/Focus/SubMainList") as DataTable;
            if (dt == null)
            {
                LoadMenu();
                dt = cache.RetrieveObject("/Focus/SubMainList") as DataTable;
            }
            // Matching rows are copied into a clone so the cached submenu table stays unchanged.
            DataTable result = dt.Clone();
            foreach (DataRow dr in dt.Rows)
            {
                // Parent ids compare as trimmed strings of the parsed number. Example: a mainmenu
                // with id="01" is stored as "1", so GetSubMain("1") matches it and
                // GetSubMain("01") does not. A null argument becomes "", which matches no row.
                if (dr["parentid"].ToString() == (parentid ?? "").Trim())
                {
                    result.ImportRow(dr);
                }
            }
            return result;
        }

        /// <summary>
        /// 读取 config/menu.config：
        /// &lt;menus&gt;&lt;mainmenu id="1" menutitle="常规管理"&gt;&lt;submenu id="1" menutitle="系统信息" link="systeminf.aspx" /&gt;…&lt;/mainmenu&gt;…&lt;/menus&gt;
        /// </summary>
        private static void LoadMenu()
        {
            DataTable mainmenu = new DataTable("mainmenu");
            mainmenu.Columns.Add("id", typeof(int));
            mainmenu.Columns.Add("menutitle", typeof(string));

            DataTable submenu = new DataTable("submenu");
            submenu.Columns.Add("id", typeof(int));
            submenu.Columns.Add("menutitle", typeof(string));
            submenu.Columns.Add("link", typeof(string));
            submenu.Columns.Add("parentid", typeof(string));

            string path = Utils.GetMapPath(BaseConfigs.GetWebpath + "config/menu.config");
            // A missing file still caches two empty tables with their columns, so callers get
            // empty menus rather than errors.
            if (File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlElement menu in doc.SelectNodes("/menus/mainmenu"))
                {
                    DataRow row = mainmenu.NewRow();
                    // An unparsable id is stored as 0.
                    row["id"] = Utils.StrToInt(menu.GetAttribute("id"), 0);
                    row["menutitle"] = menu.GetAttribute("menutitle");
                    mainmenu.Rows.Add(row);
                    // The relative path "submenu" selects only direct children of this mainmenu.
                    foreach (XmlElement item in menu.SelectNodes("submenu"))
                    {
                        DataRow subrow = submenu.NewRow();
                        subrow["id"] = Utils.StrToInt(item.GetAttribute("id"), 0);
                        subrow["menutitle"] = item.GetAttribute("menutitle");
                        subrow["link"] = item.GetAttribute("link");
                        // The parent id comes from the parsed id, not the raw attribute, which
                        // keeps it in step with the mainmenu table.
                        subrow["parentid"] = row["id"].ToString();
                        submenu.Rows.Add(subrow);
                    }
                }
            }
            FocusCache cache = FocusCache.GetCacheService();
            cache.AddObject("/Focus/MainMenuList", mainmenu);
            cache.AddObject("/Focus/SubMainList", submenu);
        }
        #endregion

        #region 前台
        /// <summary>
        /// 记录来自其他站点的来路地址（Cookie fnt 的 UrlReferrer 子键，计数器读取）
        /// </summary>
        public static void SaveUrlReferrer()
        {
            HttpContext context = HttpContext.Current;
            // Without an HttpContext, for example outside a request, nothing is recorded.
            if (context == null)
            {
                return;
            }
            try
            {
                Uri referrer = context.Request.UrlReferrer;
                // Referrers from the same host, compared case-insensitively, are ignored, so only
                // arrivals from other sites are stored.
                if (referrer == null || string.Compare(referrer.Host, context.Request.Url.Host, true) == 0)
                {
                    return;
                }
                string url = referrer.ToString();
                // The URL is cut to 250 characters before it goes into the cookie.
                Logins.WriteCookie("UrlReferrer", url.Length > 250 ? url.Substring(0, 250) : url);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 生成搜索地址，如 newssearch.aspx?sortid=0&amp;searchtype=title&amp;keyword=xx
        /// </summary>
        /// <param name="page">搜索页</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="searchtype">搜索字段</param>
        /// <param name="keyword">关键词</param>
        public static string CreateSearchUrl(string page, int sortid, string searchtype, string keyword)
        {
            // Only searchtype and keyword are URL-encoded, and null becomes "". Example: page
            // newssearch.aspx, sortid 0, searchtype title and keyword "a b" give
            // newssearch.aspx?sortid=0&searchtype=title&keyword=a+b.
            return page + "?sortid=" + sortid.ToString()
                + "&searchtype=" + HttpUtility.UrlEncode(searchtype ?? "")
                + "&keyword=" + HttpUtility.UrlEncode(keyword ?? "");
        }
        #endregion
    }
}
