namespace Focus.Entity
{
    /// <summary>
    /// 友情链接信息（表 links）
    /// </summary>
    public class LinksInfo
    {
        #region 属性定义
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>显示顺序</summary>
        public int Displayorder { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>图标</summary>
        public string Logo { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
        /// <summary>说明</summary>
        public string Note { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        /// <summary>链接地址</summary>
        public string Url { get; set; }
        #endregion
    }
}
