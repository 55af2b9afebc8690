namespace Focus.Entity
{
    /// <summary>
    /// 留言信息（表 liuyans）
    /// </summary>
    public class LiuyanInfo
    {
        #region 属性定义
        /// <summary>内容</summary>
        public string Content { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>IP地址</summary>
        public string Ip { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
        /// <summary>电话</summary>
        public string Phone { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>回复</summary>
        public string Reply { get; set; }
        /// <summary>回复时间</summary>
        public string Replydatetime { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>标题</summary>
        public string Title { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        /// <summary>用户名</summary>
        public string UserName { get; set; }
        #endregion
    }
}
