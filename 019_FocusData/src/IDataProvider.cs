/*
 * Declares the database operations the site's pages and factory classes call, grouped by content
 * area: downloads, visit counters, user groups, jobs, online users, news, links, section intros,
 * comments, products, orders, attachments, sections and their types, messages, ads, users and
 * visitor statistics. Results come back in three shapes: ADO.NET objects (IDataReader, DataTable,
 * DataRow), scalar values, and strings of query text that the caller binds or runs itself (the
 * BindStr, tree and Sql methods). Batch updates and deletes take a string idlist rather than an
 * int, and listing pairs a RecordCount method with a pagesize/currentpage method, so a pager asks
 * for the total first and then fetches one page. The year, month, day and BOLS counters each have
 * Get, Add and Update methods, and the BOLS ones are chosen by a tablename argument. A caller that
 * receives an IDataReader should dispose it once it has finished reading.
 */
using System;
using System.Data;
using Focus.Entity;

namespace Focus.Data
{
    /// <summary>
    /// 数据访问接口：页面与工厂类调用的全部数据库方法。
    /// 由 Focus.Data.SqlServer.DataProvider 实现；经 DatabaseProvider.GetInstance() 取得实例。
    /// 本接口为 partial，工厂层另加的成员在 IDataProvider.Factory.cs 中。
    /// </summary>
    public partial interface IDataProvider
    {
        #region DataProvider

        /// <summary>添加下载</summary>
        int PostDownLoad(DownLoadInfo _downloadinfo);
        /// <summary>更新指定编号的下载</summary>
        void UpdateDownLoad(DownLoadInfo _downloadinfo);
        /// <summary>更新指定字符串编号的下载类别</summary>
        int UpdateDownLoadSort(string idlist, int sortid);
        /// <summary>更新指定字符串编号的下载状态</summary>
        int UpdateDownLoadStatus(string idlist, int state);
        /// <summary>更新指定编号的下载统计数</summary>
        int UpdateDownLoadCount(int id, int scount);
        /// <summary>更新内容图片（自动截图）</summary>
        void UpdateDownLoadImg(string img, int id);
        /// <summary>删除指定字符串编号的下载数据</summary>
        int DeleteDownLoad(string idlist);
        /// <summary>得到指定下载信息</summary>
        IDataReader GetDownLoadInfo(int id);
        /// <summary>得到指定下载信息</summary>
        string GetDownLoadSoftName(int id);
        /// <summary>返回指定编号的相关链接地址</summary>
        string GetDownLoadAttachments(int did);
        /// <summary>得到指定下载记录数</summary>
        int GetDownLoadRecordCount(string condition);
        /// <summary>得到下载数据分页Datatable格式</summary>
        DataTable GetDownLoadList(int pagesize, int currentpage, string condition);
        /// <summary>得到数据列表DataTable格式</summary>
        DataTable GetDownLoadList();
        /// <summary>数据绑定</summary>
        string DownLoadBindStr(string sortid);
        /// <summary>获得当前热门下载（在指定天数内）</summary>
        DataTable GetHotDownloadList(int days);
        /// <summary>获得当前最新下载（在指定天数内）</summary>
        DataTable GetDaysDownloadList(int days);
        /// <summary>获得首页输出下载地址（指定条数）</summary>
        DataTable GetIndexDownLoadList(int pagesize);
        /// <summary>更新统计</summary>
        void UpdateNewCounter(int today);
        /// <summary>更新统计</summary>
        void UpdateCounter();
        /// <summary>更新统计</summary>
        void UpdateCounter(int today);
        /// <summary>获取当前统计实体</summary>
        IDataReader GetCounterInfo();
        /// <summary>读取年统计数</summary>
        int GetCountYear(int countyear);
        /// <summary>通过月统计</summary>
        int GetCountMonth(int countmonth);
        /// <summary>通过天统计</summary>
        int GetCountDay(int countday);
        /// <summary>通过客户统计</summary>
        int GetCountBOLS(string tablename, string values);
        /// <summary>读取客户统计</summary>
        int GetCountBOLS(string tablename);
        /// <summary>读取客户统计最大值</summary>
        int GetCountBOLSMaxCounts(string tablename);
        /// <summary>读取客户统计求和</summary>
        int GetSubCountBOLS(string tablename);
        /// <summary>添加统计详细</summary>
        void AddCountVisitor(VisitorInfo _visitorinfo);
        /// <summary>添加年统计</summary>
        void AddCountYear(int countyear);
        /// <summary>添加月统计</summary>
        void AddCountMonth(int countmonth);
        /// <summary>添加天统计</summary>
        void AddCountDay(int countday);
        /// <summary>添加客户统计</summary>
        void AddCountBOLS(string tablename, string values);
        /// <summary>更新年统计</summary>
        void UpdateCountYear(int countyear, int countM);
        /// <summary>更新月统计</summary>
        void UpdateCountMonth(int countmonth, int countD);
        /// <summary>更新天统计</summary>
        void UpdateCountDay(int countday, int countH);
        /// <summary>更新客户统计</summary>
        void UpdateCountBOLS(string tablename, string values);
        /// <summary>获得日统计图内容</summary>
        DataTable GetCountDayList(int countday);
        /// <summary>获得月统计图内容</summary>
        DataTable GetCountMonthList(int countmonth);
        /// <summary>获得年统计图内容</summary>
        DataTable GetCountYearList(int countyear);

