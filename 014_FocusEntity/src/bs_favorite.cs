using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 菜单收藏
    /// </summary>
    [TableName("bs_favorite")]
    public class bs_favorite
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 操作员编码
        /// </summary>
        public string copercode { get; set; }
        /// <summary>
        /// 菜单编码
        /// </summary>
        public string cmenucode { get; set; }
    }
}
