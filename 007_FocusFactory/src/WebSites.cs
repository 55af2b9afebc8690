using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Cache;
using Focus.Common.Generic;

namespace Focus.Factory
{
	/// <summary>
	/// Page-derived facade that templates call directly. Every member forwards to a static factory,
	/// and several overloads fill in fixed arguments. Examples are page 1, type 0 or options 0, so
	/// templates can pass fewer values.
	/// </summary>
	public class WebSites:Page
	{
       #region 附件管理
        /// <summary>
        /// 图片缩略图
        /// </summary>
        /// <param name="imgpath"></param>
        /// <param name="maxsize"></param>
        /// <returns></returns>
        public string GetThumbnail(string imgpath, int maxsize)
        {
            // The thumbnail path and size pass through unchanged, so maxsize means whatever
            // Attachments.GetThumbnail takes it to mean.
            return Attachments.GetThumbnail(imgpath, maxsize);
        }
        #endregion

        #region 栏目管理
        /// <summary>
        /// 获取栏目的子栏目数量
        /// </summary>
        /// <param name="sortid"></param>
        /// <returns></returns>
        public static int GetSortCount(int sortid)
        {
            // Uses the single-argument overload, so the options filter chosen here is whatever
            // Sorts applies by default.
            return Sorts.GetSortCount(sortid);
        }
        /// <summary>
        /// 获取栏目的子栏目数量
        /// </summary>
        /// <param name="sortid"></param>
        /// <param name="options">0:所有,1:可见栏目</param>
        /// <returns></returns>
        public static int GetSortCount(int sortid, int options)
        {
            // The options value is forwarded as given, and the comment above lists only 0 and 1 as
            // meanings.
            return Sorts.GetSortCount(sortid, options);
        }
        /// <summary>
        /// 获取栏目列表（子栏目）
        /// </summary>
        /// <param name="sortid">父栏目ID</param>
        /// <returns>列表</returns>
        public List<SortInfo> GetSortList(int sortid)
        {
            // Options is fixed at 0, so hidden child sections are listed as well as visible ones.
            return Sorts.GetSortList(sortid, 0);
        }
        /// <summary>
        /// 获取栏目列表（子栏目）
        /// </summary>
        /// <param name="sortid"></param>
        /// <param name="options">0:所有,1:可见栏目</param>
        /// <returns></returns>
        public List<SortInfo> GetSortList(int sortid, int options)
        {
            // Passing 1 limits the list to visible sections, and 0 returns all of them.
            return Sorts.GetSortList(sortid, options);
        }
        /// <summary>
        /// 获取栏目名称
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns>栏目名称</returns>
        public string GetSortName(int sortid)
        {
            // The name comes from Sorts as it is, with no fallback here for an unknown id.
            return Sorts.GetSortName(sortid);
        }
        #endregion

        #region 类型管理
        /// <summary>
        /// 获取类别列表
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns>类别列表</returns>
        public List<TypeInfo> GetTypeList(int sortid)
        {
            // Types are scoped to one section id and are not filtered any further here.
            return InfoTypes.GetTypeList(sortid);
        }
        /// <summary>
        /// 获取类型数量
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns>类型数</returns>
        public int GetTypeCount(int sortid)
        {
            // The count comes from InfoTypes.GetTypeRecordCount and is not computed from
            // GetTypeList. A change to one may therefore not show up in the other.
            return InfoTypes.GetTypeRecordCount(sortid);
        }
        /// <summary>
        /// 获取类别名称
        /// </summary>
        /// <param name="id">类别ID</param>
        /// <returns>类别名称</returns>
        public string GetTypeName(int id)
        {
            // Looks up a type by its own id, not by section id.
            return InfoTypes.GetTypeName(id);
        }
        #endregion