        #endregion

        #region DataProvider.2

        /// <summary>添加信息</summary>
        void AddUserGroup(UserGroupInfo _usergroupinfo);
        /// <summary>修改信息</summary>
        void UpdateUserGroup(UserGroupInfo _usergroupinfo);

        #endregion

        #region DataProvider.3

        /// <summary>删除会员组记录</summary>
        void DeleteUserGroupById(int id);
        /// <summary>取得会员组表下最大显示顺序值</summary>
        int GetUserGroupMaxDisplayOrder();
        /// <summary>取得会员组父ID下最大显示顺序</summary>
        DataTable GetUserGroupMaxDisplayOrder(int parentid);
        /// <summary>取得会员组父ID</summary>
        int GetUserGroupParentidById(int id);
        /// <summary>设置会员组层数</summary>
        void SetUserGrouplayer(int layer, string parentidlist, int id);
        /// <summary>更新会员组下子节点数</summary>
        void UpdateSubUserGroupCount(int subcount, int id);
        /// <summary>更新会员组某项目的显示顺序</summary>
        void UpdateDisplayorderInUserGroupById(int displayorder, int id);
        /// <summary>取得会员组树形查询语句</summary>
        string GetUserGroupTree();
        /// <summary>更新会员组的显示顺序</summary>
        void UpdateUserGroupDisplayOrder(int minDisplayOrder);
        /// <summary>更新会员组下子节点数</summary>
        void UpdateSubUserGroupCount(int groupid);
        /// <summary>取得会员组详细信息</summary>
        DataRow GetUserGroup(int groupid);
        /// <summary>根据父ID取得Id</summary>
        DataTable GetIdInUserGroupByParentid(int parentid);
        /// <summary>判断用户组是否是系统用户组或模板用户组</summary>
        bool IsSystemOrTemplateUserGroup(int groupid);
        /// <summary>发布需求招聘信息</summary>
        int PostJob(JobInfo _jobinfo);
        /// <summary>更新需求招聘信息</summary>
        void UpdateJob(JobInfo _jobinfo);
        /// <summary>批量删除需求招聘信息</summary>
        void DeleteJobs(string idlist);
        /// <summary>取得招聘标题</summary>
        string GetJobname(int id);
        /// <summary>取得指定分类招聘信息的查询语句</summary>
        string JobBindStr(int sortid);
        /// <summary>批量删除应聘信息</summary>
        void DeleteJobAcceptInfo(string idlist);

        #endregion

        #region DataProvider.4

