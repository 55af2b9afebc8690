using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 数据库连接字符串
    /// </summary>
    [TableName("bs_connection")]
    public class bs_connection
    {
        /// <summary>
        /// 自动号 
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 数据源编码
        /// </summary>
        public string cdscode { get; set; }
        /// <summary>
        /// 数据源名称
        /// </summary>
        public string cdsname { get; set; }
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string cconnstr { get; set; }
        /// <summary>
        /// 数据库类型
        /// </summary>
        public string cdbtype { get; set; }
    }
}
