namespace Focus.Entity
{
    /// <summary>
    /// 资讯评论信息（表 newscomments）
    /// </summary>
    public class NewsCommentInfo
    {
        #region 属性定义
        /// <summary>内容</summary>
        public string Content { get; set; }
        /// <summary>评论者编号</summary>
        public int Id { get; set; }
        /// <summary>IP地址</summary>
        public string Ip { get; set; }
        /// <summary>资讯编号</summary>
        public int Newsid { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>发布者</summary>
        public string Poster { get; set; }
        /// <summary>评论标题</summary>
        public string Posttitle { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        #endregion
    }
}
