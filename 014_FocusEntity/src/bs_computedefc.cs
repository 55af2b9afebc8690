using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 一次性批处理计算中使用条件变量的详细公式定义表
    /// </summary>
    [TableName("bs_computedefc")]
    public class bs_computedefc
    {
        /// <summary>
        /// 自动编号 主键
        /// </summary>
        [KeyField]
        public string bs_computedefc_autoid { get; set; }
        /// <summary>
        /// 计算编码
        /// </summary>
        public string bs_computedefc_id { get; set; }
        /// <summary>
        /// 计算目标
        /// </summary>
        public string cfieldname { get; set; }
        /// <summary>
        /// 备注说明
        /// </summary>
        public string cfieldmemo { get; set; }
        /// <summary>
        /// 脚本内容
        /// </summary>
        public string cscript { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public string iorder { get; set; }
    }
}