        /// <summary>获得某项目的全部抢单（jobaccepts）绑定的SQL语句</summary>
        string JobAcceptBindStr(int jobid);
        /// <summary>获得全部抢单（jobaccepts）绑定的SQL语句</summary>
        string JobAcceptBindStr();
        /// <summary>获得表决绑定的sql语句</summary>
        string GetPollSQL(int sortid);
        /// <summary>得到在线用户的数目</summary>
        int GetOnlineAllUserCount();
        /// <summary>建立在线用户表</summary>
        int CreateOnlineTable();
        /// <summary>获得在线用户列表</summary>
        DataTable GetOnlineUserListTable();
        /// <summary>获得在线用户列表</summary>
        IDataReader GetOnlineUserList();
        /// <summary>根据用户Id获取用户信息</summary>
        DataTable GetOnlineUser(int userid, string password, string ip);
        /// <summary>根据用户Id获取用户信息</summary>
        DataTable GetOnlineUserByIP(int userid, string ip);
        /// <summary>检查验证码</summary>
        bool CheckUserVerifyCode(int olid, string verifycode, string newverifycode);
        /// <summary>
        /// Adds an online-user record built from the given entity and returns an int. The
        /// per-record methods that follow in this interface (UpdateLastTime, UpdatePassword,
        /// UpdateIP and DeleteRows) are keyed by an int olid rather than by the entity. The timeout
        /// argument matches the one that DeleteExpriedOnlineCache takes for removing stale entries.
        /// Check what the implementation returns before relying on the result.
        /// </summary>
        int AddOnlineUser(OnlineUserInfo __onlineuserinfo, int timeout);
        /// <summary>设置在线状态</summary>
        int SetUserOnlineState(int uid, int onlinestate);
        /// <summary>删除过期在线用户缓存</summary>
        void DeleteExpriedOnlineCache(int timeout);
        /// <summary>更新最后在线时间</summary>
        void UpdateLastTime(int olid);
        /// <summary>密码变更,用户更改资料等操作时被调用</summary>
        void UpdatePassword(int olid, string password);

        #endregion

        #region DataProvider.5

        /// <summary>更新在线记录的IP</summary>
        void UpdateIP(int olid, string ip);
        /// <summary>更新用户在线记录的小组id</summary>
        void UpdateGroupid(int userid, int groupid);
        /// <summary>通过IP删除在线列表</summary>
        int DeleteRowsByIP(string ip);
        /// <summary>删除符合条件的在线列表</summary>
        int DeleteRows(int olid);
        /// <summary>添加资讯</summary>
        int PostNews(NewsInfo _newsinfo);
        /// <summary>更新资讯</summary>
        void UpdateNews(NewsInfo _newsinfo);
        /// <summary>批量修改资讯分类</summary>
        int UpdateNews(string idlist, int sortid);
        /// <summary>更新资讯浏览数</summary>
        int UpdateNewsViewCount(int id, int viewcount);
        /// <summary>更新资讯评论数,增减</summary>
        int UpdateNewsCommentCount(int id, int commentcount);
        /// <summary>更新新闻logo</summary>
        void UpdateNewsImg(string img, int newid);
        /// <summary>更新资讯发布状态,开放ID列表范围修改</summary>
        int UpdateNewsStatus(string idlist, int status, string auditer, string auditdatetime);
        /// <summary>删除资讯</summary>
        void DeleteNews(string idlist);
        /// <summary>获取新闻信息</summary>
        IDataReader GetNewsInfo(int id);
        /// <summary>获取资讯标题</summary>
        string GetNewsTitle(int newsid);
        /// <summary>根据新闻ID取出附件地址</summary>
        string GetNewsAttachments(int newsid);
        /// <summary>得到总记录数</summary>
        int GetNewsRecordCount(string condition);
        /// <summary>获取资讯列表</summary>
        IDataReader GetNewsList(int pagesize, int currentpage, string condition);
        /// <summary>获取热门资讯</summary>
        IDataReader GetHotNewsList(int days, int pagesize);
        /// <summary>得到资讯后台管理用的字符串</summary>
        string NewsBindStr(int sortid);
        /// <summary>得到资讯后台管理用的字符串</summary>
        string NewsBindStr(int sortid, int uid);
        /// <summary>添加一条链接，返回其编号</summary>
        int AddLink(LinksInfo _linksinfo);
        /// <summary>更新链接</summary>
        void UpdateLinksInfo(LinksInfo _linksinfo);
        /// <summary>更新链接</summary>
        int UpdateLink(int id, int displayorder, string name, string url, string note, string logo);
        /// <summary>批量修改链接分类</summary>
        int UpdateLink(string idlist, int sortid);
        /// <summary>修改链接的状态,审核或加入黑名单等</summary>
        int UpdateLinksAvailable(string idlist, int state);
        /// <summary>删除链接</summary>
        int DeleteLink(string idlist);
        /// <summary>获得链接信息</summary>
        IDataReader GetLinksInfo(int id);
        /// <summary>返回该分类链接排序号的最大值加1</summary>
        int GetLinkMaxDisplayOrder(int sortid);

