namespace Focus.Entity
{
    /// <summary>
    /// 访问者信息（表 countvisitor）
    /// </summary>
    public class VisitorInfo
    {
        #region 属性定义
        /// <summary>浏览器</summary>
        public string Browser { get; set; }
        /// <summary>国家</summary>
        public string Country { get; set; }
        /// <summary>IP地址</summary>
        public string Ip { get; set; }
        /// <summary>地区</summary>
        public string Locals { get; set; }
        /// <summary>访问时间</summary>
        public string Logtime { get; set; }
        /// <summary>操作系统</summary>
        public string Os { get; set; }
        /// <summary>来源</summary>
        public string Referer { get; set; }
        /// <summary>来源网站</summary>
        public string Site { get; set; }
        #endregion
    }
}