        #region 新闻
        /// <summary>
        /// 获取当前热门新闻列表
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public List<NewsInfo> GetHotNewsList(int days)
        {
            // The page size is fixed at 10. For example, GetHotNewsList(7) returns at most ten
            // items from the given day window.
            return NewsFactory.GetHotNewsList(days, 10);
        }
        /// <summary>
        /// 获取当前热门新闻列表
        /// </summary>
        /// <param name="days"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public List<NewsInfo> GetHotNewsList(int days, int pagesize)
        {
            // Days and pagesize are forwarded unchecked, so any range rules are enforced inside
            // NewsFactory.
            return NewsFactory.GetHotNewsList(days, pagesize);
        }
        /// <summary>
        /// 获取前pagesize条的新闻列表
        /// </summary>
        /// <param name="pagesize">返回的记录条数</param>
        /// <param name="sortid">栏目ID</param>
        /// <returns>列表</returns>
        public List<NewsInfo> GetNewsList(int pagesize, int sortid)            //返回第一页的新闻
        {
            // Fixes page 1, type 0 and options 0, so optional fields are left out.
            return NewsFactory.GetNewsList(pagesize, 1, sortid, 0, 0);
        }
        /// <summary>
        /// 获取前pagesize条的新闻列表
        /// </summary>
        /// <param name="pagesize">返回的记录条数</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>列表</returns>
        public List<NewsInfo> GetNewsList(int pagesize, int sortid, int options)            //返回第一页的新闻
        {
            // Page 1 and type 0 are fixed, and only the options value comes from the caller.
            return NewsFactory.GetNewsList(pagesize, 1, sortid, 0, options);
        }
        /// <summary>
        /// 获取前pagesize条的新闻列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageid">页ID</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>列表</returns>
        public List<NewsInfo> GetNewsList(int pagesize, int pageid, int sortid,int options)
        {
            // Type is fixed at 0, and the caller chooses the page.
            return NewsFactory.GetNewsList(pagesize, pageid, sortid, 0, options);
        }
        /// <summary>
        /// 获取前pagesize条的新闻列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageid">页ID</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="typeid">类型ID</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>列表</returns>
        public List<NewsInfo> GetNewsList(int pagesize, int pageid, int sortid,int typeid, int options)
        {
            // The full form. All of the other single-section news overloads funnel into this call.
            return NewsFactory.GetNewsList(pagesize, pageid, sortid, typeid, options);
        }
        /// <summary>
        /// 返回前pagesize的新闻列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortids">栏目ID列表</param>
        /// <returns>新闻列表</returns>
        public List<NewsInfo> GetNewsList(int pagesize, string sortids)            //返回第一页的新闻
        {
            // The string overload takes a comma list of section ids. It has no type parameter and
            // passes options 0.
            return NewsFactory.GetNewsList(pagesize, 1, sortids, 0);
        }
        /// <summary>
        /// 返回前pagesize的新闻列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortids">栏目ID列表</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>新闻列表</returns>
        public List<NewsInfo> GetNewsList(int pagesize, string sortids, int options)            //返回第一页的新闻
        {
            // Same as above, except the caller chooses options.
            return NewsFactory.GetNewsList(pagesize, 1, sortids, options);
        }

        /// <summary>
        /// 获取新闻搜索列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="searchtype">搜索类别(title,content)</param>
        /// <param name="keyword">关键词</param>
        /// <param name="sortid">栏目ID</param>
        /// <returns>搜索结果集</returns>
        public List<NewsInfo> GetSearchNewsList(int pagesize, string searchtype, string keyword, int sortid)
        {
            // Always returns page 1 only. The searchtype value (title or content) is forwarded as
            // given.
            return NewsFactory.GetSearchNewsList(pagesize, 1, searchtype, keyword, sortid);
        }
        #endregion

        #region 下载管理
        /// <summary>
        /// 获取下载列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortid">栏目ID</param>
        /// <returns>列表</returns>
        public DataTable GetDownLoadList(int pagesize, int sortid)
        {
            // Returns page 1 only.
            return DownLoads.GetDownLoadList(pagesize, 1, sortid);
        }
        #endregion

        #region 广告管理
        /// <summary>
        /// 获取广告列表
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <param name="typeid">类型ID</param>
        /// <returns>广告列表</returns>
        public DataTable GetAdvsList(int sortid, int typeid)
        {
            // A trailing 0 is passed where the other overload passes pagesize. Note that the
            // argument order differs from this class's own signature.
            return Advss.GetAdvsList(sortid,typeid,0);
        }
        /// <summary>
        /// 获取广告列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="typeid">类型ID</param>
        /// <returns>广告列表</returns>
        public DataTable GetAdvsList(int pagesize, int sortid, int typeid)
        {
            // The pagesize parameter comes first here but is passed last to Advss.GetAdvsList, so
            // keep that order if either side changes.
            return Advss.GetAdvsList(sortid, typeid, pagesize);
        }
        /// <summary>
        /// 获取广告显示的出信息
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <param name="typeid">类别ID</param>
        /// <returns>广告实体</returns>
        public AdvsInfo GetAdShowInfo(int sortid,int typeid)
        {
            // Returns one ad entity for a section and type, chosen by Advss.
            return Advss.GetAdShowInfo(sortid,typeid);
        }
        #endregion