        #endregion

        #region DataProvider.6

        /// <summary>获得友情链接名称</summary>
        string GetLinkName(int id);
        /// <summary>获得友情链接列表</summary>
        DataTable GetLinksList();
        /// <summary>获得友情链接分类位置数据</summary>
        string GetSortLinks(int sortid);
        /// <summary>获得友情链接附件内容</summary>
        string GetLinkAttachments(int id);
        /// <summary>某栏目的简介是否存在</summary>
        bool IsInstrExist(int sortid);
        /// <summary>添加栏目简介</summary>
        void AddInstr(InstrInfo _instrinfo);
        /// <summary>更新栏目简介</summary>
        void UpdateInstr(InstrInfo _instrinfo);
        /// <summary>更新栏目简介图片</summary>
        void UpdateInstrImg(string img, int id);
        /// <summary>删除栏目简介</summary>
        void DeleteInstr(string idlist);
        /// <summary>获得栏目简介信息</summary>
        IDataReader GetInstrInfo(int sortid);
        /// <summary>获得栏目简介标题</summary>
        string GetInstrTitle(int id);
        /// <summary>获得栏目简介列表</summary>
        DataTable GetInstrList(string idlist);
        /// <summary>插入新的评论</summary>
        void AddNewsComment(NewsCommentInfo newscomments);
        /// <summary>编号列表中的信息是否都属于给定栏目</summary>
        bool IsInfoInSort(string tablename, string idlist, int sortid);
        /// <summary>获得用于绑定栏目评论的语句</summary>
        string NewsCommentSortBindStr(int sortid);
        /// <summary>获得用于绑定评论的语句</summary>
        string NewsCommentBindStr(int newsid);
        /// <summary>获得用于绑定评论的语句</summary>
        string NewsCommentBindStr();
        /// <summary>删除评论</summary>
        void DeleteNewsComment(string idlist);
        /// <summary>更新评论状态</summary>
        int UpdateNewsCommnetStatus(string idlist, int status);
        /// <summary>更新评论支持</summary>
        int UpdateCommnetSupport(string idlist);
        /// <summary>更新评论反对</summary>
        int UpdateOppose(string idlist);
        /// <summary>获得评论的记录数量</summary>
        int GetNewsCommentRecordCount(int newsid);
        /// <summary>获得评论列表</summary>
        DataTable GetNewsCommentList(int pagesize, int currentpage, int newsid);
        /// <summary>编辑产品信息</summary>
        void UpdateProduct(ProductInfo _productinfo);
        /// <summary>转移批量产品至某分类</summary>
        int UpdateProduct(string idlist, int sortid);
        /// <summary>批量设置产品状态</summary>
        int UpdateProductStatus(string idlist, int state);
        /// <summary>获得产品名称</summary>
        string GetProductName(int pid);

        #endregion

        #region DataProvider.7

