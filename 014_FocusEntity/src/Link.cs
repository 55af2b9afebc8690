/*
 * Holds one link as three strings: its own id plus startId and endId.
 */
namespace Focus.Entity
{
    public class Link
    {
        #region 属性定义
        public string id { get; set; }
        public string startId { get; set; }
        public string endId { get; set; }
        #endregion
    }
}
