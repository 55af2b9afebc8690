using System;
using System.Data;
using System.Text;
using Focus.Entity;

namespace Focus.Data
{
    /// <summary>
    /// 工厂层（Focus.Factory 中的 Users、Products、Advss、QQKefus、Polls、Jobs、JobAccepts、Orders、
    /// AdminVistLogs、Globals）调用的数据库方法
    /// </summary>
    public partial interface IDataProvider
    {
        #region 会员
        /// <summary>用户名与密码（MD5）是否匹配，返回 uid, groupid</summary>
        IDataReader CheckPassword(string username, string password);
        /// <summary>指定用户的密码（MD5）是否匹配，返回 uid, groupid</summary>
        IDataReader CheckPassword(int uid, string password);
        /// <summary>读取用户信息</summary>
        IDataReader GetUserInfo(int uid);
        /// <summary>按用户名读取用户信息</summary>
        IDataReader GetUserInfo(string username);
        /// <summary>修改密码（MD5）</summary>
        int UpdateUserPassword(int uid, string password);
        /// <summary>分页获取用户列表</summary>
        DataTable GetUserList(int pagesize, int currentpage, string condition);
        /// <summary>符合条件的用户数</summary>
        int GetUserRecordCount(string condition);
        #endregion

        #region 后台日志
        /// <summary>写入后台管理日志</summary>
        void AddVisitLog(int uid, string username, int groupid, string grouptitle, string ip, string actions, string others, string state);
        #endregion

        #region 产品
        /// <summary>添加产品，返回新产品ID</summary>
        int PostProduct(ProductInfo _productinfo);
        /// <summary>更新产品图片</summary>
        void UpdateProductImg(string img, int pid);
        /// <summary>删除产品</summary>
        void DeleteProducts(string idlist);
        /// <summary>读取产品信息</summary>
        IDataReader GetProductInfo(int id);
        /// <summary>产品附件</summary>
        string GetProductAttachments(int pid);
        /// <summary>产品记录数</summary>
        int GetProductRecordCount(string condition);
        /// <summary>分页获取产品列表</summary>
        IDataReader GetProductList(int pagesize, int currentpage, string condition);
        #endregion

        #region 广告
        /// <summary>读取广告信息</summary>
        IDataReader GetAdvsInfo(int id);
        /// <summary>删除广告</summary>
        int DeleteAdvs(string idlist);
        /// <summary>广告附件</summary>
        string GetAdvsAttachments(int id);
        /// <summary>广告标题</summary>
        string GetAdvsTitle(int id);
        /// <summary>更新广告图片</summary>
        void UpdateAdvsImg(string img, int id);
        /// <summary>当前生效的广告</summary>
        DataTable GetAdvsTable();
        #endregion

        #region 客服QQ
        /// <summary>添加客服QQ</summary>
        void AddQQKefu(QQKefuInfo _qqkefuinfo);
        /// <summary>读取客服QQ</summary>
        IDataReader GetQQKefuInfo(int id);
        /// <summary>更新客服QQ</summary>
        void UpdateQQKefu(QQKefuInfo _qqkefuinfo);
        /// <summary>更新客服QQ的显示顺序、号码和签名</summary>
        void UpdateQQKefu(int displayorder, string qq, string sign, int id);
        /// <summary>删除客服QQ</summary>
        void DeleteQQKefu(string idlist);
        /// <summary>客服QQ列表</summary>
        DataTable GetQQKefuList();
        /// <summary>下一个显示顺序</summary>
        int GetQQKefuMaxDisplayOrder();
        /// <summary>客服QQ列表的绑定 SQL</summary>
        string GetQQKefuSqlString();
        #endregion

        #region 投票
        /// <summary>添加投票，返回新投票ID</summary>
        int CreatePoll(PollInfo _pollinfo);
        /// <summary>更新投票</summary>
        bool UpdatePoll(PollInfo _pollinfo);
        /// <summary>写入票数与投票人，0 成功，-4 失败</summary>
        int UpdatePoll(int id, string usernamelist, StringBuilder newselitemidlist);
        /// <summary>读取投票信息</summary>
        IDataReader GetPollInfo(int id);
        /// <summary>读取投票（不含投票人）</summary>
        DataTable GetPoll(int id);
        /// <summary>某栏目的已审核投票</summary>
        DataTable GetPollList(int sortid);
        /// <summary>某栏目的前 pagesize 个已审核投票</summary>
        DataTable GetPollList(int pagesize, int sortid, string condition);
        #endregion

        #region 招聘、应聘、订单
        /// <summary>读取招聘信息</summary>
        IDataReader GetJobInfo(int id);
        /// <summary>招聘信息附件</summary>
        string GetJobAttachments(int id);
        /// <summary>分页获取招聘信息</summary>
        DataTable GetJobList(int pagesize, int currentpage, string condition);
        /// <summary>读取应聘信息</summary>
        IDataReader GetJobAcceptInfo(int id);
        /// <summary>提交应聘信息</summary>
        void PostJobAcceptInfo(JobAcceptInfo _jobacceptinfo);
        /// <summary>读取订单信息</summary>
        IDataReader GetOrderInfo(int id);
        #endregion

        #region 数据库
        /// <summary>备份数据库，成功返回 ""</summary>
        string BackUpDatabase();
        /// <summary>恢复数据库，成功返回 ""</summary>
        string RestoreDatabase(string backupfile);
        /// <summary>数据库大小</summary>
        long GetDbSize();
        /// <summary>数据库空间上限</summary>
        long GetDbSpace();
        #endregion
    }
}
