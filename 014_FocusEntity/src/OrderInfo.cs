namespace Focus.Entity
{
    /// <summary>
    /// 订单信息（表 orders）
    /// </summary>
    public class OrderInfo
    {
        #region 属性定义
        /// <summary>地址</summary>
        public string Address { get; set; }
        /// <summary>内容</summary>
        public string Content { get; set; }
        /// <summary>电子邮件</summary>
        public string Email { get; set; }
        /// <summary>传真</summary>
        public string Fax { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
        /// <summary>订购数量</summary>
        public string Ordercount { get; set; }
        /// <summary>电话</summary>
        public string Phone { get; set; }
        /// <summary>发布时间</summary>
        public string Postdatetime { get; set; }
        /// <summary>价格</summary>
        public string Price { get; set; }
        /// <summary>产品编号</summary>
        public int Productid { get; set; }
        /// <summary>产品名称</summary>
        public string Productname { get; set; }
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
