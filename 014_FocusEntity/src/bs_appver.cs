using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// APP版本控制
    /// </summary>
    [TableName("bs_appver")]
    public class bs_appver
    {
        /// <summary>
        /// 版本
        /// </summary>
        [KeyField]
        public string cversion { get; set; }
    }
}