        /// <summary>[产品管理]绑定字符串</summary>
        string ProductBindStr(int sortid);
        /// <summary>[产品管理]绑定字符串</summary>
        string ProductBindStr(int sortid, int uid);
        /// <summary>删除订单</summary>
        void DeleteOrder(string idlist);
        /// <summary>[订单管理]绑定字符串</summary>
        string OrderBindStr(int pid);
        /// <summary>[订单管理]绑定字符串</summary>
        string OrderBindStr();
        /// <summary>收缩数据库</summary>
        void ShrinkDataBase();
        /// <summary>执行清除日志</summary>
        void ClearDBLog();

        #endregion

        #region DataProvider.8

        /// <summary>添加附件类型</summary>
        void AddAttchType(string extension, string maxsize, string type);
        /// <summary>更新附件类型</summary>
        void UpdateAttchType(string extension, string maxsize, int id);
        /// <summary>删除附件类型</summary>
        void DeleteAttchType(string attchtypeidlist);
        /// <summary>取出数据库中attachtypes的扩展名以及大小</summary>
        DataTable GetAttachmentType();
        /// <summary>判断此扩展名是否在attachtypes表中出现过</summary>
        bool IsExistExtensionInAttachtypes(string extensionname, string type);
        /// <summary>
        /// Returns query text for the attachment-type records instead of the rows themselves, so
        /// the caller runs or binds it, as with the BindStr and tree methods elsewhere in this
        /// interface. It sits beside AddAttchType, UpdateAttchType and DeleteAttchType, which
        /// change those records; GetAttachmentType and IsExistExtensionInAttachtypes read them as
        /// data.
        /// </summary>
        string GetAttchTypeSql();
        /// <summary>创建附件</summary>
        int CreateAttachment(AttachmentInfo attachmentinfo);
        /// <summary>更新附件信息</summary>
        int UpdateAttachment(string aidlist, int tid, int sortid, int sorttype);
        /// <summary>更新附件信息</summary>
        int UpdateAttachmentSort(string tidlist, int sortid);
        /// <summary>删除附件</summary>
        int DeleteAttachment(int aid);
        /// <summary>按列表删除附件</summary>
        int DeleteAttachment(string aidList);
        /// <summary>获取附件的详细信息</summary>
        IDataReader GetAttachmentInfo(int aid);
        /// <summary>获取附件aid</summary>
        DataTable GetAttachmentAid(int tid);
        /// <summary>获取某个信息的附件图片</summary>
        string GetFirstImageAttachByTid(int tid);
        /// <summary>获取附件总数</summary>
        int GetAttachmentCount(string condition);
        /// <summary>获取附件总数列表</summary>
        DataTable GetAttachmentList(int pagesize, int currentpage, string condition);
        /// <summary>搜索附件条件</summary>
        string SearchAttachment(int sortid, string poster, string filename, string filetype, string filesizemin, string filesizemax, string postdatetime);
        /// <summary>获取附件列表</summary>
        DataTable GetAttachDataTable(string condition);
        /// <summary>附件绑定</summary>
        string AttachDataBind(string condition);
        /// <summary>删除无用附件</summary>
        int CleanAttachment();
        /// <summary>更新新闻文章路径</summary>
        void UpdateNewsAttachmentPath();
        /// <summary>更新产品路径</summary>
        void UpdateProductAttachmentPath();
        /// <summary>更新公共信息路径</summary>
        void UpdateInstrAttachmentPath();
        /// <summary>更新广告路径</summary>
        void UpdateAdvsAttachmentPath();
        /// <summary>更新职位路径</summary>
        void UpdateJobAttachmentPath();
        /// <summary>更新留言路径</summary>
        void UpdateLiuyanAttachmentPath();

        #endregion

        #region DataProvider.9

