using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 普通通知消息
    /// </summary>
    [TableName("bs_appmsg")]
    public class bs_appmsg
    {
        /// <summary>
        /// 自动id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 接收者的编码
        /// </summary>
        public string copercode { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string cmsg { get; set; }
    }
}
