/*
 * Manages information types grouped by sortid. Add, update and delete go to DatabaseProvider and
 * then remove the "/Focus/InfoTypeList" cache entry, so the next GetTypeList reloads the full
 * table from the database. GetTypeList keeps that whole table cached and filters it by sortid on
 * each call, turning matching rows into TypeInfo objects. Write failures return false, and a
 * failed name lookup returns an empty string.
 */
using System.Data;
using Focus.Cache;
using Focus.Common;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// InfoType 的摘要说明。
    /// </summary>
    public class InfoTypes
    {

        public static bool AddInfoType(int sortid, string typename, int displayorder, string description)
        {
            try
            {
                DatabaseProvider.GetInstance().AddInfoType(sortid,typename,displayorder,description);
                // The cache entry is removed only after the database call returns. If the insert
                // throws, the catch skips the eviction and the cached list stays as it was.
                FocusCache.GetCacheService().RemoveObject("/Focus/InfoTypeList");
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool UpdateInfoType(string typename, int displayorder, string description, int id)
        {
            try
            {
               DatabaseProvider.GetInstance().UpdateInfoType(typename, displayorder, description, id);
               FocusCache.GetCacheService().RemoveObject("/Focus/InfoTypeList");
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool DeleteInfoType(string idlist)
        {
            try
            {
                DatabaseProvider.GetInstance().DeleteInfoType(idlist);
                FocusCache.GetCacheService().RemoveObject("/Focus/InfoTypeList");
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetTypeName(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetTypeName(id);
            }
            catch
            {
                return "";
            }
        }

        public static int GetTypeRecordCount(int sortid)
        {
            return DatabaseProvider.GetInstance().GetInfoTypeRecordCount(sortid);
        }

        public static Common.Generic.List<TypeInfo> GetTypeList(int sortid)
        {
            FocusCache cache = FocusCache.GetCacheService();
            DataTable dtinfotype = cache.RetrieveObject("/Focus/InfoTypeList") as DataTable;

            if (dtinfotype == null)
            {
                dtinfotype = DatabaseProvider.GetInstance().GetInfoTypeList();
                cache.AddObject("/Focus/InfoTypeList", dtinfotype);
            }

            // Filtering runs on the cached table, so sortid 3 selects the rows with [sortid]=3. A
            // sortid with no matches yields an empty list rather than null.
            DataRow[] dr = dtinfotype.Select("[sortid]=" + sortid.ToString());
            int x = dr.Length;
            Common.Generic.List<TypeInfo> typelist = new Common.Generic.List<TypeInfo>();
            if (x > 0)
            {
                for (int i = 0; i < x; i++)
                {
                    TypeInfo typeinfo = new TypeInfo();
                    typeinfo.Id = int.Parse(dr[i]["id"].ToString());
                    typeinfo.Sortid = int.Parse(dr[i]["sortid"].ToString());
                    typeinfo.Typename = dr[i]["typename"].ToString();
                    typeinfo.Displayorder = int.Parse(dr[i]["displayorder"].ToString());
                    typeinfo.Description = dr[i]["description"].ToString();
                    typelist.Add(typeinfo);
                }
            }
            return typelist;
        }

    }
}