        #region 公司简介
        /// <summary>
        /// 获取简介信息
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <returns>简介信息</returns>
        public InstrInfo GetInstrInfo(int sortid)
        {
            // Looks up one intro record by section id.
            return Instrs.GetInstrInfo(sortid);
        }
        /// <summary>
        /// 获取简介列表
        /// </summary>
        /// <param name="idlist">ID列表(逗号相间)</param>
        /// <returns>简介列表</returns>
        public DataTable GetInstrList(string idlist)
        {
            // The string overload expects comma-separated ids. Overload resolution decides which
            // of the two is called, so a template passing "5" calls this one, not the parentid
            // form.
            return Instrs.GetInstrList(idlist);
        }
        /// <summary>
        /// 获取简介列表
        /// </summary>
        /// <param name="parentid">父ID</param>
        /// <returns>简介列表</returns>
        public DataTable GetInstrList(int parentid)
        {
            // Lists child intro records under a parent id.
            return Instrs.GetInstrList(parentid);
        }
        #endregion

        #region 链接管理
        /// <summary>
        /// 获取链接列表
        /// </summary>
        /// <param name="sortid">栏目ID</param>
        /// <param name="typeid">类型ID</param>
        /// <returns>链接列表</returns>
        public List<LinksInfo> GetLinkList(int sortid,int typeid)
        {
            // No paging, so every link for the section and type is returned.
            return Linkss.GetLinkList(sortid,typeid);
        }
        #endregion

        #region 产品管理
        /// <summary>
        /// 获取前pagesize条产品列表
        /// </summary>
        /// <param name="pagesize">返回的条数</param>
        /// <param name="sortid">产品栏目ID</param>
        /// <returns>列表</returns>
        public List<ProductInfo> GetProductList(int pagesize,int sortid)
        {
            // Fixes page 1, type 0 and options 0.
            return Products.GetProductList(pagesize, 1, sortid, 0,0);
        }
        /// <summary>
        /// 获取前pagesize条产品列表
        /// </summary>
        /// <param name="pagesize">返回的条数</param>
        /// <param name="sortid">产品栏目ID</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>列表</returns>
        public List<ProductInfo> GetProductList(int pagesize, int sortid,  int options)
        {
            // Page 1 and type 0 are fixed, and the caller chooses options.
            return Products.GetProductList(pagesize, 1, sortid, 0, options);
        }
        /// <summary>
        /// 获取前pagesize条产品列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageid">页ID</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>列表</returns>
        public List<ProductInfo> GetProductList(int pagesize,int pageid, int sortid, int options)
        {
            // Type is fixed at 0.
            return Products.GetProductList(pagesize, pageid, sortid, 0, options);
        }
        /// <summary>
        /// 获取前pagesize条产品列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="pageid">页ID</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="typeid">类型ID</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>列表</returns>
        public List<ProductInfo> GetProductList(int pagesize, int pageid, int sortid,int typeid, int options)
        {
            // The full form that the other single-section product overloads reduce to.
            return Products.GetProductList(pagesize, pageid, sortid, typeid, options);
        }

