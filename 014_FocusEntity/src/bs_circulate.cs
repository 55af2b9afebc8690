using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 流转通知消息
    /// </summary>
    [TableName("bs_circulate")]
    public class bs_circulate
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 发送人编码
        /// </summary>
        public string cfrom { get; set; }
        /// <summary>
        /// 接收人编码
        /// </summary>
        public string cto { get; set; }
        /// <summary>
        /// 流转的表单ID
        /// </summary>
        public string cformid { get; set; }
        /// <summary>
        /// 流转的标题
        /// </summary>
        public string ctitle { get; set; }
        /// <summary>
        /// 被流转的表单主键
        /// </summary>
        public string ckeyid { get; set; }
        /// <summary>
        /// 流转的描述
        /// </summary>
        public string cdescription { get; set; }
        /// <summary>
        /// 流转的日期
        /// </summary>
        public string ddate { get; set; }
        /// <summary>
        /// 是否已经阅读
        /// </summary>
        public string bread { get; set; } = "0";
    }
}
