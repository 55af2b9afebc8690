using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 业务标签以及@标签@话题标签
    /// </summary>
    [TableName("bs_objtag")]
    public class bs_objtag
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 标签所属的单据号
        /// </summary>
        public string ctarget { get; set; }
        /// <summary>
        /// 标签所属单据的主键值
        /// </summary>
        public string ckeyid { get; set; }
        /// <summary>
        /// 标签的编码
        /// </summary>
        public string ctagcode { get; set; }
        /// <summary>
        /// 标签的名字
        /// </summary>
        public string ctagname { get; set; }
        /// <summary>
        /// 标签的样式
        /// </summary>
        public string ctagstyle { get; set; }
    }
}
