/*
 * Wraps the database provider's download-record calls in static helpers, mostly as thin
 * pass-throughs. Several write and read helpers catch every exception and return -1, false or ""
 * instead. The count and list searches build SQL WHERE fragments with the configured table prefix
 * and feed them to GetDownLoadRecordCount and GetDownLoadList. The count and list searches build
 * their filters the same way, so a page and its total describe the same rows. The three
 * ranked-list readers keep their DataTable in FocusCache under a short-timeout strategy.
 * MoveDownload and CopyDownload are built on UpdateDownLoadSort, GetDownLoadInfo and PostDownLoad.
 */
using System;
using System.Data;
using System.Text;
using Focus.Cache;
using Focus.Config;
using Focus.Common;

namespace Focus.Factory
{
	/// <summary>
	/// 下载类
	/// </summary>
	public class DownLoads
	{
		/// <summary>
		/// 添加新下载文件或程序
		/// </summary>
		/// <param name="_downloadinfo">实体状态的下载信息方法</param>
		/// <returns>succeed: 返回新添加的下载资料的downloadid; failed: -1</returns>
		public static int PostDownLoad(Entity.DownLoadInfo _downloadinfo)
		{
			// Any exception from the provider becomes -1, so callers test the return value rather
			// than catching.
			try
			{
				return Data.DatabaseProvider.GetInstance().PostDownLoad(_downloadinfo);
			}
			catch
			{
				return -1;
			}
		}


