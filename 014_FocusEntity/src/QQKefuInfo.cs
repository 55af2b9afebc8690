namespace Focus.Entity
{
    /// <summary>
    /// QQ客服信息（表 qqkefu）
    /// </summary>
    public class QQKefuInfo
    {
        #region 属性定义
        /// <summary>代码</summary>
        public string Code { get; set; }
        /// <summary>颜色</summary>
        public string Color { get; set; }
        /// <summary>显示顺序</summary>
        public int Displayorder { get; set; }
        /// <summary>头像</summary>
        public string Face { get; set; }
        /// <summary>编号</summary>
        public int Id { get; set; }
        /// <summary>名称</summary>
        public string Name { get; set; }
        /// <summary>QQ号码</summary>
        public string QQ { get; set; }
        /// <summary>签名</summary>
        public string Sign { get; set; }
        #endregion
    }
}
