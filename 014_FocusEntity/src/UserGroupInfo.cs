namespace Focus.Entity
{
    /// <summary>
    /// 会员组信息（表 usergroups）
    /// </summary>
    public class UserGroupInfo
    {
        #region 属性定义
        /// <summary>管理附件</summary>
        public int AdminAttach { get; set; }
        /// <summary>管理评论</summary>
        public int AdminComment { get; set; }
        /// <summary>管理会员组</summary>
        public int AdminGroup { get; set; }
        /// <summary>管理日志</summary>
        public int AdminLog { get; set; }
        /// <summary>管理栏目</summary>
        public int AdminSort { get; set; }
        /// <summary>可管理的栏目列表</summary>
        public string AdminSorts { get; set; }
        /// <summary>管理会员</summary>
        public int AdminUser { get; set; }
        /// <summary>允许进入后台</summary>
        public int AllowAdmin { get; set; }
        /// <summary>允许评论</summary>
        public int AllowComment { get; set; }
        /// <summary>允许控制面板</summary>
        public int Allowctrl { get; set; }
        /// <summary>允许设为焦点</summary>
        public int AllowFocus { get; set; }
        /// <summary>允许设为图片资讯</summary>
        public int AllowImgnews { get; set; }
        /// <summary>允许首页显示</summary>
        public int AllowIndex { get; set; }
        /// <summary>允许留言</summary>
        public int AllowLiuyan { get; set; }
        /// <summary>允许登录</summary>
        public int AllowLogin { get; set; }
        /// <summary>允许设为新闻</summary>
        public int AllowNews { get; set; }
        /// <summary>允许发布</summary>
        public int AllowPost { get; set; }
        /// <summary>允许推荐</summary>
        public int AllowRec { get; set; }
        /// <summary>允许审核</summary>
        public int AllowState { get; set; }
        /// <summary>允许置顶</summary>
        public int AllowTop { get; set; }
        /// <summary>允许访问</summary>
        public int AllowVisit { get; set; }
        /// <summary>允许投票</summary>
        public int AllowVote { get; set; }
        /// <summary>显示顺序</summary>
        public int Displayorder { get; set; }
        /// <summary>会员组编号</summary>
        public int Groupid { get; set; }
        /// <summary>会员组名称</summary>
        public string Groupname { get; set; }
        /// <summary>层次</summary>
        public int Layer { get; set; }
        /// <summary>说明</summary>
        public string Note { get; set; }
        /// <summary>父编号</summary>
        public int Parentid { get; set; }
        /// <summary>父编号列表</summary>
        public string Parentidlist { get; set; }
        /// <summary>属性</summary>
        public int Properties { get; set; }
        /// <summary>子会员组数</summary>
        public int Subgroupcount { get; set; }
        /// <summary>是否系统</summary>
        public int System { get; set; }
        /// <summary>类型</summary>
        public int Type { get; set; }
        #endregion
    }
}