        /// <summary>返回获取一个栏目类型列表的SQL语句字符串</summary>
        string GetSortTypeListStr();
        /// <summary>增加栏目类型</summary>
        void AddSortType(string typename, string managepage, string listpage, string viewpage);
        /// <summary>是否已经建立内置栏目类型</summary>
        bool IsSystemSortType(int id);
        /// <summary>删除栏目类型</summary>
        void DeleteSortType(int id);
        /// <summary>更新栏目类型</summary>
        void UpdateSortType(string typename, string managepage, string listpage, string viewpage, int typeid);
        /// <summary>获取栏目列表页面名称</summary>
        string GetSortTypeListPage(int id);
        /// <summary>增加栏目</summary>
        int AddSort(SortInfo _sortinfo);
        /// <summary>修改栏目</summary>
        void UpdateSort(SortInfo _sortinfo);
        /// <summary>更新栏目文章数</summary>
        void UpdateSortCounts(int sortid, int values);
        /// <summary>设置栏目层次和路径</summary>
        void SetSortlayer(int layer, string parentidlist, int id);
        /// <summary>栏目转移@子栏目数量自动加1</summary>
        void UpdateSubSortCount(int id);
        /// <summary>更改栏目@子栏目数量</summary>
        void UpdateSubSortCount(int subsortcount, int id);
        /// <summary>更新显示排序字段</summary>
        void UpdateDisplayorderInSortById(int displayorder, int id);

        #endregion

        #region DataProvider.10

        /// <summary>升级栏目显示顺序</summary>
        void UpdateSortDisplayOrder(int minDisplayOrder);
        /// <summary>更新栏目路径深度</summary>
        void UpdateSortPathList(string pathlist, int id);
        /// <summary>删除栏目</summary>
        void DeleteSortById(string id);
        /// <summary>根据ID获取栏目名</summary>
        string GetSortName(int id);
        /// <summary>获取最大录入资料数目</summary>
        int GetSortMaxCounts();
        /// <summary>获取总录入资料数目</summary>
        int GetSumSortCounts();
        /// <summary>获取栏目table</summary>
        DataTable GetSortTable();
        /// <summary>获取栏目树SQL</summary>
        string GetSortTree();
        /// <summary>获取栏目树SQL</summary>
        string GetSortTree(string condition);
        /// <summary>获取父栏目编号</summary>
        int GetSortParentidById(int id);
        /// <summary>获取栏目信息</summary>
        DataRow GetSort(int id);
        /// <summary>获取最大显示顺序</summary>
        int GetSortMaxDisplayOrder();
        /// <summary>根据parentid获取displayorder</summary>
        DataTable GetSortMaxDisplayOrder(int parentid);
        /// <summary>根据parentid获取Id</summary>
        DataTable GetIdInSortByParentid(int parentid);
        /// <summary>获取栏目路径深度</summary>
        string GetPathList(int id);
        /// <summary>获取栏目绑定的模板</summary>
        string GetSortAttachments(int id);
        /// <summary>判断栏目是否系统栏目</summary>
        bool IsSystemSort(int id);
        /// <summary>检测同一类型分类中是否存在名称相同的分类</summary>
        bool IsInfoTypeExist(int sortid, string typename);
        /// <summary>检测同一类型分类中是否存在名称相同的分类</summary>
        bool IsInfoTypeExist(int typeid, int sortid, string typename);
        /// <summary>获取分类列表字符串</summary>
        string GetInfoTypeListStr(int sortid);
        /// <summary>添加分类</summary>
        void AddInfoType(int sortid, string typename, int displayorder, string description);
        /// <summary>更新分类</summary>
        void UpdateInfoType(string typename, int displayorder, string description, int id);
        /// <summary>删除分类</summary>
        void DeleteInfoType(string idlist);
        /// <summary>获取最大显示顺序</summary>
        int GetInfoTypeMaxDisplayOrder(int sortid);
        /// <summary>根据编号获取类型名称</summary>
        string GetTypeName(int id);
        /// <summary>根据编号获取栏目属性的所有信息</summary>
        DataTable GetInfoTypeList();
        /// <summary>根据编号获取分类属性的记录总数</summary>
        int GetInfoTypeRecordCount(int sortid);
        /// <summary>获取栏目属性信息</summary>
        DataTable GetInfoTypeList(int pagesize, int currentpage, int sortid);
        /// <summary>更新栏目URL</summary>
        void UpdateSortUrl(int sortid, string sorturl);
        /// <summary>获取栏目URL</summary>
        string GetSortUrl(int id);
        /// <summary>互动留言发表</summary>
        void PostLiuyan(LiuyanInfo _liuyaninfo);
        /// <summary>更新回复</summary>
        void UpdateReply(LiuyanInfo _liuyaninfo);
        /// <summary>删除留言</summary>
        void DeleteLiuyan(string idlist);
        /// <summary>根据留言编号获取留言信息</summary>
        IDataReader GetLiuyanInfo(int id);
        /// <summary>根据留言编号获取留言标题</summary>
        string GetLiuyanTitle(int id);
        /// <summary>获取记录总数</summary>
        int GetLiuyanRecordCount(string condition);

