using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 业务标签数据池
    /// </summary>
    [TableName("bs_tagdata")]
    public class bs_tagdata
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 标签编码
        /// </summary>
        public string ctagcode { get; set; }
        /// <summary>
        /// 标签名称
        /// </summary>
        public string ctagname { get; set; }
        /// <summary>
        /// 标签样式
        /// </summary>
        public string ctagstyle { get; set; }

        /// <summary>
        /// 标签分类编号
        /// </summary>
        public string ctagccode { get; set; }
    }
}