        /// <summary>
        /// 返回前pagesize的产品列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortids">栏目ID列表</param>
        /// <returns>列表</returns>
        public List<ProductInfo> GetProductList(int pagesize, string sortids)
        {
            // Takes comma-separated section ids, with options fixed at 0.
            return Products.GetProductList(pagesize, 1, sortids,0);
        }
        /// <summary>
        /// 返回前pagesize的产品列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortids">栏目ID列表</param>
        /// <param name="options">0:排除可选字段,1:包含可选字段</param>
        /// <returns>列表</returns>
        public List<ProductInfo> GetProductList(int pagesize, string sortids, int options)
        {
            // Same as above, except the caller chooses options.
            return Products.GetProductList(pagesize, 1, sortids, options);
        }
        /// <summary>
        /// 搜索产品列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="keyword">关键词</param>
        /// <param name="sortid">栏目ID</param>
        /// <returns>搜索产品列表</returns>
        public List<ProductInfo> GetSearchProductList(int pagesize,string keyword, int sortid)
        {
            // Page 1 is fixed. An empty string is passed in the search-type slot, which the news
            // search fills with title or content.
            return Products.GetSearchProductList(pagesize, 1, "", keyword,sortid);
        }
        #endregion

        #region 图片管理
        /// <summary>
        /// 获取Flash动画图片脚本
        /// </summary>
        /// <param name="imgcount">返回的最大条数</param>
        /// <param name="maxsize">图片缩略图大小</param>
        /// <param name="textlength">文字长度</param>
        /// <returns>列表</returns>
        /// <remarks><![CDATA[脚本示例：a1,b1,t1[i]i2,b2,t2[i-1]i1,b3,t3[flash]flash]]></remarks>
        public string GetFlashImg(int imgcount, int maxsize, int textlength)
        {
            // Sortid 0 is passed, so the choice of news is left to NewsFactory's handling of
            // section 0.
            return NewsFactory.GetFlashImgNews(imgcount, maxsize, textlength, 0);
        }
        /// <summary>
        /// 获取Flash动画图片脚本
        /// </summary>
        /// <param name="imgcount">返回的最大条数</param>
        /// <param name="maxsize">图片缩略图大小</param>
        /// <param name="textlength">文字长度</param>
        /// <param name="sortid">栏目ID</param>
        /// <returns>列表</returns>
        /// <remarks><![CDATA[脚本示例：a1,b1,t1[i]i2,b2,t2[i-1]i1,b3,t3[flash]flash]]></remarks>
        public string GetFlashImg(int imgcount,int maxsize,int textlength,int sortid)
        {
            // Stays empty, and is returned as the empty string, for any section Typeid other than
            // 1 or 6.
            string content = "";
            SortInfo sortinfo = new SortInfo();
            // The SortInfo created above is replaced at once. A missing section returns null and
            // is handled by the next line.
            sortinfo= Sorts.GetSortInfo(sortid);
            if (sortinfo == null) return "";
            // Typeid 1 draws the script from news, and Typeid 6 draws it from ads. Note that Advss
            // takes sortid first, in a different argument order from NewsFactory.
            if (sortinfo.Typeid == 1)
            {
                content = NewsFactory.GetFlashImgNews(imgcount, maxsize, textlength,sortid);
            }
            else if (sortinfo.Typeid == 6)
            {
                content = Advss.GetFlashImgAdvs(sortid, imgcount, maxsize, textlength);
            }
            return content;
        }
        /// <summary>
        /// 获取Flash动画图片脚本
        /// </summary>
        /// <param name="imgcount">返回的最大条数</param>
        /// <param name="maxsize">图片缩略图大小</param>
        /// <param name="textlength">文字长度</param>
        /// <param name="sortids">栏目列表(逗号间隔)</param>
        /// <returns>列表</returns>
        /// <remarks><![CDATA[脚本示例：a1,b1,t1[i]i2,b2,t2[i-1]i1,b3,t3[flash]flash]]></remarks>
        public string GetFlashImg(int imgcount, int maxsize, int textlength, string sortids)
        {
            // The multi-section form always draws from news, even where a listed section would use
            // ads in the single-id overload.
            return NewsFactory.GetFlashImgNews(imgcount, maxsize, textlength, sortids);
        }
        #endregion

        #region 招聘信息管理
        /// <summary>
        /// 获取招聘信息列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortid">栏目ID</param>
        /// <returns>招聘信息列表</returns>
        public DataTable GetJobList(int pagesize, int sortid)            //返回第一页的招聘信息
        {
            // Returns page 1 only.
            return Jobs.GetJobList(pagesize,1,sortid);
        }
        #endregion