        #endregion

        #region DataProvider.11

        /// <summary>获得留言表列表</summary>
        IDataReader GetLiuyanList(int pagesize, int currentpage, string condition);
        /// <summary>
        /// Returns binding query text for messages in a section, not the rows. Its sortid is a
        /// string, as in DownLoadBindStr, while NewsBindStr and ProductBindStr take an int, so
        /// callers must pass the section id as text here. Paged front-end listing goes through
        /// GetLiuyanRecordCount and GetLiuyanList instead.
        /// </summary>
        string LiuyanBindStr(string sortid);
        /// <summary>增加广告记录</summary>
        int AddAdvs(AdvsInfo _advsinfo);
        /// <summary>更新一条记录</summary>
        void UpdateAdvsInfo(AdvsInfo _advsinfo);
        /// <summary>设定排序</summary>
        int UpdateAdvs(int id, int displayorder, string title);
        /// <summary>批量设定起始版块</summary>
        int UpdateAdvs(string idlist, int sortid);
        /// <summary>审核</summary>
        int UpdateAdvsState(string idlist, int state);
        /// <summary>返回当前最大序号</summary>
        int GetAdvsMaxDisplayOrder(int sortid);
        /// <summary>
        /// Returns the ads of one section as a single string, in the same shape as GetSortLinks
        /// does for links, rather than as a DataTable. AddAdvs, UpdateAdvs and UpdateAdvsState
        /// change the records this reads. Callers must parse the string in whatever format the
        /// implementation produces.
        /// </summary>
        string GetSortAdvs(int sortid);

        #endregion

        #region 会员（SQL Server 提供者补全）

        /// <summary>获得所有用户组信息</summary>
        DataTable GetUserGroups();
        /// <summary>获得所有用户组信息（列名带表名）</summary>
        DataTable GetUserGroupTable();
        /// <summary>根据用户名检测用户是否存在</summary>
        bool Exists(string username);
        /// <summary>查找用户邮箱</summary>
        IDataReader FindUserEmail(string email);
        /// <summary>创建用户，用户名已存在时返回-1</summary>
        int CreateUser(UserInfo _userinfo);
        /// <summary>修改用户资料</summary>
        void UpdateUserInfo(UserInfo _userinfo);
        /// <summary>修改用户头像等资料</summary>
        void UpdateUserProfile(UserInfo _userinfo);
        /// <summary>删除用户</summary>
        void DeleteUsers(int uid);
        /// <summary>按用户名列表取得用户名与邮箱</summary>
        DataTable GetMailListTable(string usernamelist);
        /// <summary>按用户组编号列表取得用户名与邮箱</summary>
        DataTable GetUserEmailByGroupid(string groupid);

        #endregion

        #region 访问统计（SQL Server 提供者补全）

        /// <summary>分页取得客户统计表内容</summary>
        DataTable GetCountBOLSList(int pagesize, int currentpage, string tablename);
        /// <summary>取得访问记录总数</summary>
        int GetVisitorCount();
        /// <summary>分页取得访问记录</summary>
        DataTable GetVisitorList(int pagesize, int currentpage);

        #endregion
    }
}
