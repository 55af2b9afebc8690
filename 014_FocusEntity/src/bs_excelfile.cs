using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 导入导出记录
    /// </summary>
    [TableName("bs_excelfile")]
    public class bs_excelfile
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 导入导出的文件名称
        /// </summary>
        public string cfilename { get; set; }
        /// <summary>
        /// 保存日期
        /// </summary>
        public string ddate { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string cmemo { get; set; }
        /// <summary>
        /// 类型
        /// import：导入
        /// export：导出
        /// errexport：导出异常
        /// </summary>
        public string cclass { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string cpath { get; set; }
        /// <summary>
        /// 是否已经阅读文件
        /// </summary>
        public string bread { get; set; }
        /// <summary>
        /// 阅读日期
        /// </summary>
        public string dreaddate { get; set; }
    }
}