        #region 在线留言
        /// <summary>
        /// 获取留言列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortid">栏目ID</param>
        /// <returns>留言列表</returns>
        public List<LiuyanInfo> GetLiuyanList(int pagesize, int sortid)            //返回第一页的留言列表
        {
            // Returns page 1 with type 0.
            return Liuyans.GetLiuyanList(pagesize,1, sortid,0);
        }
        /// <summary>
        /// 获取留言列表
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="typeid">类别ID</param>
        /// <returns>留言列表</returns>
        public List<LiuyanInfo> GetLiuyanList(int pagesize, int sortid, int typeid)            //返回第一页的留言列表
        {
            // Returns page 1, filtered by the given type.
            return Liuyans.GetLiuyanList(pagesize, 1, sortid, typeid);
        }
        #endregion

        #region 附件管理
        /// <summary>
        /// 获取附件列表
        /// </summary>
        /// <param name="aidlist">附件AID列表(逗号分割)</param>
        /// <returns>列表</returns>
        public DataTable GetAttachmentList(string aidlist)
        {
            // Expects comma-separated aid values.
            return Attachments.GetAttachmentList(aidlist);
        }
        /// <summary>
        /// 获取附件列表
        /// </summary>
        /// <param name="tid">TID</param>
        /// <returns>列表</returns>
        public DataTable GetAttachmentList(int tid)
        {
            // The int overload selects by tid and not by aid. Passing an int or a string therefore
            // changes the meaning of the lookup.
            return Attachments.GetAttachmentList(tid);
        }
        #endregion

        #region 投票管理
        /// <summary>
        /// Lists the polls for one section, with no size or closed-poll filter passed here.
        /// </summary>
        public DataTable GetPollList(int sortid)
        {
            return Polls.GetPollList(sortid);
        }
        /// <summary>
        /// 获得投票列表
        /// </summary>
        /// <param name="pagesize">记录总数</param>
        /// <param name="sortid">栏目ID</param>
        /// <param name="options">0:排除已关闭,1:包含已关闭</param>
        /// <returns>列表</returns>
        public DataTable GetPollList(int pagesize, int sortid, int options)
        {
            // Options 0 leaves closed polls out and 1 includes them. Pagesize caps the number of
            // rows.
            return Polls.GetPollList(pagesize, sortid, options);
        }
        /// <summary>
        /// 获得投票
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>投票</returns>
        public DataTable GetPoll(int id)
        {
            // Returns the poll as a DataTable and not as an entity.
            return Polls.GetPoll(id);
        }
        /// <summary>
        /// 获得投票数量
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>数量</returns>
        public int GetPollCount(int id)
        {
            // The count is for the poll id given.
            return Polls.GetPollCount(id);
        }
        /// <summary>
        /// 获得投票项目列表
        /// </summary>
        /// <param name="id">投票ID</param>
        /// <returns>列表</returns>
        public DataTable GetPollItemList(int id)
        {
            // The id is the poll id, and the result holds that poll's items.
            return Polls.GetPollItemList(id);
        }
        #endregion

        #region QQ客服
        /// <summary>
        /// 获取QQ客服列表
        /// </summary>
        /// <returns>列表</returns>
        public DataTable GetKefuQQList()
        {
            // No parameters are passed, so the full list is returned.
            return QQKefus.GetQQKefuList();
        }
        /// <summary>
        /// 获取其他QQ客服代码
        /// </summary>
        /// <returns>代码</returns>
        public string GetOtherKefuCode()
        {
            // Read from the QQ service config on each call.
            return QQKefuConfigs.GetConfig().Other;
        }
        #endregion

        /// <summary>
        /// 判断信息是否最新
        /// </summary>
        /// <param name="postdatetime">发布时间</param>
        /// <param name="days">显示新的时间（天）</param>
        /// <returns>是/否</returns>
        public bool IsNew(string postdatetime, int days)
        {
            // An empty string or a negative days value returns false without parsing. A null
            // postdatetime passes this check, and a non-date string makes Convert.ToDateTime
            // throw.
            if (postdatetime != "" && days >= 0)
            {
                // Uses server local time. A future post time gives a negative span and counts as
                // new.
                TimeSpan span = DateTime.Now.Subtract(Convert.ToDateTime(postdatetime));
                // The limit is inclusive. With days = 3, a post 3.0 days old is still new, and one
                // 3.01 days old is not.
                if (span.TotalDays <= days)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
	}
}
