using System;
using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 批量导入模型的字段别名
    /// </summary>
    [TableName("bs_batchimportalias")]
    public class bs_batchimportalias
    {
        /// <summary>
        /// 模型代码
        /// </summary>
        public string cvoucherno { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        public string cfieldtitle { get; set; }
        /// <summary>
        /// 字段中文
        /// </summary>
        public string cfieldtitle1 { get; set; }
        /// <summary>
        /// 保存日期
        /// </summary>
        public string ddate { get; set; }
        /// <summary>
        /// 模型类型
        /// </summary>
        public string cclass { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; } = Guid.NewGuid().ToString();
    }
}
