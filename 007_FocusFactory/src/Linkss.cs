/*
 * Manages link records through the database provider and a shared cache. Single-record reads build
 * a LinksInfo from a data reader, while GetLinkList loads the whole link table once into the cache
 * key "/Focus/LinksList" and filters it in memory. MoveLinks and CopyLinks check a comma-separated
 * id list first; moving updates attachment sorts before the links, and copying reads each link and
 * inserts it again under the target sort. Several methods report failure as -1, null or an empty
 * string rather than throwing.
 */
namespace Focus.Factory
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using Focus.Cache;
    using Focus.Common;
    using Focus.Common.Generic;
    using Focus.Entity;
    using Focus.Data;

    /// <summary>
    /// Linkss 类用于管理网站链接
    /// </summary>
    public class Linkss
    {
        /// <summary>
        /// 添加链接
        /// </summary>
        public static int AddLink(LinksInfo _linksinfo)
        {
            // Any exception from the insert becomes -1, so callers must treat -1 as failure rather
            // than a provider result.
            try
            {
                return DatabaseProvider.GetInstance().AddLink(_linksinfo);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 将链接转移到新的栏目
        /// </summary>
        /// <returns>影响的记录数</returns>
        public static int UpdateLink(string idlist, int sortid)
        {
            // A null or rejected list returns -1 without touching the database; otherwise the
            // provider's count of changed rows is returned.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            return DatabaseProvider.GetInstance().UpdateLink(idlist, sortid);
        }

        /// <summary>
        /// 读取链接信息
        /// </summary>
        public static LinksInfo GetLinksInfo(int id)
        {
            LinksInfo linksinfo = new LinksInfo();
            IDataReader reader = DatabaseProvider.GetInstance().GetLinksInfo(id);

            // Unlike the Instrs reader, a missing row gives null here, so callers must check
            // before use.
            if (reader.Read())
            {
                linksinfo.Id = int.Parse(reader["id"].ToString());
                linksinfo.Uid = int.Parse(reader["uid"].ToString());
                linksinfo.Sortid = int.Parse(reader["sortid"].ToString());
                linksinfo.Typeid = int.Parse(reader["typeid"].ToString());
                linksinfo.Displayorder = int.Parse(reader["displayorder"].ToString());
                linksinfo.Name = reader["name"].ToString();
                linksinfo.Logo = reader["logo"].ToString();
                linksinfo.Url = reader["url"].ToString();
                linksinfo.Note = reader["note"].ToString();
                linksinfo.Attachments = reader["attachments"].ToString();
                linksinfo.State = int.Parse(reader["state"].ToString());
                reader.Close();
                return linksinfo;
            }
            else
            {
                reader.Close();
                return null;
            }

        }

        /// <summary>
        /// 获取链接名称
        /// </summary>
        public static string GetLinkName(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetLinkName(id);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取某个链接的附件
        /// </summary>
        /// <param name="id">链接Id</param>
        /// <returns>附件Id列表，格式0,3,5,x</returns>
        public static string GetLinkAttachments(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetLinkAttachments(id);
            }
            catch
            {
                return "";
            }
        }

        public static List<LinksInfo> GetLinkList(int sortid, int typeid)
        {
            FocusCache themecache = FocusCache.GetCacheService();
            // The full link table is cached once under this key and reused for every sortid and
            // typeid pair; only a cache miss reads it from the provider.
            DataTable dt = themecache.RetrieveObject("/Focus/LinksList") as DataTable;

            if (dt == null)
            {
                dt = DatabaseProvider.GetInstance().GetLinksList();
                themecache.AddObject("/Focus/LinksList", dt);
            }
            System.Text.StringBuilder condition = new System.Text.StringBuilder();
            condition.Append("[sortid]=" + sortid.ToString());
            // A typeid of zero or below drops the type filter, so sortid 5 with typeid 2 gives
            // "[sortid]=5 AND [typeid]=2", while typeid 0 gives "[sortid]=5" and every type in
            // that sort.
            if (typeid > 0)
            {
                condition.Append(" AND [typeid]=" + typeid.ToString());
            }
            DataRow[] drlist = dt.Select(condition.ToString());
            int count = drlist.Length;
            List<LinksInfo> linksinfolist = new List<LinksInfo>();
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    LinksInfo linksinfo = new LinksInfo();
                    linksinfo.Id = int.Parse(drlist[i]["id"].ToString());
                    linksinfo.Uid = int.Parse(drlist[i]["uid"].ToString());
                    linksinfo.Sortid = int.Parse(drlist[i]["sortid"].ToString());
                    linksinfo.Typeid = int.Parse(drlist[i]["typeid"].ToString());
                    // Display order, attachments and state are not read from the cached rows; each
                    // list item gets 0, an empty string and 0.
                    linksinfo.Displayorder = 0;
                    linksinfo.Name = drlist[i]["name"].ToString();
                    linksinfo.Logo = drlist[i]["logo"].ToString();
                    linksinfo.Url = drlist[i]["url"].ToString();
                    linksinfo.Note = drlist[i]["note"].ToString();
                    linksinfo.Attachments = "";
                    linksinfo.State = 0;
                    linksinfolist.Add(linksinfo);
                }
            }
            return linksinfolist;
        }


        /// <summary>
        /// 转移友情链接
        /// </summary>
        public static int MoveLinks(string idlist, int sortid)
        {
            int result;
            // A blank list is rejected before splitting; a list that passes both checks moves
            // attachments first, then the links, and returns UpdateLink's count.
            if (idlist.Trim() == "")
            {
                return -1;
            }
            if (!Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            Attachments.UpdateAttachmentSort(idlist, sortid);
            result = UpdateLink(idlist, sortid);
            return result;
        }

        /// <summary>
        /// 复制友情链接
        /// </summary>
        public static int CopyLinks(string linksidlist, int sortid)
        {
            if (!Utils.IsNumericArray(linksidlist.Split(',')))
            {
                return -1;
            }
            int result = 0;
            LinksInfo _links = null;
            string[] newsid = linksidlist.Split(',');
            for (int i = 0; i < newsid.Length; i++)
            {
                string tempid = newsid[i];

                // Ids with no stored link are skipped and not counted, so "4,9" with only link 4
                // stored returns 1; a repeated id is copied once per occurrence and counted each
                // time.
                _links = GetLinksInfo(Utils.StrToInt(tempid, 0));
                if (_links != null)
                {
                    // Each copy moves to the target sort, is reset to type 0 and takes that sort's
                    // maximum display order from the provider; the insert calls the provider
                    // directly, so its exceptions are not turned into -1 as in AddLink.
                    _links.Sortid = sortid;
                    _links.Typeid = 0;
                    _links.Displayorder = DatabaseProvider.GetInstance().GetLinkMaxDisplayOrder(sortid);
                    DatabaseProvider.GetInstance().AddLink(_links);
                    result++;
                }
            }

            return result;
        }
    }//End Class
}
