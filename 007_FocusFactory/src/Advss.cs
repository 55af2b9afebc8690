/*
 * Manages ads and looks them up for display on the site. Each method that changes ads (delete,
 * image update, move, copy) calls AdminCaches.ReSetAdvs after its database change. The display
 * methods filter the cached table from GetAdvsTable in memory. GetAdvsInfo, and GetAdShowInfo
 * through it, go back to the database for a full record.
 */
using System;
using System.Data;
using Focus.Cache;
using Focus.Common;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 广告管理（当前生效的广告缓存在 /Focus/AdvsList）
    /// </summary>
    public class Advss
    {
        /// <summary>
        /// 读取广告信息
        /// </summary>
        /// <returns>广告信息，不存在返回 null</returns>
        public static AdvsInfo GetAdvsInfo(int id)
        {
            // The using block disposes the reader even when the method returns from inside it.
            // Only the first row is read.
            using (IDataReader reader = DatabaseProvider.GetInstance().GetAdvsInfo(id))
            {
                if (reader.Read())
                {
                    AdvsInfo advsinfo = new AdvsInfo();
                    // Numbers are converted from their string form with 0 as the fallback. A
                    // DBNull column, which prints as an empty string, does not throw.
                    advsinfo.Id = Utils.StrToInt(reader["id"].ToString(), 0);
                    advsinfo.Uid = Utils.StrToInt(reader["uid"].ToString(), 0);
                    advsinfo.Sortid = Utils.StrToInt(reader["sortid"].ToString(), 0);
                    advsinfo.Typeid = Utils.StrToInt(reader["typeid"].ToString(), 0);
                    advsinfo.Title = reader["title"].ToString();
                    advsinfo.Parameters = reader["parameters"].ToString();
                    advsinfo.Displayorder = Utils.StrToInt(reader["displayorder"].ToString(), 0);
                    advsinfo.Code = reader["code"].ToString();
                    advsinfo.Img = reader["img"].ToString();
                    advsinfo.Url = reader["url"].ToString();
                    advsinfo.Allowdatetime = Utils.StrToInt(reader["allowdatetime"].ToString(), 0);
                    // Start and end times are kept as text exactly as read, without parsing.
                    advsinfo.Starttime = reader["starttime"].ToString();
                    advsinfo.Endtime = reader["endtime"].ToString();
                    advsinfo.Attachments = reader["attachments"].ToString();
                    advsinfo.State = Utils.StrToInt(reader["state"].ToString(), 0);
                    return advsinfo;
                }
            }
            return null;
        }

        /// <summary>
        /// 删除广告
        /// </summary>
        /// <param name="idlist">广告ID列表(逗号分隔)</param>
        public static bool DeleteAdvs(string idlist)
        {
            // Every comma-separated piece must be numeric before the list reaches the provider. A
            // null list returns false.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return false;
            }
            try
            {
                // A provider exception returns false. The cache reset is skipped in that case,
                // since it runs after the delete.
                DatabaseProvider.GetInstance().DeleteAdvs(idlist);
                AdminCaches.ReSetAdvs();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取广告附件
        /// </summary>
        public static string GetAdvsAttachments(int id)
        {
            try
            {
                // Any failure reads as "", so callers treat a missing ad and a failing query the
                // same way.
                return DatabaseProvider.GetInstance().GetAdvsAttachments(id);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取广告标题
        /// </summary>
        public static string GetAdvsTitle(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetAdvsTitle(id);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 更新广告图片
        /// </summary>
        public static void UpdateAdvsImg(string img, int id)
        {
            // There is no catch here, so provider errors propagate and the cache reset does not
            // run.
            DatabaseProvider.GetInstance().UpdateAdvsImg(img, id);
            AdminCaches.ReSetAdvs();
        }

        /// <summary>
        /// 将广告移动到新栏目
        /// </summary>
        /// <returns>移动的广告数，失败返回 -1</returns>
        public static int MoveAdvs(string idlist, int sortid)
        {
            // Unlike delete and copy, a blank list is also rejected. Returning -1 keeps rejected
            // input distinct from 0 ads moved.
            if (idlist == null || idlist.Trim() == "" || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            // Attachments are moved with the same id list before the ad rows are updated.
            Attachments.UpdateAttachmentSort(idlist, sortid);
            int count = DatabaseProvider.GetInstance().UpdateAdvs(idlist, sortid);
            AdminCaches.ReSetAdvs();
            return count;
        }

        /// <summary>
        /// 将广告复制到新栏目
        /// </summary>
        /// <returns>复制的广告数，失败返回 -1</returns>
        public static int CopyAdvs(string idlist, int sortid)
        {
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            int count = 0;
            // Each id is read in full and inserted as a new row in the target category. Missing
            // ids are skipped, and count grows only for inserts that return a positive value.
            // Example: "3,9" where 9 does not exist gives 1.
            foreach (string id in idlist.Split(','))
            {
                AdvsInfo advsinfo = GetAdvsInfo(Utils.StrToInt(id, 0));
                if (advsinfo != null)
                {
                    advsinfo.Sortid = sortid;
                    // The copy gets typeid 0. It then shows up in lists filtered by category only,
                    // not in lists filtered by the original type.
                    advsinfo.Typeid = 0;
                    if (DatabaseProvider.GetInstance().AddAdvs(advsinfo) > 0)
                    {
                        count++;
                    }
                }
            }
            // The reset runs once after the loop, even if nothing was copied.
            AdminCaches.ReSetAdvs();
            return count;
        }

        #region 前台显示
        /// <summary>
        /// 当前生效的全部广告（缓存）
        /// </summary>
        private static DataTable GetAdvsTable()
        {
            FocusCache cache = FocusCache.GetCacheService();
            // On a miss, the table is loaded from the provider and stored. The returned table is
            // the shared cached instance, which is why GetAdvsList copies rows out instead of
            // filtering it in place.
            DataTable dt = cache.RetrieveObject("/Focus/AdvsList") as DataTable;
            if (dt == null)
            {
                dt = DatabaseProvider.GetInstance().GetAdvsTable();
                cache.AddObject("/Focus/AdvsList", dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取某栏目、某类型当前生效的广告
        /// </summary>
        /// <param name="sortid">栏目ID，0 为全部</param>
        /// <param name="typeid">类型ID，0 为全部</param>
        /// <param name="pagesize">条数，0 为全部</param>
        public static DataTable GetAdvsList(int sortid, int typeid, int pagesize)
        {
            DataTable dt = GetAdvsTable();
            // Clone copies only the schema. Matching rows are imported into the new table, and the
            // cached one stays untouched.
            DataTable result = dt.Clone();
            foreach (DataRow dr in dt.Rows)
            {
                // A value of 0 for sortid or typeid disables that filter. Rows keep the provider's
                // order, so the first matches win.
                if (sortid != 0 && Utils.StrToInt(dr["sortid"].ToString(), 0) != sortid)
                {
                    continue;
                }
                if (typeid != 0 && Utils.StrToInt(dr["typeid"].ToString(), 0) != typeid)
                {
                    continue;
                }
                result.ImportRow(dr);
                // Collection stops once pagesize rows are kept, and 0 or a negative value keeps
                // all. Example: sortid 5, typeid 0 and pagesize 3 return the first three ads of
                // category 5, of any type.
                if (pagesize > 0 && result.Rows.Count >= pagesize)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取某栏目、某类型排在最前的一条广告
        /// </summary>
        /// <returns>广告信息，没有时返回 null</returns>
        public static AdvsInfo GetAdShowInfo(int sortid, int typeid)
        {
            DataTable dt = GetAdvsList(sortid, typeid, 1);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // The full record is fetched by id from the database. If the ad was deleted after the
            // cache was filled, this also returns null.
            return GetAdvsInfo(Utils.StrToInt(dt.Rows[0]["id"].ToString(), 0));
        }

        /// <summary>
        /// 获取 Flash 轮换图片广告参数（pics=..&amp;links=..&amp;texts=..，与 NewsFactory.GetFlashImgNews 相同）
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <param name="imgcount">最多图片数</param>
        /// <param name="maxsize">缩略图大小</param>
        /// <param name="textlength">文字长度，0 为不显示文字</param>
        public static string GetFlashImgAdvs(int sortid, int imgcount, int maxsize, int textlength)
        {
            string pics = "", links = "", texts = "";
            int count = 0;
            // Walks every current ad of the category, of any type; sortid 0 means all categories.
            // Ads without an image are skipped.
            foreach (DataRow dr in GetAdvsList(sortid, 0, 0).Rows)
            {
                string img = dr["img"].ToString().Trim();
                if (img == "")
                {
                    continue;
                }
                // The three lists are built in step and joined with "|", so the nth entry of each
                // belongs to the same ad. Example with two ads: pics=a|b&links=u1|u2&texts=t1|t2.
                // When textlength is 0, texts stays empty.
                pics += (pics == "" ? "" : "|") + Attachments.GetThumbnail(img, maxsize);
                links += (links == "" ? "" : "|") + dr["url"].ToString().Trim();
                if (textlength != 0)
                {
                    texts += (texts == "" ? "" : "|") + Utils.GetSubString(dr["title"].ToString(), textlength, "...");
                }
                count++;
                // Only ads with an image count toward imgcount. Setting imgcount to 0 or less
                // means no limit.
                if (imgcount > 0 && count >= imgcount)
                {
                    break;
                }
            }
            return "pics=" + pics + "&links=" + links + "&texts=" + texts;
        }
        #endregion
    }
}
