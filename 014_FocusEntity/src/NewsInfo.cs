namespace Focus.Entity
{
    /// <summary>
    /// 资讯信息（表 news）
    /// </summary>
    public class NewsInfo
    {
        #region 属性定义
        /// <summary>允许评论</summary>
        public int AllowComment { get; set; }
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>审核时间</summary>
        public string Auditdatetime { get; set; }
        /// <summary>审核人</summary>
        public string Auditer { get; set; }
        /// <summary>作者</summary>
        public string Author { get; set; }
        /// <summary>颜色</summary>
        public string Color { get; set; }
        /// <summary>评论数</summary>
        public int Comments { get; set; }
        /// <summary>内容</summary>
        public string Content { get; set; }
        /// <summary>编辑</summary>
        public string Editor { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>图片</summary>
        public string Img { get; set; }
        /// <summary>简介</summary>
        public string Introdution { get; set; }
        /// <summary>是否焦点</summary>
        public int IsFocus { get; set; }
        /// <summary>是否图片资讯</summary>
        public int IsImgnews { get; set; }
        /// <summary>是否首页显示</summary>
        public int IsIndex { get; set; }
        /// <summary>是否新闻</summary>
        public int IsNews { get; set; }
        /// <summary>是否推荐</summary>
        public int IsRec { get; set; }
        /// <summary>是否置顶</summary>
        public int IsTop { get; set; }
        /// <summary>关键字</summary>
        public string Keywords { get; set; }
        /// <summary>外部链接</summary>
        public string Otherurl { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>来源</summary>
        public string Res { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>标题</summary>
        public string Title { get; set; }
        /// <summary>纯文本标题</summary>
        public string Txttitle { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        /// <summary>浏览次数</summary>
        public int Views { get; set; }
        #endregion
    }
}
