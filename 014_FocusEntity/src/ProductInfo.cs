namespace Focus.Entity
{
    /// <summary>
    /// 产品信息（表 products）
    /// </summary>
    public class ProductInfo
    {
        #region 属性定义
        /// <summary>摘要</summary>
        public string Abstract { get; set; }
        /// <summary>附件</summary>
        public string Attachments { get; set; }
        /// <summary>内容</summary>
        public string Content { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>图片</summary>
        public string Img { get; set; }
        /// <summary>是否首页显示</summary>
        public int IsIndex { get; set; }
        /// <summary>是否推荐</summary>
        public int IsRec { get; set; }
        /// <summary>关键字</summary>
        public string Keywords { get; set; }
        /// <summary>现价</summary>
        public decimal Nowprice { get; set; }
        /// <summary>外部链接</summary>
        public string Otherurl { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>原价</summary>
        public decimal Preprice { get; set; }
        /// <summary>产品名称</summary>
        public string Productname { get; set; }
        /// <summary>产品编号</summary>
        public string Prouctno { get; set; }
        /// <summary>栏目编号</summary>
        public int Sortid { get; set; }
        /// <summary>状态</summary>
        public int State { get; set; }
        /// <summary>分类编号</summary>
        public int Typeid { get; set; }
        /// <summary>会员编号</summary>
        public int Uid { get; set; }
        #endregion
    }
}
