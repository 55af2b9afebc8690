using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 一次性批处理计算中使用条件变量的定义表
    /// </summary>
    [TableName("bs_computedefpara")]
    public class bs_computedefpara
    {
        /// <summary>
        /// 自动编号 主键
        /// </summary>
        [KeyField]
        public string bs_computedefpara_autoid { get; set; }
        /// <summary>
        /// 计算编码
        /// </summary>
        public string bs_computedefpara_id { get; set; }
        /// <summary>
        /// 参数代码
        /// </summary>
        public string cparaname { get; set; }
        /// <summary>
        /// 参数说明
        /// </summary>
        public string cparamemo { get; set; }
    }
}