		/// <summary>
		/// 更新下载信息
		/// </summary>
		/// <param name="_downloadinfo">实体状态的下载信息</param>
		/// <returns>succeed: true; failed: false</returns>
		public static bool UpdateDownLoad(Entity.DownLoadInfo _downloadinfo)
		{
			try
			{
				// The provider's return value is discarded; true only means no exception was
				// thrown, not that a row changed.
				Data.DatabaseProvider.GetInstance().UpdateDownLoad(_downloadinfo);
				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// 下载移动(快捷操作)
		/// </summary>
		/// <param name="idlist">要移动的下载编号列表</param>
		/// <param name="sortid">目标类别id</param>
		/// <returns>succeed: 移动下载的数量; failed: -1</returns>
		public static int UpdateDownLoadSort(string idlist, int sortid)
		{
			// Unlike its neighbours this has no try/catch, so provider exceptions reach the
			// caller, including MoveDownload.
			return Data.DatabaseProvider.GetInstance().UpdateDownLoadSort(idlist, sortid);
		}


		/// <summary>
		/// 增加下载的点击量
		/// </summary>
		/// <param name="id">下载编号</param>
		/// <param name="scount">点击量</param>
		/// <returns>succeed: true; failed: false</returns>
		public static bool UpdateDownLoadCount(int id, int scount)
		{
			// Both values must be at least 1; for example id 5 with scount 0 returns false without
			// touching the database.
			if(id < 1 || scount < 1)
				return false;

			// True only when the provider returns exactly 1.
			return Data.DatabaseProvider.GetInstance().UpdateDownLoadCount(id, scount) == 1;
		}


		/// <summary>
		/// 更新下载列表的图片
		/// </summary>
		/// <param name="img">下载列表的图片</param>
		/// <param name="id">下载编号</param>
		/// <returns>succeed: true; failed: fase</returns>
		public static bool UpdateDownLoadImg(string img, int id)
		{
			try
			{
				// As in UpdateDownLoad, true only means the call did not throw.
				Data.DatabaseProvider.GetInstance().UpdateDownLoadImg(img, id);
				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// 删除下载
		/// </summary>
		/// <param name="idlist">要删除的下载编号列表</param>
		/// <returns>succeed: true; failed: false</returns>
		public static bool DeleteDownLoad(string idlist)
		{
			try
			{
				// The id list goes to the provider as given; only a thrown exception yields false.
				Data.DatabaseProvider.GetInstance().DeleteDownLoad(idlist);
				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// 获取下载信息
		/// </summary>
		/// <param name="id">下载编号</param>
		/// <returns>succeed: 下载信息; failed: null</returns>
		public static Entity.DownLoadInfo GetDownLoadInfo(int id)
		{
			// The object is filled and returned only if the query yields a row.
			Entity.DownLoadInfo downloadinfo = new Entity.DownLoadInfo();

			// The using block disposes the reader on every path, including when a parse below
			// throws.
			using(System.Data.IDataReader reader = Data.DatabaseProvider.GetInstance().GetDownLoadInfo(id))
			{
                // Only the first row is read; any further rows are ignored.
                if (reader.Read())
                {
                    // int.Parse has no fallback here: an empty or non-numeric column
                    // (DBNull.ToString() gives "") throws, and the exception leaves this method
                    // uncaught.
                    downloadinfo.Id = int.Parse(reader["id"].ToString());
                    downloadinfo.Uid = int.Parse(reader["uid"].ToString());
                    downloadinfo.Sortid = int.Parse(reader["sortid"].ToString());
                    downloadinfo.Typeid = int.Parse(reader["typeid"].ToString());
                    downloadinfo.Softname = reader["softname"].ToString();
                    downloadinfo.Poster = reader["poster"].ToString();
                    downloadinfo.Share = reader["share"].ToString();
                    downloadinfo.System = reader["system"].ToString();
                    // Unlike the int.Parse columns, star goes through Utils.StrToInt with 1 passed
                    // as the fallback argument.
                    downloadinfo.Star = Utils.StrToInt(reader["star"].ToString(), 1);
                    downloadinfo.Keyword = reader["keyword"].ToString();
                    downloadinfo.FileSize = reader["filesize"].ToString();
                    downloadinfo.Note = reader["note"].ToString();
                    downloadinfo.Download1 = reader["download1"].ToString();
                    downloadinfo.Download2 = reader["download2"].ToString();
                    downloadinfo.Counts = int.Parse(reader["counts"].ToString());
                    downloadinfo.Postdatetime = reader["postdatetime"].ToString();
                    downloadinfo.Img = reader["img"].ToString();
                    downloadinfo.Firstindex = int.Parse(reader["firstindex"].ToString());
                    downloadinfo.Attachments = reader["attachments"].ToString();
                    downloadinfo.State = int.Parse(reader["state"].ToString());

                    // Closed before returning; the using block's Dispose still runs afterwards.
                    reader.Close();

                    return downloadinfo;
                }
                else
                {
                    reader.Close();

                    // Null means no such id; CopyDownload relies on this to skip missing records.
                    return null;
                }
			}
		}


		/// <summary>
		/// 取得下载的名称
		/// </summary>
		/// <param name="id">下载编号</param>
		/// <returns>succeed: 下载的名称; failed: ""</returns>
		public static string GetDownLoadSoftName(int id)
		{
			try
			{
				// Exceptions become an empty string, so "" covers both a blank name and a failed
				// lookup.
				return Data.DatabaseProvider.GetInstance().GetDownLoadSoftName(id);
			}
			catch
			{
				return "";
			}
		}


		/// <summary>
		/// 获得下载附件
		/// </summary>
		/// <param name="did">下载编号</param>
		/// <returns>succeed: 下载附件; failed: ""</returns>
		public static string GetDownLoadAttachments(int did)
		{
			try
			{
				return Data.DatabaseProvider.GetInstance().GetDownLoadAttachments(did);
			}
			catch
			{
				return "";
			}
		}


		/// <summary>
		/// 获得下载总数
		/// </summary>
		/// <param name="condition">查询条件(如不加限制填写空字符)</param>
		/// <returns>下载总数</returns>
		public static int GetDownLoadRecordCount(string condition)
		{
			// The condition is handed to the provider unchanged, so callers build it as a SQL
			// fragment.
			return Data.DatabaseProvider.GetInstance().GetDownLoadRecordCount(condition);
		}


		/// <summary>
		/// 根据类别获得下载总数
		/// </summary>
		/// <param name="sortid">类别Id</param>
		/// <returns>下载总数</returns>
        public static int GetDownLoadRecordCount(int sortid)
        {
            // For sortid 7 this builds "[<prefix>downloads].sortid=7".
            string condition = "[" + BaseConfigs.GetTablePrefix + "downloads].sortid=" + sortid.ToString();
            return GetDownLoadRecordCount(condition);
        }

        /// <summary>
        /// 取得根据字段，关键字及类别搜索的结果数
        /// </summary>
        /// <param name="searchtype">搜索字段</param>
        /// <param name="keyword">关键词</param>
        /// <param name="sortid">类别ID</param>
        /// <returns>搜索到的下载资料记录数</returns>
        public static int GetSearchDownLoadRecordCount(string searchtype, string keyword, int sortid)
        {
            StringBuilder searchsql = new StringBuilder();

            // The always-present "id>0" clause lets every later filter start with " AND ".
            searchsql.Append("[" + BaseConfigs.GetTablePrefix + "downloads].[id]>0");

            // A sortid of 0 adds no category filter.
            if (sortid != 0)
            {
                searchsql.Append(" AND [" + BaseConfigs.GetTablePrefix + "downloads].[sortid]=" + sortid.ToString());
            }

            // An empty keyword skips the text filter entirely, and searchtype is then ignored.
            if (keyword != "")
            {
                if (searchtype != "")
                {
                    // searchtype names the column: after Utils.RegEsc, "]" is doubled so it stays
                    // inside the brackets, and single quotes in the keyword are doubled so it
                    // stays inside the LIKE literal.
                    searchsql.Append(string.Format(" AND [{0}downloads].[{1}] LIKE '%{2}%'", BaseConfigs.GetTablePrefix,
                        Utils.RegEsc(searchtype).Replace("]", "]]"), Utils.RegEsc(keyword).Replace("'", "''")));
                }
                else
                {
                    // Without a searchtype the keyword is matched against softname.
                    searchsql.Append(string.Format(" AND [{0}downloads].[softname] LIKE '%{1}%'", BaseConfigs.GetTablePrefix,
                        Utils.RegEsc(keyword).Replace("'", "''")));
                }
            }

            // For sortid 3 and an empty keyword the condition is "[<prefix>downloads].[id]>0 AND
            // [<prefix>downloads].[sortid]=3".
            return GetDownLoadRecordCount(searchsql.ToString());
        }

        /// <summary>
        /// 获得指定类别的资料总数
        /// </summary>
        /// <param name="sortids">类别ID列表</param>
        /// <returns>资料总数</returns>
		public static int GetDownLoadCount(string sortids)
		{
			// Returns 0 for null, or when Utils.IsNumericArray rejects the comma-separated pieces,
			// for example "1,2,x".
			if (sortids == null || !Utils.IsNumericArray(sortids.Split(',')))
				return 0;

			// The list is inserted as given, so "1,2,3" becomes IN(1,2,3).
			return GetDownLoadRecordCount("["+BaseConfigs.GetTablePrefix+"downloads].[sortid] IN("+sortids+")");
		}


		/// <summary>
		/// 获得下载列表
		/// </summary>
		/// <param name="pagesize">每页数量</param>
		/// <param name="currentpage">当前页码</param>
		/// <param name="condition">查询条件(如不加限制填写空字符)</param>
		/// <returns>下载列表，DataTable形式</returns>
		public static DataTable GetDownLoadList(int pagesize, int currentpage, string condition)
		{
			return Data.DatabaseProvider.GetInstance().GetDownLoadList(pagesize, currentpage, condition);
		}


		/// <summary>
		/// 根据类别获得下载列表
		/// </summary>
		/// <param name="pagesize">每页数量</param>
		/// <param name="currentpage">当前页码</param>
		/// <param name="sortid">类别id</param>
		/// <returns>下载列表(DataTable)</returns>
		public static DataTable GetDownLoadList(int pagesize, int currentpage, int sortid)
		{
			// Same filter as the sortid count overload but with the column bracketed; the two must
			// stay equivalent for page and total to match.
			string condition = string.Format("[{0}downloads].[sortid]={1}", BaseConfigs.GetTablePrefix, sortid.ToString()); 
			return GetDownLoadList(pagesize, currentpage, condition);
		}


		/// <summary>
		/// 获取相关下载
		/// </summary>
		/// <param name="keyword">关键词</param>
		/// <returns>相关下载(DataTable)</returns>
		public static DataTable GetAboutSoftList(string keyword)
		{
			// A null keyword is passed to string.Format as null, which formats as empty and gives
			// LIKE '%%'.
			string condition = string.Format("[{0}downloads].[softname] LIKE '%{1}%'", BaseConfigs.GetTablePrefix,
				keyword == null ? keyword : keyword.Replace("'", "''"));
			// Always asks the provider for the first page of 10 rows.
			return Data.DatabaseProvider.GetInstance().GetDownLoadList(10, 1, condition);
		}


		/// <summary>
		/// 根据字段、关键字、类别ID查询
		/// </summary>
		/// <param name="pagesize">每页数量</param>
		/// <param name="currentpage">当前页码</param>
		/// <param name="searchtype">搜索字段</param>
		/// <param name="keyword">关键词</param>
		/// <param name="sortid">类别ID</param>
		/// <returns>搜索到的下载列表DataTable</returns>
		public static DataTable GetSearchDownloadList(int pagesize, int currentpage, string searchtype,
			string keyword, int sortid)
		{
			// Mirrors GetSearchDownLoadRecordCount clause for clause; edit both together or totals
			// and pages disagree.
			StringBuilder searchsql = new StringBuilder();
			
			searchsql.Append("["+BaseConfigs.GetTablePrefix+"downloads].[id]>0");

			if(sortid != 0)
			{
				searchsql.Append(" AND ["+BaseConfigs.GetTablePrefix+"downloads].[sortid]="+sortid);
			}

			if(keyword != "")
			{
				if(searchtype != "")
				{
                    searchsql.Append(string.Format(" AND [{0}downloads].[{1}] LIKE '%{2}%'", BaseConfigs.GetTablePrefix,
                    Utils.RegEsc(searchtype).Replace("]", "]]"), Utils.RegEsc(keyword).Replace("'", "''")));
				}
				else
				{
                    searchsql.Append(string.Format(" AND [{0}downloads].[softname] LIKE '%{1}%'", BaseConfigs.GetTablePrefix,
                    Utils.RegEsc(keyword).Replace("'", "''")));
				}
			}

			// Goes through the condition overload, which passes straight to the provider.
			return GetDownLoadList(pagesize, currentpage, searchsql.ToString());
		}


		/// <summary>
		/// 获得热门下载列表
		/// </summary>
		/// <param name="days">天数限制(如不加限制可为0)</param>
		/// <returns>热门下载列表(DataTable)</returns>
		public static DataTable GetHotDownLoadList(int days)
		{
			FocusCache cache = FocusCache.GetCacheService();
			// The cache key does not include days, so a cached table is returned whatever days a
			// later caller passes until it expires.
			DataTable dt = cache.RetrieveObject("/Focus/HotDownLoad") as DataTable;

			// A missing entry, or one that is not a DataTable, counts as a miss.
			if (dt != null)
			{
				return dt;
			}

			dt = Data.DatabaseProvider.GetInstance().GetHotDownloadList(days);
			
			ICacheStrategy strategy = new FocusCacheStrategy();
			// TimeOut is set on a fresh strategy used only for this insert.
			strategy.TimeOut = 5;

			// The strategy must be loaded before AddObject to apply; restoring the default
			// afterwards stops later inserts elsewhere from inheriting the short timeout.
			cache.LoadCacheStrategy(strategy);
			cache.AddObject("/Focus/HotDownLoad", dt);
			cache.LoadDefaultCacheStrategy();
			
			return dt;
		}


		/// <summary>
		/// 获得近期热门下载列表
		/// </summary>
		/// <returns>近期热门下载列表(DataTable)</returns>
		public static DataTable GetDaysDownLoadList(int days)
		{
			FocusCache cache = FocusCache.GetCacheService();
			// The key ignores days, as in GetHotDownLoadList.
			DataTable dt = cache.RetrieveObject("/Focus/DaysDownLoad") as DataTable;

			if (dt != null)
			{
				return dt;
			}

			dt = Data.DatabaseProvider.GetInstance().GetDaysDownloadList(days);
			
			ICacheStrategy strategy = new FocusCacheStrategy();
			strategy.TimeOut = 5;
			cache.LoadCacheStrategy(strategy);
			
			cache.AddObject("/Focus/DaysDownLoad", dt);
			cache.LoadDefaultCacheStrategy();
			
			return dt;
		}


		/// <summary>
		/// 获得指定数量的下载列表
		/// </summary>
		/// <param name="pagesize">下载数量</param>
		/// <returns>下载列表(DataTable)</returns>
		public static DataTable GetIndexDownLoadList(int pagesize)
		{
			FocusCache cache = FocusCache.GetCacheService();
			// The key ignores pagesize, so the first caller's size is what later callers get until
			// expiry.
			DataTable dt = cache.RetrieveObject("/Focus/IndexDownLoad") as DataTable;

			if (dt != null)
			{
				return dt;
			}

			dt = Data.DatabaseProvider.GetInstance().GetIndexDownLoadList(pagesize);
			
			ICacheStrategy strategy = new FocusCacheStrategy();
			strategy.TimeOut = 5;
			cache.LoadCacheStrategy(strategy);
			
			cache.AddObject("/Focus/IndexDownLoad", dt);
			cache.LoadDefaultCacheStrategy();
			
			return dt;
		}


		/// <summary>
		/// 根据下载编号列表来移动下载
		/// </summary>
		/// <param name="idlist">要移动的下载文件的编号列表</param>
		/// <param name="sortid">目标类别</param>
		/// <returns>succeed: 移动下载的数量; failed: -1</returns>
		public static int MoveDownload(string idlist, int sortid)
		{
			// Empty or whitespace-only lists return -1 before any database call.
			if(idlist.Trim() == "")
				return -1;

            // A list that Utils.IsNumericArray rejects also returns -1, keeping the string out of
            // the SQL.
            if (!Utils.IsNumericArray(idlist.Split(',')))
                return -1;

			// Attachments are re-sorted first and their result is ignored; only the download count
			// is returned.
			Attachments.UpdateAttachmentSort(idlist, sortid);

			int okcount = UpdateDownLoadSort(idlist, sortid);

            return okcount;
		}


        /// <summary>
        /// 根据下载编号列表来复制下载
        /// </summary>
        /// <param name="idlist">要复制的下载编号列表</param>
        /// <param name="sortid">目标类别id</param>
        /// <returns>succeed: 复制下载的数量; failed: -1</returns>
        public static int CopyDownload(string idlist, int sortid)
        {
            // Only the numeric check guards the list; ids that match nothing are skipped below.
            if (!Utils.IsNumericArray(idlist.Split(',')))
                return -1;

            int count = 0;
            Entity.DownLoadInfo downloadinfo = null;
            string[] downloadidarray = idlist.Split(',');
            foreach (string id in downloadidarray)
            {
                // Each id is fetched separately; a null result (no row) is skipped.
                downloadinfo = GetDownLoadInfo(Utils.StrToInt(id, 0));
                if (downloadinfo != null)
                {
                    // The copy keeps the source's other fields but gets the target category,
                    // typeid 0, the current time, and zeroed counts and firstindex.
                    downloadinfo.Sortid = sortid;
                    downloadinfo.Typeid = 0;
                    downloadinfo.Postdatetime = Utils.GetDateTime();
                    downloadinfo.Counts = 0;
                    downloadinfo.Firstindex = 0;

                    PostDownLoad(downloadinfo);
                    // The count rises whether or not PostDownLoad returns -1, so it counts copies
                    // attempted.
                    count++;
                }
            }


            return count;
        }

	}
}
