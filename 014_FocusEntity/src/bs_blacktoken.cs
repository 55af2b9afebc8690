using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 黑名单库
    /// </summary>
    [TableName("bs_blacktoken")]
    public class bs_blacktoken
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// token的内容
        /// </summary>
        public string ctoken { get; set; }
        /// <summary>
        /// 生成日期
        /// </summary>
        public string ddate { get; set; }
        /// <summary>
        /// 操作员编码
        /// </summary>
        public string copercode { get; set; }
        /// <summary>
        /// 备用
        /// </summary>
        public string cflag { get; set; }
    }
}
