/*
 * Keeps a shared cache of site lists and settings in step with admin changes. AddCache stores a
 * value under a path key, together with a validity flag under the same key plus "flag". GetCache
 * reads a value back, and the ReSet methods drop entries by fixed path keys. Each call fetches the
 * cache service afresh, and every AddCache overload writes under one shared lock. ReSetAllCache
 * runs each reset in turn, and the image-news reset also reads the sort table to reach the
 * per-sort keys.
 */
using System.Data;
using System.Configuration;
using System.Web.Security;
using Focus.Cache;
using Focus.Common;
using Focus.DataBase;
using Focus.Entity;
using Focus.Common.Generic;
namespace Focus.Factory
{
    public class AdminCaches
    {
        /// <summary>
        /// Shared by all three AddCache overloads, so a flag and its value are written as a pair
        /// before another AddCache can start. GetCache and the resets do not take this lock.
        /// </summary>
        private static object lockHelper = new object();
        #region 清除SQL查询命中率记录
        /// <summary>
        /// 清除SQL查询命中率记录
        /// </summary>
        public static void ClearQueryCount()
        {
            // Only the static query counter on DbHelper is zeroed; nothing else is reset.
            DbHelper.QueryCount = 0;

        }
        #endregion

        #region 添加某个缓存
        public static void AddCache(string xpath, UserGroupInfo[] userGroupInfoArray)
        {
            FocusCache fcache = FocusCache.GetCacheService();
            lock (lockHelper)
            {
                // An empty array is still stored, but its flag is Invalid. A null array throws
                // here before anything is written.
                if (userGroupInfoArray.Length > 0)
                    fcache.AddObject(xpath + "flag", FocusCache.CacheFlag.Valid);
                else
                    fcache.AddObject(xpath + "flag", FocusCache.CacheFlag.Invalid);
                fcache.AddObject(xpath, userGroupInfoArray);
            }
        }
        public static void AddCache(string xpath, DataTable dt)
        {
            FocusCache fcache = FocusCache.GetCacheService();
            lock (lockHelper)
            {
                // Same rule as the array overload, applied to the row count: a table with zero
                // rows is stored with an Invalid flag.
                if (dt.Rows.Count > 0)
                    fcache.AddObject(xpath + "flag", FocusCache.CacheFlag.Valid);
                else
                    fcache.AddObject(xpath + "flag", FocusCache.CacheFlag.Invalid);
                fcache.AddObject(xpath, dt);
            }

        }

        public static void AddCache(string xpath, string str)
        {
            FocusCache fcache = FocusCache.GetCacheService();
            lock (lockHelper)
            {
                // Null and "" both give Invalid. A whitespace string such as " " counts as Valid.
                if (!(str == null || str == ""))
                    fcache.AddObject(xpath + "flag", FocusCache.CacheFlag.Valid);
                else
                    fcache.AddObject(xpath + "flag", FocusCache.CacheFlag.Invalid);
                fcache.AddObject(xpath, str);
            }

        }
        #endregion

        #region 获取某个缓存
        public static object GetCache(string xpath)
        {
            FocusCache fcache = FocusCache.GetCacheService();
            // Returns whatever the service holds for the key, as an untyped object. The companion
            // key plus "flag" can be read the same way.
            return fcache.RetrieveObject(xpath);

        }
        #endregion

        #region 清除某个缓存
        public static void ReSetCache(string xpath)
        {
            FocusCache fcache = FocusCache.GetCacheService();
            // Only the exact key is removed. The companion key plus "flag" that AddCache wrote
            // stays in place.
            fcache.RemoveObject(xpath);

        }
        public static void ReSetUserGroupList()
        {
            AdminCaches.ReSetCache("/Focus/UserGroupList");
        }

        public static void ReSetSortList()
        {
            AdminCaches.ReSetCache("/Focus/SortList");
        }
        public static void ReSetInfoTypeList()
        {
            AdminCaches.ReSetCache("/Focus/InfoTypeList");
        }
        public static void ReSetConfig()
        {
            AdminCaches.ReSetCache("/Focus/Setting");
        }
        public static void ReSetNavMenu()
        {
            AdminCaches.ReSetCache("/Focus/MainMenuList");
            // The navigation menu is cached under two keys, so both are dropped.
            AdminCaches.ReSetCache("/Focus/SubMainList");
        }
        public static void ReSetAttachmentType()
        {
            AdminCaches.ReSetCache("/Focus/AttachmentType");
        }


        public static void ReSetAdvs()
        {
            AdminCaches.ReSetCache("/Focus/AdvsList");
        }
        public static void ReSetLinks()
        {
            AdminCaches.ReSetCache("/Focus/LinksList");
        }


        public static void ReSetImagesNews()
        {
            AdminCaches.ReSetCache("/Focus/ImagesNews");
            // Per-sort entries are keyed by the base path plus the sort id, so id 7 gives
            // "/Focus/ImagesNews7". The sort table is loaded to list every id.
            DataTable dt = Sorts.GetSortTable();
            foreach (DataRow dr in dt.Rows)
            {
                AdminCaches.ReSetCache("/Focus/ImagesNews" + dr["id"].ToString());
            }
        }
        public static void ReSetNewsTopView()
        {
            AdminCaches.ReSetCache("/Focus/NewsTopViewList");
        }

        /// <summary>
        /// 清除网站所有缓存
        /// </summary>
        public static void ReSetAllCache()
        {
            // Covers each fixed key reset above. Any other key stored through AddCache survives
            // this call.
            AdminCaches.ReSetUserGroupList();
            AdminCaches.ReSetSortList();
            AdminCaches.ReSetInfoTypeList();
            AdminCaches.ReSetConfig();
            AdminCaches.ReSetAttachmentType();
            AdminCaches.ReSetNavMenu();
            AdminCaches.ReSetAdvs();
            AdminCaches.ReSetLinks();
            AdminCaches.ReSetImagesNews();
            AdminCaches.ReSetNewsTopView();
        }
        #endregion
    }

}
