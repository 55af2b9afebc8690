using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 导出记录
    /// </summary>
    [TableName("bs_excelout")]
    public class bs_excelout
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string cfilename { get; set; }
        /// <summary>
        /// 实际导出文件名
        /// </summary>
        public string cfilename1 { get; set; }
        /// <summary>
        /// 导出日期
        /// </summary>
        public string ddate { get; set; }
        /// <summary>
        /// 导出服务的编码
        /// </summary>
        public string cprocode { get; set; }
        /// <summary>
        /// 是否已发送
        /// </summary>
        public string bsend { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string cversion { get; set; }
    }
}
