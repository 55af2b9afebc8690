/*
 * Static helpers that sit between callers and the database provider for news articles, turning
 * provider results into NewsInfo objects, counts or plain success values. The list methods share
 * one path: build an SQL condition string on the news table (named with the configured table
 * prefix), ask the provider for a page reader, map each row through LoadSingleNewsInfo, then close
 * the reader. Count and list methods given the same inputs build the same condition, so a total
 * from a count method matches the pages a list method returns. The flash image methods join
 * image-news rows into one pics/links/texts string, and the single-sort version caches that string
 * per sort id. Move and copy check a comma-separated id list before combining attachment, read and
 * post calls.
 */
namespace Focus.Factory
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Focus.Cache;
    using Focus.Common;
    using Focus.Common.Generic;
    using Focus.Config;
    using Focus.Data;
    using Focus.Entity;



    /// <summary>
    /// NewsFactory 类用于管理新闻。
    /// </summary>
    public class NewsFactory
    {
        /// <summary>
        /// 添加新闻
        /// </summary>
        public static int PostNews(NewsInfo _newsinfo)
        {
            // Any exception from the provider is caught and reported as 0, so a 0 result is how
            // callers see a failed insert.
            try
            {
                return DatabaseProvider.GetInstance().PostNews(_newsinfo);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 更新新闻
        /// </summary>
        public static bool UpdateNews(NewsInfo _newsinfo)
        {
            // True only means the provider call did not throw; the number of rows changed is not
            // checked here.
            try
            {
                DatabaseProvider.GetInstance().UpdateNews(_newsinfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 将新闻转移到新的栏目
        /// </summary>
        public static int UpdateNews(string idlist, int sortid)
        {
            // Each comma-separated piece must pass Utils.IsNumericArray before the provider is
            // called, e.g. "3,5,8" goes through while "3,a" returns -1. Unlike the single-item
            // overload above, provider exceptions are not caught here.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            return DatabaseProvider.GetInstance().UpdateNews(idlist, sortid);
        }

        public static bool UpdateNewsViewCount(int id, int viewcount)
        {
            // Both the id and the new count must be at least 1; the result is true only when the
            // provider's return value equals 1.
            if (id < 1 || viewcount < 1)
            {
                return false;
            }
            return DatabaseProvider.GetInstance().UpdateNewsViewCount(id, viewcount) == 1;
        }

        public static bool UpdateNewsCommentCount(int id, int commentcount)
        {
            // Only the id is range-checked, so a zero or negative comment count is passed through
            // to the provider.
            if (id < 1)
            {
                return false;
            }
            return DatabaseProvider.GetInstance().UpdateNewsCommentCount(id, commentcount) == 1;
        }

        /// <summary>
        /// 更新新闻图片列标
        /// </summary>
        public static bool UpdateNewsImg(string img, int newid)
        {
            try
            {
                // The image value and news id are handed to the provider as given; true means only
                // that no exception was thrown.
                DatabaseProvider.GetInstance().UpdateNewsImg(img, newid);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除新闻
        /// </summary>
        public static bool DeleteNews(string idlist)
        {
            // Same id-list check as the move overload of UpdateNews, but a null or non-numeric
            // list yields false instead of -1.
            if (idlist == null || !Utils.IsNumericArray(idlist.Split(',')))
            {
                return false;
            }
            try
            {
                DatabaseProvider.GetInstance().DeleteNews(idlist);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读取某条新闻的内容
        /// </summary>
        public static NewsInfo GetNewsInfo(int id)
        {
            // Reads only the first row and maps the full record, including content, uid,
            // attachments, editor and audit fields, state and allowcomment, which
            // LoadSingleNewsInfo leaves out; Title is kept raw here without colour markup.
            NewsInfo newsinfo = new NewsInfo();

            IDataReader reader = DatabaseProvider.GetInstance().GetNewsInfo(id);

            if (reader.Read())
            {
                // Numeric and flag columns must hold text that int.Parse or short.Parse accepts; a
                // DBNull turns into an empty string and makes the parse throw.
                newsinfo.Id = int.Parse(reader["id"].ToString());
                newsinfo.Uid = int.Parse(reader["uid"].ToString());
                newsinfo.Sortid = int.Parse(reader["sortid"].ToString());
                newsinfo.Typeid = int.Parse(reader["typeid"].ToString());
                newsinfo.Title = reader["title"].ToString();
                newsinfo.Color = reader["color"].ToString();
                newsinfo.Keywords = reader["keywords"].ToString();
                newsinfo.Otherurl = reader["otherurl"].ToString();
                newsinfo.Content = reader["content"].ToString();
                newsinfo.Introdution = reader["introdution"].ToString();
                newsinfo.Img = reader["img"].ToString();
                newsinfo.Res = reader["res"].ToString();
                newsinfo.Author = reader["author"].ToString();
                newsinfo.Postdatetime = reader["postdatetime"].ToString();
                newsinfo.Views = int.Parse(reader["views"].ToString());
                newsinfo.Comments = int.Parse(reader["comments"].ToString());
                newsinfo.Attachments = reader["attachments"].ToString();
                newsinfo.Editor = reader["editor"].ToString();
                newsinfo.Auditer = reader["auditer"].ToString();
                newsinfo.Auditdatetime = reader["auditdatetime"].ToString();
                newsinfo.State = int.Parse(reader["state"].ToString());
                newsinfo.IsRec = short.Parse(reader["isrec"].ToString());
                newsinfo.IsTop = short.Parse(reader["istop"].ToString());
                newsinfo.IsFocus = short.Parse(reader["isfocus"].ToString());
                newsinfo.IsNews = short.Parse(reader["isnews"].ToString());
                newsinfo.IsImgnews = short.Parse(reader["isimgnews"].ToString());
                newsinfo.IsIndex = short.Parse(reader["isindex"].ToString());
                newsinfo.AllowComment = short.Parse(reader["allowcomment"].ToString());

                reader.Close();

                return newsinfo;
            }
            else
            {
                // With no matching row the reader is still closed and null is returned, which
                // CopyNews relies on to skip missing ids.
                reader.Close();
                return null;
            }
        }

        /// <summary>
        /// 获取某个新闻的附件
        /// </summary>
        /// <param name="newsid">新闻Id</param>
        /// <returns>附件Id列表，格式0,3,5,x</returns>
        public static string GetNewsAttachments(int newsid)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetNewsAttachments(newsid);
            }
            catch
            {
                // A provider failure becomes an empty string rather than an exception.
                return "";
            }
        }

        /// <summary>
        /// 读取新闻标题
        /// </summary>
        /// <param name="newsid">新闻ID</param>
        /// <returns>新闻标题</returns>
        public static string GetNewsTitle(int newsid)
        {
            try
            {
                return DatabaseProvider.GetInstance().GetNewsTitle(newsid);
            }
            catch
            {
                // A provider failure becomes an empty title rather than an exception.
                return "";
            }
        }

        /// <summary>
        /// Builds the WHERE text shared by GetNewsRecordCount and the sort/type overload of
        /// GetNewsList. It starts with id&gt;0 so every later clause can begin with " AND".
        /// </summary>
        private static string GetNewsCondition(int sortid, int typeid, int options)
        {
            string condition = "[" + BaseConfigs.GetTablePrefix + "news].[id]>0";
            //栏目Id不为0
            if (sortid != 0)
            {
                SortInfo si = new SortInfo();
                // A sort id of 0, or one that Sorts.GetSortInfo cannot find, adds no sort filter
                // at all, so the query spans every sort.
                si = Sorts.GetSortInfo(sortid);
                //查找结果不为空
                if (si != null)
                {
                    //栏目类型为1
                    if (si.Properties == 1)
                    {
                        //该栏目下面存在子栏目
                        string childsort = Sorts.GetChildSort(sortid);
                        if (childsort != "")
                        {
                            condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[sortid] IN(" + childsort + ")";
                        }
                    }
                    else
                    {
                        //栏目类型不为1
                        condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[sortid]=" + sortid;

                        //文章类型Id不为0
                        if (typeid != 0)
                        {
                            condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[typeid]=" + typeid;
                        }
                    }
                }
            }
            // Options 1 to 6 pick one flag column (isrec, istop, isfocus, isnews, isimgnews,
            // isindex) that must equal 1; any other value, including 0, adds no flag filter.
            switch (options)
            {
                case 1:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isrec]=1";
                    break;
                case 2:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[istop]=1";
                    break;
                case 3:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isfocus]=1";
                    break;
                case 4:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isnews]=1";
                    break;
                case 5:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isimgnews]=1";
                    break;

                case 6:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isindex]=1";
                    break;
            }

            return condition;
        }

        /// <summary>
        /// 获取总记录数
        /// </summary>
        /// <param name="sortid">新闻分类ID</param>
        public static int GetNewsRecordCount(int sortid, int typeid)
        {
            // 00 is the integer 0, so this overload counts without any flag filter.
            return GetNewsRecordCount(sortid, typeid, 00);
        }

        /// <summary>
        /// 获取总记录数
        /// </summary>
        public static int GetNewsRecordCount(int sortid, int typeid, int options)
        {
            string condition = GetNewsCondition(sortid, typeid, options);

            // Uses the same condition builder as GetNewsList, so page totals agree with the listed
            // rows.
            return DatabaseProvider.GetInstance().GetNewsRecordCount(condition);
        }

        /// <summary>
        /// 获得某分类,某类型的文章列表.
        /// </summary>
        /// <param name="pagesize">页面项目数</param>
        /// <param name="currentpage">起始页码</param>
        /// <param name="sortid">栏目Id</param>
        /// <param name="typeid">类型Id</param>
        public static List<NewsInfo> GetNewsList(int pagesize, int currentpage, int sortid, int typeid, int options)
        {
            IDataReader reader;

            string condition = GetNewsCondition(sortid, typeid, options);
            // The provider receives the page size, page number and condition; a null reader yields
            // an empty list rather than null.
            reader = DatabaseProvider.GetInstance().GetNewsList(pagesize, currentpage, condition);

            List<NewsInfo> newsinfolist = new List<NewsInfo>();
            if (reader != null)
            {
                while (reader.Read())
                {
                    NewsInfo newsinfo = LoadSingleNewsInfo(reader);
                    newsinfolist.Add(newsinfo);
                }
                reader.Close();
            }

            return newsinfolist;
        }

        /// <summary>
        /// 获得某些栏目的文章列表.
        /// </summary>
        /// <param name="pagesize">页面项目数</param>
        /// <param name="currentpage">起始页码</param>
        /// <param name="sortids">栏目Id列表</param>
        public static List<NewsInfo> GetNewsList(int pagesize, int currentpage, string sortids, int options)
        {
            IDataReader reader;

            string condition = "[" + BaseConfigs.GetTablePrefix + "news].[id]>0";
            // Unlike GetNewsCondition, the sort ids are used directly with no child expansion or
            // typeid. An empty or non-numeric list drops the sort filter instead of failing, so
            // all news then match.
            if (sortids != "" && Utils.IsNumericArray(sortids.Split(',')))
            {
                condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[sortid] IN(" + sortids + ")";
            }

            // Same option-to-flag mapping as in GetNewsCondition; the two switches have to be
            // changed together to stay in step.
            switch (options)
            {
                case 1:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isrec]=1";
                    break;
                case 2:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[istop]=1";
                    break;
                case 3:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isfocus]=1";
                    break;
                case 4:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isnews]=1";
                    break;
                case 5:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isimgnews]=1";
                    break;
                case 6:
                    condition += " AND [" + BaseConfigs.GetTablePrefix + "news].[isindex]=1";
                    break;
            }
            reader = DatabaseProvider.GetInstance().GetNewsList(pagesize, currentpage, condition);

            List<NewsInfo> newsinfolist = new List<NewsInfo>();
            if (reader != null)
            {
                while (reader.Read())
                {
                    NewsInfo newsinfo = LoadSingleNewsInfo(reader);
                    newsinfolist.Add(newsinfo);
                }
                reader.Close();
            }

            return newsinfolist;
        }





        /// <summary>
        /// 获得最热文章列表
        /// </summary>
        /// <param name="days">几天内</param>
        /// <param name="pagesize">显示数量</param>
        /// <returns>热门文章列表</returns>
        public static List<NewsInfo> GetHotNewsList(int days, int pagesize)
        {
            // Days and page size go straight to the provider; rows are mapped the same way as the
            // other lists, and a null reader gives an empty list.
            IDataReader reader = DatabaseProvider.GetInstance().GetHotNewsList(days, pagesize);

            List<NewsInfo> newsinfolist = new List<NewsInfo>();
            if (reader != null)
            {
                while (reader.Read())
                {
                    NewsInfo newsinfo = LoadSingleNewsInfo(reader);
                    newsinfolist.Add(newsinfo);
                }
                reader.Close();
            }
            return newsinfolist;
        }

        public static string GetFlashImgNews(int imgcount, int maxsize, int textlength, int sortid)
        {
            // The cache key depends only on sortid, so while an entry exists later calls get the
            // cached string and their imgcount, maxsize and textlength are ignored.
            FocusCache themeCache = FocusCache.GetCacheService();
            string xmlas = themeCache.RetrieveObject("/Focus/ImagesNews" + sortid.ToString()) as string;

            if (xmlas != null)
            {
                return xmlas;
            }
            string pics = "", links = "", texts = "";
            // Page 1, typeid 0 and option 5, which limits rows to isimgnews=1 within the sort.
            foreach (NewsInfo newsinfo in GetNewsList(imgcount, 1, sortid, 0, 5))
            {
                // Values are joined with "|" and the first value gets no leading separator.
                // Example: news 4 and 9 give links "newsview-4.aspx|newsview-9.aspx".
                pics += (pics == "") ? Attachments.GetThumbnail(newsinfo.Img, maxsize) : ("|" + Attachments.GetThumbnail(newsinfo.Img, maxsize));
                // A textlength of 0 leaves texts empty, so the result ends with "&texts=" and no
                // titles.
                if (textlength != 00)
                    texts += (texts == "") ? Utils.GetSubString(newsinfo.Title, textlength, "...") : ("|" + Utils.GetSubString(newsinfo.Title, textlength, "..."));
                links += (links == "") ? "newsview-" + newsinfo.Id.ToString() + ".aspx" : ("|" + "newsview-" + newsinfo.Id.ToString() + ".aspx");
            }
            xmlas = "pics=" + pics + "&links=" + links + "&texts=" + texts;
            // The string is cached even when no news matched, so an empty result is also served
            // from the cache afterwards.
            themeCache.AddObject("/Focus/ImagesNews" + sortid.ToString(), xmlas);
            return xmlas;
        }

        /// <summary>
        /// The multi-sort version builds the same format from GetNewsList by sort id list but never
        /// reads or writes the cache, so each call queries the database.
        /// </summary>
        public static string GetFlashImgNews(int imgcount, int maxsize, int textlength, string sortids)
        {
            string xmlas = "";
            string pics = "", links = "", texts = "";
            foreach (NewsInfo newsinfo in GetNewsList(imgcount, 1, sortids, 5))
            {
                pics += (pics == "") ? Attachments.GetThumbnail(newsinfo.Img, maxsize) : ("|" + Attachments.GetThumbnail(newsinfo.Img, maxsize));
                if (textlength != 00)
                    texts += (texts == "") ? Utils.GetSubString(newsinfo.Title, textlength, "...") : ("|" + Utils.GetSubString(newsinfo.Title, textlength, "..."));
                links += (links == "") ? "newsview-" + newsinfo.Id.ToString() + ".aspx" : ("|" + "newsview-" + newsinfo.Id.ToString() + ".aspx");
            }
            xmlas = "pics=" + pics + "&links=" + links + "&texts=" + texts;
            return xmlas;
        }

        public static int GetSearchNewsRecordCount(string searchtype, string keyword, int sortid)
        {
            // The search condition uses an exact sortid match (no child sort expansion); an empty
            // keyword adds no text filter, whatever the search type.
            System.Text.StringBuilder condition = new System.Text.StringBuilder();

            condition.Append("[" + BaseConfigs.GetTablePrefix + "news].[id]>0");
            if (sortid != 0)
            {
                condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "news].[sortid]=" + sortid);
            }
            if (keyword != "")
            {
                if (searchtype != "")
                {
                    // The search type becomes the column name inside brackets with "]" doubled.
                    // The keyword passes through Utils.RegEsc, then has single quotes doubled and
                    // is wrapped in %...% for a contains-match.
                    condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "news].[" + Utils.RegEsc(searchtype).Replace("]", "]]") + "] LIKE '%" + Utils.RegEsc(keyword).Replace("'", "''") + "%'");
                }
                else
                {
                    // With no search type given, the keyword is matched against the title column.
                    condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "news].[title] LIKE '%" + Utils.RegEsc(keyword).Replace("'", "''") + "%'");
                }
            }

            return DatabaseProvider.GetInstance().GetNewsRecordCount(condition.ToString());
        }

        /// <summary>
        /// Builds exactly the same condition as GetSearchNewsRecordCount; the two must be kept
        /// identical so search totals match the listed pages.
        /// </summary>
        public static List<NewsInfo> GetSearchNewsList(int pagesize, int currentpage, string searchtype, string keyword, int sortid)
        {
            IDataReader reader;

            System.Text.StringBuilder condition = new System.Text.StringBuilder();

            condition.Append("[" + BaseConfigs.GetTablePrefix + "news].[id]>0");
            if (sortid != 0)
            {
                condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "news].[sortid]=" + sortid);
            }
            if (keyword != "")
            {
                if (searchtype != "")
                {
                    condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "news].[" + Utils.RegEsc(searchtype).Replace("]", "]]") + "] LIKE '%" + Utils.RegEsc(keyword).Replace("'", "''") + "%'");
                }
                else
                {
                    condition.Append(" AND [" + BaseConfigs.GetTablePrefix + "news].[title] LIKE '%" + Utils.RegEsc(keyword).Replace("'", "''") + "%'");
                }
            }

            reader = DatabaseProvider.GetInstance().GetNewsList(pagesize, currentpage, condition.ToString());

            List<NewsInfo> newsinfolist = new List<NewsInfo>();
            if (reader != null)
            {
                while (reader.Read())
                {
                    NewsInfo newsinfo = LoadSingleNewsInfo(reader);
                    newsinfolist.Add(newsinfo);
                }
                reader.Close();
            }

            return newsinfolist;
        }

        /// <summary>
        /// 读取一条新闻信息
        /// </summary>
        private static NewsInfo LoadSingleNewsInfo(IDataReader reader)
        {
            // Maps a list row without content, uid, attachments, editor, audit, state or
            // allowcomment, so the reader's query only needs the columns read here. Txttitle keeps
            // the plain title because Title may be wrapped below.
            NewsInfo newsinfo = new NewsInfo();
            newsinfo.Id = int.Parse(reader["id"].ToString());
            newsinfo.Sortid = int.Parse(reader["sortid"].ToString());
            newsinfo.Typeid = int.Parse(reader["typeid"].ToString());
            newsinfo.Title = reader["title"].ToString();
            newsinfo.Txttitle = reader["title"].ToString();
            newsinfo.Color = reader["color"].ToString();
            newsinfo.Keywords = reader["keywords"].ToString();
            newsinfo.Otherurl = reader["otherurl"].ToString();
            // Line breaks in the introduction are turned into "<BR/>" for display.
            newsinfo.Introdution = reader["introdution"].ToString().Replace("\r\n", "<BR/>");
            newsinfo.Img = reader["img"].ToString();
            newsinfo.Res = reader["res"].ToString();
            newsinfo.Author = reader["author"].ToString();
            newsinfo.Postdatetime = reader["postdatetime"].ToString();
            newsinfo.Views = int.Parse(reader["views"].ToString());
            newsinfo.Comments = int.Parse(reader["comments"].ToString());
            newsinfo.IsRec = short.Parse(reader["isrec"].ToString());
            newsinfo.IsTop = short.Parse(reader["istop"].ToString());
            newsinfo.IsFocus = short.Parse(reader["isfocus"].ToString());
            newsinfo.IsNews = short.Parse(reader["isnews"].ToString());
            newsinfo.IsImgnews = short.Parse(reader["isimgnews"].ToString());
            newsinfo.IsIndex = short.Parse(reader["isindex"].ToString());

            // The comparison is an exact string match, so any colour other than "#000000",
            // including an empty value or "#000", wraps the title in a font tag.
            if (newsinfo.Color != "#000000")
            {
                newsinfo.Title = "<font color=\"" + newsinfo.Color + "\">" + newsinfo.Title + "</font>";
            }

            return newsinfo;
        }//End LoadSingleNewsInfo

        /// <summary>
        /// 转移文章
        /// </summary>
        public static int MoveNews(string idlist, int sortid)
        {
            int result;
            // A blank or whitespace-only list returns -1 before anything is changed.
            if (idlist.Trim() == "")
            {
                return -1;
            }
            if (!Utils.IsNumericArray(idlist.Split(',')))
            {
                return -1;
            }
            // Attachment sorts are updated before the news rows; the result comes from
            // UpdateNews(string, int), which repeats the numeric check and returns the provider's
            // value.
            Attachments.UpdateAttachmentSort(idlist, sortid);
            result = UpdateNews(idlist, sortid);
            return result;
        }

        /// <summary>
        /// 复制文章
        /// </summary>
        public static int CopyNews(string newsidlist, int sortid)
        {
            // The numeric check runs before the loop, so a bad entry anywhere rejects the whole
            // list with -1.
            if (!Utils.IsNumericArray(newsidlist.Split(',')))
            {
                return -1;
            }
            int result = 0;
            NewsInfo _news = null;
            string[] newsid = newsidlist.Split(',');
            for (int i = 0; i < newsid.Length; i++)
            {
                string tempid = newsid[i];

                // Each id is reread in full with GetNewsInfo; ids with no row return null and are
                // skipped.
                _news = GetNewsInfo(Utils.StrToInt(tempid, 0));
                if (_news != null)
                {
                    // The copy is moved to the target sort with typeid 0, the current time and
                    // zero views, and the recommend, top, focus, news and image-news flags are
                    // cleared. IsIndex, comment count, state and allowcomment keep the source
                    // values.
                    _news.Sortid = sortid;
                    _news.Typeid = 0;
                    _news.Postdatetime = Utils.GetDateTime();
                    _news.Views = 0;

                    _news.IsRec = 0;
                    _news.IsTop = 0;
                    _news.IsFocus = 0;
                    _news.IsNews = 0;
                    _news.IsImgnews = 0;

                    PostNews(_news);
                    // The count rises for each id found, not for each successful insert, since the
                    // PostNews return value is not checked. Example: "3,99,5" with no news 99
                    // returns 2.
                    result++;
                }
            }

            return result;
        }
    }//End Class
}
