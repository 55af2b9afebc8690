/*
 * Manages a tree of categories kept through DatabaseProvider; most reads filter a DataTable of all
 * rows cached under "/Focus/SortList". Writes go to the database, and the derived columns are then
 * rebuilt in this order: SetSortlayer recomputes layer and parentidlist by walking parent links,
 * SetSortSubSortCountAndDispalyorder recounts children and renumbers display order depth-first
 * through FindChildNode, and SetSortPathList builds HTML breadcrumb links from parentidlist.
 * AdminCaches.ReSetSortList is called afterwards. FindChildNode collects its result in the shared
 * static ChildNode string, so callers reset it to "0" before each call.
 */
using System;
using System.IO;
using System.Data;
using System.Text;

using Focus.Config;
using Focus.Data;
using Focus.Entity;
using Focus.Cache;
using Focus.Common;
using Focus.Common.Generic;
using Focus.Common.Strings;

namespace Focus.Factory
{
    /// <summary>
    /// 栏目管理类。
    /// </summary>
    public class Sorts
    {

        /// <summary>
        /// 栏目父ID字符串
        /// </summary>
       public static string ChildNode = "0";

        #region 栏目类型部分

        /// <summary>
        /// 删除栏目类型。
        /// </summary>
        /// <param name="id">栏目类型ID</param>
        /// <returns>返回删除成功标志</returns>
        public static bool DeleteSortType(int id)
        {
            // System sort types are refused with false before any delete is attempted.
            if (DatabaseProvider.GetInstance().IsSystemSortType(id))
            {
                return false;
            }

            // Any exception from the provider becomes false, so the caller only learns that the
            // delete did not complete.
            try
            {
                DatabaseProvider.GetInstance().DeleteSortType(id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新栏目类型。
        /// </summary>
        /// <param name="typename">栏目类型名</param>
        /// <param name="managepage">栏目管理页面名</param>
        /// <param name="listpage">栏目列表页面名</param>
        /// <param name="viewpage">栏目浏览页面名</param>
        /// <param name="typeid">栏目类型ID</param>
        /// <returns>返回更新成功标志</returns>
        public static bool UpdateSortType(string typename, string managepage, string listpage, string viewpage, int typeid)
        {
            // The same system-type guard as DeleteSortType: a system type is never updated.
            if (DatabaseProvider.GetInstance().IsSystemSortType(typeid))
            {
                return false;
            }

            try
            {
                DatabaseProvider.GetInstance().UpdateSortType(typename, managepage, listpage, viewpage, typeid);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 栏目分类部分

        /// <summary>
        /// 插入栏目。
        /// </summary>
        /// <param name="_sortinfo">栏目信息实体</param>
        /// <returns>返回更新成功标志</returns>
        public static int AddSort(SortInfo _sortinfo)
        {
            // Returns the new id from the provider, or -1 when anything in the block throws.
            try
            {
                // Only the new row's path list is built, from whatever parentidlist the inserted
                // row holds; layers and child counts are not recomputed here, unlike UpdateSort
                // and DeleteSort.
                int i = DatabaseProvider.GetInstance().AddSort(_sortinfo);

                //访问路径更新
                SetSortPathList(i);

                //清理缓存
                AdminCaches.ReSetSortList();

                // If SetSortPathList or the cache reset throws after the insert, the row exists
                // but -1 is still returned.
                return i;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 更新栏目。
        /// </summary>
        /// <param name="_sortinfo">栏目信息实体</param>
        /// <returns>返回更新成功标志</returns>
        public static bool UpdateSort(SortInfo _sortinfo)
        {
            // A category cannot be its own parent; that case returns false without touching the
            // database.
            if (_sortinfo.Id != _sortinfo.Parentid)
            {
                try
                {
                    // A category cannot move under one of its own descendants either.
                    if (_sortinfo.Parentid != 0)
                    {
                        // FindChildNode appends to ChildNode, so it is reset first. For id 5 with
                        // children 7 and 9 the list becomes "0,5,7,9", and a new parent of 7 or 9
                        // is then rejected.
                        ChildNode = "0";
                        if (Utils.InArray(_sortinfo.Parentid.ToString(), FindChildNode(_sortinfo.Id.ToString())))
                        {
                            return false;
                        }
                    }

                    // The row is saved before the rebuild steps because each of them reads the
                    // whole table from the database, not from the cache. The order matters: path
                    // lists use the parentidlist that SetSortlayer writes.
                    DatabaseProvider.GetInstance().UpdateSort(_sortinfo);

                    //更新OID,OIDLIST
                    SetSortlayer();

                    //更新子栏目个数、显示排序
                    SetSortSubSortCountAndDispalyorder();

                    //访问路径更新（递归）
                    SetSortPathList();

                    //清理缓存
                    AdminCaches.ReSetSortList();

                    return true;
                }
                catch {return false;}
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 更新栏目URL。
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <param name="sorturl">栏目URL</param>
        /// <returns>返回更新成功标志</returns>
        public static bool UpdateSortUrl(int sortid, string sorturl)
        {
            try
            {
                // Only the URL column changes, so layers and paths are not rebuilt; the cache
                // reset still runs here, unlike in UpdateSortCounts and UpdateSortDisplayorder.
                DatabaseProvider.GetInstance().UpdateSortUrl(sortid, sorturl);
                
                //清理缓存
                AdminCaches.ReSetSortList();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 更新栏目信息条数。
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <param name="values">值</param>
        /// <returns>返回更新成功标志</returns>
        public static bool UpdateSortCounts(int sortid, int values)
        {
            try
            {
                // No AdminCaches.ReSetSortList call follows this update.
                DatabaseProvider.GetInstance().UpdateSortCounts(sortid, values);
                return true;
            }
            catch { return false; }
        }


        /// <summary>
        /// 更新栏目显示排序。
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <param name="displayorder">栏目显示排序</param>
        /// <returns>返回更新成功标志</returns>
        public static bool UpdateSortDisplayorder(int sortid, int displayorder)
        {
            try
            {
                // The provider takes (displayorder, sortid), the reverse of this method's
                // parameter order.
                DatabaseProvider.GetInstance().UpdateDisplayorderInSortById(displayorder, sortid);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 更新栏目访问路径列表。
        /// </summary>
        /// <param name="pathlist">栏目访问路径列表</param>
        /// <param name="id">栏目ID</param>
        /// <returns>返回更新成功标志</returns>
        public static bool UpdateSortPathList(string pathlist, int id)
        {
            try
            {
                // Both SetSortPathList overloads call this once per row; a failure becomes false
                // and the loop goes on with the next row.
                DatabaseProvider.GetInstance().UpdateSortPathList(pathlist, id);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 删除栏目。
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns>返回删除成功标志</returns>
        public static bool DeleteSort(int sortid)
        {
            // Attachments are looked up and removed before the row itself is deleted. An empty
            // string from GetSortAttachments, which is also its result on any exception, skips
            // that step.
            try
            {
                //删除栏目相关的类型附件
                string attachments = GetSortAttachments(sortid);
                if (attachments != "")
                {
                    Attachments.DeleteAttachment(attachments);
                }

                // Layers, child counts and display order are rebuilt after the delete, but path
                // lists are not.
                DatabaseProvider.GetInstance().DeleteSortById(sortid.ToString());

                //更新OID,OIDLIST
                SetSortlayer();

                //更新子栏目个数、显示排序
                SetSortSubSortCountAndDispalyorder();

                AdminCaches.ReSetSortList();
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取栏目属性。
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns>返回栏目信息实体</returns>
        public static SortInfo GetSortInfo(int id)
        {
            SortInfo _sortinfo = new SortInfo();
            // Reads the cached table, so the result reflects the database only as of the last
            // cache fill.
            DataTable dt = GetSortTable();

            //查找当前栏目记录
            DataRow[] drs = dt.Select("[id]=" + id.ToString());

            //循环栏目记录
            for (int i = 0; i < drs.Length; i++)
            {
                // The loop returns on its first match, so at most one row is read. A DBNull in a
                // numeric column turns into "" through ToString, and Parse then throws out of this
                // method.
                _sortinfo.Id = int.Parse(drs[i]["id"].ToString());
                _sortinfo.Typeid = int.Parse(drs[i]["typeid"].ToString());
                _sortinfo.Parentid = int.Parse(drs[i]["parentid"].ToString());
                _sortinfo.Parentname = drs[i]["parentname"].ToString();
                _sortinfo.Parentidlist = drs[i]["parentidlist"].ToString();
                _sortinfo.Pathlist = drs[i]["pathlist"].ToString();
                _sortinfo.Layer = int.Parse(drs[i]["layer"].ToString());
                _sortinfo.Subsortcount = int.Parse(drs[i]["subsortcount"].ToString());
                _sortinfo.Sortname = drs[i]["sortname"].ToString();
                _sortinfo.Sorturl = drs[i]["sorturl"].ToString();
                _sortinfo.Otherurl = drs[i]["otherurl"].ToString();
                _sortinfo.Navurl = drs[i]["navurl"].ToString();
                _sortinfo.Pagesize = int.Parse(drs[i]["pagesize"].ToString());
                _sortinfo.Managepage = drs[i]["managepage"].ToString();
                _sortinfo.Listpage = drs[i]["listpage"].ToString();
                _sortinfo.Viewpage = drs[i]["viewpage"].ToString();
                _sortinfo.Groupflag = drs[i]["groupflag"].ToString();
                _sortinfo.Attachextensions = drs[i]["attachextensions"].ToString();
                _sortinfo.Disablewatermark = short.Parse(drs[i]["disablewatermark"].ToString());
                _sortinfo.Img = drs[i]["img"].ToString();
                _sortinfo.System = short.Parse(drs[i]["system"].ToString());
                _sortinfo.Properties = short.Parse(drs[i]["properties"].ToString());
                _sortinfo.Attachments = drs[i]["attachments"].ToString();
                _sortinfo.Hidden = short.Parse(drs[i]["hidden"].ToString());
                _sortinfo.Decomposition = short.Parse(drs[i]["decomposition"].ToString());
                _sortinfo.Allowcomment = short.Parse(drs[i]["allowcomment"].ToString());
                _sortinfo.Postdatetime = drs[i]["postdatetime"].ToString();
                _sortinfo.Updatetime = drs[i]["updatetime"].ToString();
                return _sortinfo;
            }

            // An id with no row gives null, not an empty SortInfo.
            return null;

        }

        /// <summary>
        /// 获取栏目类型列表页面。
        /// </summary>
        /// <param name="id">栏目类型ID</param>
        /// <returns>返回栏目类型列表页面</returns>
        public static string GetSortTypeListPage(int id)
        {
            return DatabaseProvider.GetInstance().GetSortTypeListPage(id);
        }


        /// <summary>
        /// 读取栏目记录数的最大值。
        /// </summary>
        /// <returns>返回栏目记录数的最大值</returns>
        public static int GetSortMaxCounts()
        {
            return DatabaseProvider.GetInstance().GetSortMaxCounts();
        }

        /// <summary>
        /// 获取所有栏目的引用数
        /// </summary>
        public static int GetSumSortCounts()
        {
            return DatabaseProvider.GetInstance().GetSumSortCounts();
        }


        /// <summary>
        /// 获取栏目DataTable。
        /// </summary>
        /// <returns>返回DataTable</returns>
        public static DataTable GetSortTable()
        {
            FocusCache cache = FocusCache.GetCacheService();

            // The "as" cast treats a missing entry and a non-DataTable entry alike: either one
            // loads every row from the database and stores it under the same key.
            DataTable dt = cache.RetrieveObject("/Focus/SortList") as DataTable;
            if (dt == null)
            {
                dt = DatabaseProvider.GetInstance().GetSortTable();
                cache.AddObject("/Focus/SortList", dt);//加入缓存
            }
            return dt;
        }

        /// <summary>
        /// 获取栏目DataTable。
        /// </summary>
        /// <param name="parentid">父栏目ID</param>
        /// <returns>返回DataTable</returns>
        public static DataTable GetSortTable(int parentid)
        {
            DataTable dt = GetSortTable();
            string filterString = "[parentid]=" + parentid.ToString();
            DataRow[] drs = dt.Select(filterString);
            int drsCount = drs.Length;

            // Clone copies only the schema, so _dt has the cached table's columns and no rows.
            // ImportRow then copies each matching row, and the cached table itself is left
            // unchanged.
            DataTable _dt = new DataTable();
            _dt = dt.Clone();

            if (drsCount > 0)
            {
                for (int i = 0; i < drsCount; i++)
                {
                    _dt.ImportRow(drs[i]);
                }
            }
            return _dt;
        }



        /// <summary>
        /// 获取所有后台栏目列表。
        /// </summary>
        /// <param name="parentid">父栏目ID</param>
        /// <param name="options">选项，用于列出允许显示的栏目，若options=0则列出所有栏目，若options=1则列出允许显示的栏目（用于前台调用）</param>
        /// <returns>返回栏目列表</returns>
        public static List<SortInfo> GetSortList(int parentid, int options)
        {
            DataTable dt = GetSortTable();
            string filterString = "[parentid]=" + parentid.ToString();
            // Rows whose hidden is not 0 are excluded for every options value, and options of 1 or
            // more also require decomposition 1. For example, parentid 3 with options 1 gives
            // "[parentid]=3 AND [hidden]=0 AND [decomposition]=1".
            filterString += " AND [hidden]=0";
            if (options >= 1)
            {
                filterString += " AND [decomposition]=1";
            }
            DataRow[] drs = dt.Select(filterString);
            int drsCount = drs.Length;

            List<SortInfo> sortlist = new List<SortInfo>();

            if (drsCount > 0)
            {
                for (int i = 0; i < drsCount; i++)
                {
                    SortInfo _sortinfo = new SortInfo();
                    // Same column-to-property mapping as GetSortInfo; a DBNull in any parsed
                    // column makes the whole call throw.
                    _sortinfo.Id = int.Parse(drs[i]["id"].ToString());
                    _sortinfo.Typeid = int.Parse(drs[i]["typeid"].ToString());
                    _sortinfo.Parentid = int.Parse(drs[i]["parentid"].ToString());
                    _sortinfo.Parentname = drs[i]["parentname"].ToString();
                    _sortinfo.Parentidlist = drs[i]["parentidlist"].ToString();
                    _sortinfo.Pathlist = drs[i]["pathlist"].ToString();
                    _sortinfo.Layer = int.Parse(drs[i]["layer"].ToString());
                    _sortinfo.Subsortcount = int.Parse(drs[i]["subsortcount"].ToString());
                    _sortinfo.Sortname = drs[i]["sortname"].ToString();
                    _sortinfo.Sorturl = drs[i]["sorturl"].ToString();
                    _sortinfo.Pagesize = int.Parse(drs[i]["pagesize"].ToString());
                    _sortinfo.Otherurl = drs[i]["otherurl"].ToString();
                    _sortinfo.Navurl = drs[i]["navurl"].ToString();
                    _sortinfo.Managepage = drs[i]["managepage"].ToString();
                    _sortinfo.Listpage = drs[i]["listpage"].ToString();
                    _sortinfo.Viewpage = drs[i]["viewpage"].ToString();
                    _sortinfo.Groupflag = drs[i]["groupflag"].ToString();
                    _sortinfo.Attachextensions = drs[i]["attachextensions"].ToString();
                    _sortinfo.Disablewatermark = short.Parse(drs[i]["disablewatermark"].ToString());
                    _sortinfo.Img = drs[i]["img"].ToString();
                    _sortinfo.System = short.Parse(drs[i]["system"].ToString());
                    _sortinfo.Properties = short.Parse(drs[i]["properties"].ToString());
                    _sortinfo.Attachments = drs[i]["attachments"].ToString();
                    _sortinfo.Hidden = short.Parse(drs[i]["hidden"].ToString());
                    _sortinfo.Decomposition = short.Parse(drs[i]["decomposition"].ToString());
                    _sortinfo.Allowcomment = short.Parse(drs[i]["allowcomment"].ToString());
                    _sortinfo.Postdatetime = drs[i]["postdatetime"].ToString();
                    _sortinfo.Updatetime = drs[i]["updatetime"].ToString();
                 
                    sortlist.Add(_sortinfo);
                }
            }

            // No matching rows give an empty list, never null.
            return sortlist;
        }

        /// <summary>
        /// 获取所有栏目条数。
        /// </summary>
        /// <returns>返回栏目记录数</returns>
        public static int GetSortCount()
        {
            DataTable dt = GetSortTable();
            // Counts every cached row, hidden ones included, while the parentid overloads count
            // only children whose hidden is 0.
            return dt.Rows.Count;
        }

        /// <summary>
        /// 获取指定栏目下的子栏目记录数。
        /// </summary>
        /// <param name="parentid">栏目ID</param>
        /// <returns>返回栏目记录数</returns>
        public static int GetSortCount(int parentid)
        {
            // Options 0 still drops hidden children but does not test decomposition.
            return GetSortCount(parentid, 0);
        }

        /// <summary>
        /// 获取指定栏目下的子栏目记录数。
        /// </summary>
        /// <param name="parentid">栏目ID</param>
        /// <param name="options">选项，用于列出允许显示的栏目，若options=0则列出所有栏目，若options=1则列出允许显示的栏目（用于前台调用）</param>
        /// <returns>返回栏目记录数</returns>
        public static int GetSortCount(int parentid, int options)
        {
            DataTable dt = GetSortTable();
            string filterString = "[parentid]=" + parentid.ToString();
            filterString += " AND [hidden]=0";
            if (options >= 1)
            {
                filterString += " AND [decomposition]=1";
            }
            DataRow[] drs = dt.Select(filterString);
            int drsCount = drs.Length;

            return drsCount;
        }

        /// <summary>
        /// 逆向获取栏目父ID字符串。
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns>返回栏目父ID字符串</returns>
        public static string GetSortParentidList(int sortid)
        {
            DataTable dt = GetSortTable();

            DataRow[] dr = dt.Select("[id]=" + sortid.ToString());

            try
            {
                //初始化StringBuilder实例
                StringBuilder sBuilder = new StringBuilder();
                // Each matching row's parentidlist is appended without a separator. With one row
                // per id this is just that row's list; no match gives "".
                for (int i = 0; i < dr.Length; i++)
                    sBuilder.Append(dr[i]["parentidlist"].ToString());
                return sBuilder.ToString().Trim();
            }
            catch { return ""; }
        }

        /// <summary>
        /// 根据父ID获取子栏目ID字符串。
        /// </summary>
        /// <param name="parentid">栏目ID</param>
        /// <returns>返回栏目ID字符串</returns>
        public static string GetChildSort(int parentid)
        {
            DataTable dt = GetSortTable();

            DataRow[] dr = dt.Select("[parentid]=" + parentid.ToString());

            try
            {
                //初始化StringBuilder实例
                StringBuilder sBuilder = new StringBuilder();
                for (int i = 0; i < dr.Length; i++)
                {
                    sBuilder.Append(",");
                    sBuilder.Append(dr[i]["id"].ToString());
                }
                // Every id is prefixed with a comma, so Remove(0,1) drops the first one: children
                // 7 and 9 give ",7,9" and then "7,9". With no children the builder is empty,
                // Remove throws, and the catch returns "".
                return sBuilder.ToString().Trim().Remove(0,1);
            }
            catch { return ""; }
        }


        /// <summary>
        /// 根据栏目ID获取传统的栏目名称。
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns>返回栏目名称</returns>
        public static string GetSortName(int id)
        {
            return DatabaseProvider.GetInstance().GetSortName(id);

        }



        /// <summary>
        /// 获取栏目树标记
        /// </summary>
        /// <returns>返回栏目树HTML</returns>
        public static string GetSortTree()
        {
            return DatabaseProvider.GetInstance().GetSortTree();
        }

        /// <summary>
        /// 获取栏目树标记
        /// </summary>
        /// <param name="sorts">栏目ID</param>
        /// <returns>返回栏目树标记</returns>
        public static string GetSortTree(string sorts)
        {
            string where = "";
            // Only the empty string selects all rows with id above zero. Null takes the else
            // branch, where ?? makes it a single empty entry that does not parse.
            if (sorts == "")
            {
                where = "[id]>0";
            }
            else
            {
                //只保留数字栏目ID
                StringBuilder safeSorts = new StringBuilder();
                foreach (string s in (sorts ?? "").Split(','))
                {
                    int sortid;
                    // Entries that are not integers are dropped, and the rest are written back
                    // from the parsed values, so " 3, x,12" becomes "3,12". If nothing parses, the
                    // clause is "[id] IN()".
                    if (int.TryParse(s.Trim(), out sortid))
                    {
                        if (safeSorts.Length > 0)
                        {
                            safeSorts.Append(",");
                        }
                        safeSorts.Append(sortid.ToString());
                    }
                }
                where = string.Format("[id] IN({0})", safeSorts.ToString());
            }

            return DatabaseProvider.GetInstance().GetSortTree(where);
        }

        /// <summary>
        /// 获取栏目访问路径列表（完整的访问路径）。
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns>返回栏目访问路径列表</returns>
        public static string GetPathList(int id)
        {
            return DatabaseProvider.GetInstance().GetPathList(id);
        }

        /// <summary>
        /// 获取栏目URL。
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns>返回栏目URL</returns>
        public static string GetSortUrl(int id)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetSortUrl(id);
            }
            catch { return ""; }
        }

        /// <summary>
        /// 获取栏目所使用的类型附件。
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns>类型附件字符串</returns>
        public static string GetSortAttachments(int id)
        {
            try
            {
                // DeleteSort reads this empty string as having no attachments to remove.
                return DatabaseProvider.GetInstance().GetSortAttachments(id);
            }
            catch { return ""; }
        }

        /// <summary>
        /// 判断栏目是否为系统栏目。
        /// </summary>
        /// <param name="id">栏目ID</param>
        /// <returns>返回判断结果</returns>
        public static bool IsSystemSort(int id)
        {
            return DatabaseProvider.GetInstance().IsSystemSort(id);
        }

        /// <summary>
        /// 根据父栏目更新本栏目级别和列表。
        /// </summary>
        public static void SetSortlayer()
        {
            // Reads straight from the database rather than the cache, so it sees the write that
            // came just before it.
            DataTable dt = DatabaseProvider.GetInstance().GetSortTable();
            //循环栏目表
            foreach (DataRow dr in dt.Rows)
            {
                int layer = 0;          //本栏目级别初始化为0级
                string idlist = "";     //本栏目父ID字符串中间变量

                string thisparentid = dr["parentid"].ToString().Trim();   //本栏目父ID
                // Top-level rows get layer 0 and the parent list "0".
                if (thisparentid == "0")
                {
                    DatabaseProvider.GetInstance().SetSortlayer(layer, "0", int.Parse(dr["id"].ToString()));
                    continue;
                }
                // Climbs one parent per pass until a parent of 0 comes back, putting each ancestor
                // in front, so the list runs from the root and layer equals the number of
                // ancestors. Row 9 under 5, which is under 2, which is top-level: pass 1 gives
                // "5,", pass 2 reaches 0 and gives "2,5,". The loop has no depth limit.
                while (true)
                {
                    string previousparentid = thisparentid;     //上一栏目父ID
                    thisparentid = DatabaseProvider.GetInstance().GetSortParentidById(int.Parse(thisparentid)).ToString();    //本栏目父ID

                    layer++;
                    if (thisparentid != "0")
                    {
                        //增加级别数
                        idlist = previousparentid + "," + idlist;
                    }
                    else
                    {
                        //直到遇到顶级栏目时退出
                        idlist = previousparentid + "," + idlist;
                        // Substring drops the trailing comma left by the prefixing, so "2,5," is
                        // stored as "2,5" with layer 2.
                        DatabaseProvider.GetInstance().SetSortlayer(layer, idlist.Substring(0, idlist.Length - 1), int.Parse(dr["id"].ToString()));
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 根据父栏目更新本栏目子栏目个数、显示排序。
        /// </summary>
        public static void SetSortSubSortCountAndDispalyorder()
        {
            DataTable dt = DatabaseProvider.GetInstance().GetSortTable();
            //循环栏目表
            foreach (DataRow dr in dt.Rows)
            {
                // Direct children are counted in the same in-memory table, and each row gets its
                // own database update.
                int counts = 0;          //本栏目子栏目个数
                //循环栏目表
                foreach (DataRow dr_Parentid in dt.Select("parentid=" + dr["id"].ToString()))
                {
                    counts++;
                }
                DatabaseProvider.GetInstance().UpdateSubSortCount(counts, int.Parse(dr["id"].ToString()));
            }
            // With a single row the child counts are written, but display order is left as it was.
            if (dt.Rows.Count == 1) return;
            // One counter runs across all top-level trees in FindChildNode's depth-first order.
            // Top-level 1 with child 4, followed by top-level 2, gives 1→1, 4→2 and 2→3.
            int Displayorder = 1;
            //循环顶级栏目
            foreach (DataRow dr_Parentid0 in dt.Select("parentid=0"))
            {
                 if (dr_Parentid0["parentid"].ToString() == "0")
                 {
                    ChildNode = "0";
                    // FindChildNode returns "0,1,4" for root 1. The leading comma makes ",0,1,4",
                    // and removing ",0," leaves "1,4", which is split into the ids to number.
                    string aa = ("," + FindChildNode(dr_Parentid0["id"].ToString())).Replace(",0,", "");
                    string[] ss = aa.Split(',');
                    foreach (string s in ss)
                    {
                        DatabaseProvider.GetInstance().UpdateDisplayorderInSortById(Displayorder, int.Parse(s));
                        Displayorder += 1;
                    }
                }
            }
        }

        /// <summary>
        /// 获取栏目父ID字符串
        /// </summary>
        /// <param name="correntfid">栏目ID</param>
        /// <returns>栏目父ID字符串</returns>
        public static string FindChildNode(string correntfid)
        {
            lock (ChildNode)
            {
                // The children of each node are fetched from the database, so one query is run per
                // node in the subtree.
                DataTable dt = DatabaseProvider.GetInstance().GetIdInSortByParentid(int.Parse(correntfid));
                // The node goes in before its children (pre-order), and each child's subtree
                // finishes before the next child starts. Because the result builds up in the
                // shared field, it includes whatever ChildNode held before the first call.
                ChildNode = ChildNode + "," + correntfid;
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        FindChildNode(dr["id"].ToString());
                    }
                    dt.Dispose();
                }
                else
                {
                    dt.Dispose();
                }

                // The recursive calls return this same accumulated string; their return values are
                // not used because the field already holds the update.
                return ChildNode;
            }
        }

        /// <summary>
        /// 根据当前栏目更新栏目的访问路径列表（递归）。
        /// </summary>
        public static void SetSortPathList()
        {
            GeneralConfigInfo config = GeneralConfigs.GetConfig();
            // Reads the database table and relies on the parentidlist values that SetSortlayer
            // wrote, which is why UpdateSort calls SetSortlayer first.
            DataTable dt = DatabaseProvider.GetInstance().GetSortTable();

            //循环栏目
            foreach (DataRow dr in dt.Rows)
            {
                string pathlist = "";

                // parentidlist runs from the root down, e.g. "2,5", so links come out from root to
                // leaf. A top-level row holds "0", and an id that matches no row adds nothing.
                string[] ParentIdNodes = dr["parentidlist"].ToString().Trim().Split(',');
                //循环栏目
                foreach (string ParentNode in ParentIdNodes)
                {
                    if (ParentNode.Trim() != "")
                    {
                        // Ancestors with properties 2 are skipped along with their separator.
                        // Otherwise a navurl gives a direct link, properties 1 links to
                        // sortlist-<id>.<Extname>, and anything else links to the type's list
                        // page.
                        DataRow[] drs = dt.Select("[id]=" + ParentNode);
                        //非顶级栏目
                        if (drs.Length > 0)
                        {
                            //特定栏目不生成URL
                            if (int.Parse(drs[0]["properties"].ToString()) != 2)
                            {
                                //第2栏目及之后加分割符>>
                                if (pathlist != "")
                                {
                                    pathlist += " >> ";
                                }

                                //导航URL
                                if (drs[0]["navurl"].ToString().Trim() != "")
                                {
                                    pathlist += "<a href=\"" + drs[0]["navurl"].ToString() + "\" target=\"_top\">" + drs[0]["sortname"].ToString() + "</a>";
                                    // The continue skips the properties tests below, so a navurl
                                    // takes precedence over the generated page links.
                                    continue;
                                }

                                //列表页
                                if (int.Parse(drs[0]["properties"].ToString()) == 1)
                                {
                                    pathlist += "<a href=\"sortlist-" + drs[0]["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + drs[0]["sortname"].ToString() + "</a>";
                                }
                                //非列表页
                                else
                                {
                                    // The list page loses its extension and gains the id: a type
                                    // list page "newslist.aspx" with id 5 and Extname "html" gives
                                    // "newslist-5.html".
                                    pathlist += "<a href=\"" + Path.GetFileNameWithoutExtension(GetSortTypeListPage(int.Parse(drs[0]["typeid"].ToString()))) + "-" + drs[0]["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + drs[0]["sortname"].ToString() + "</a>";
                                }
                            }
                        }
                    }
                }

                //非顶级栏目
                //特定栏目不生成URL
                if (int.Parse(dr["properties"].ToString()) != 2)
                {
                    //第2栏目及之后加分割符>>
                    if (pathlist != "")
                    {
                        // Reached only when the row's own properties is not 2. A properties 2 row
                        // stores just its ancestors' links, which can be the empty string.
                        pathlist += " >> ";
                    }

                    //导航URL
                    if (dr["navurl"].ToString().Trim() != "")
                    {
                        pathlist += "<a href=\"" + dr["navurl"].ToString() + "\" target=\"_top\">" + dr["sortname"].ToString() + "</a>";
                    }
                    else
                    {
                        //列表页
                        if (int.Parse(dr["properties"].ToString()) == 1)
                        {
                            pathlist += "<a href=\"sortlist-" + dr["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + dr["sortname"].ToString() + "</a>";
                        }
                        //非列表页
                        else
                        {
                            pathlist += "<a href=\"" + Path.GetFileNameWithoutExtension(GetSortTypeListPage(int.Parse(dr["typeid"].ToString()))) + "-" + dr["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + dr["sortname"].ToString() + "</a>";
                        }
                    }
                }

                //更新栏目访问路径
                UpdateSortPathList(pathlist, int.Parse(dr["id"].ToString()));
            }
        }

        /// <summary>
        /// 根据指定栏目ID更新栏目的访问路径列表。
        /// </summary>
        public static void SetSortPathList(int sortid)
        {
            GeneralConfigInfo config = GeneralConfigs.GetConfig();
            DataTable dt = DatabaseProvider.GetInstance().GetSortTable();

            // Unlike the parameterless overload, properties 2 is not tested here, so every
            // ancestor and the row itself get a link.
            DataRow[] drArray = dt.Select("[id]=" + sortid.ToString());
            string pathlist = "";

            // An id with no row writes nothing.
            if (drArray.Length > 0)
            {
                // Uses the parentidlist the row already has; AddSort calls this right after the
                // insert.
                string[] ParentIdNodes = drArray[0]["parentidlist"].ToString().Trim().Split(',');
                //循环栏目
                foreach (string ParentNode in ParentIdNodes)
                {
                    if (ParentNode.Trim() != "")
                    {
                        DataRow[] parentsortid = dt.Select("[id]=" + ParentNode);
                        //非顶级栏目
                        if (parentsortid.Length > 0)
                        {
                            //第2栏目及之后加分割符>>
                            if (pathlist != "")
                            {
                                pathlist += " >> ";
                            }
                            //导航URL
                            if (parentsortid[0]["navurl"].ToString().Trim() != "")
                            {
                                pathlist += "<a href=\"" + parentsortid[0]["navurl"].ToString() + "\" target=\"_top\">" + parentsortid[0]["sortname"].ToString() + "</a>";
                            }
                            //列表页
                            else if (int.Parse(parentsortid[0]["properties"].ToString()) == 1)
                            {
                                pathlist += "<a href=\"sortlist-" + parentsortid[0]["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + parentsortid[0]["sortname"].ToString() + "</a>";
                            }
                            //非列表页
                            else
                            {
                                pathlist += "<a href=\"" + Path.GetFileNameWithoutExtension(GetSortTypeListPage(int.Parse(parentsortid[0]["typeid"].ToString()))) + "-" + parentsortid[0]["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + parentsortid[0]["sortname"].ToString() + "</a>";
                            }
                        }
                    }
                }

                //非顶级栏目
                //第2栏目及之后加分割符>>
                if (pathlist != "")
                {
                    // Even for a top-level row the row's own link is always appended, so its path
                    // list is never empty.
                    pathlist += " >> ";
                }

                //导航URL
                if (drArray[0]["navurl"].ToString().Trim() != "")
                {
                    pathlist += "<a href=\"" + drArray[0]["navurl"].ToString() + "\" target=\"_top\">" + drArray[0]["sortname"].ToString() + "</a>";
                }
                else
                {
                    //列表页
                    if (int.Parse(drArray[0]["properties"].ToString()) == 1)
                    {
                        pathlist += "<a href=\"sortlist-" + drArray[0]["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + drArray[0]["sortname"].ToString() + "</a>";
                    }
                    //非列表页
                    else
                    {
                        // Same naming rule as the ancestor links: list page without extension, a
                        // dash, the id, then the configured extension.
                        pathlist += "<a href=\"" + Path.GetFileNameWithoutExtension(GetSortTypeListPage(int.Parse(drArray[0]["typeid"].ToString()))) + "-" + drArray[0]["id"].ToString() + "." + config.Extname + "\" target=\"_top\">" + drArray[0]["sortname"].ToString() + "</a>";
                    }
                }

                //更新栏目访问路径
                UpdateSortPathList(pathlist, int.Parse(drArray[0]["id"].ToString()));
            }
        }
        #endregion
    }
}
