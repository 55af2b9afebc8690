using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 流程中控件的组件信息
    /// </summary>
    [TableName("bs_compnent")]
    public class bs_compnent
    {
        /// <summary>
        /// 表单ID
        /// </summary>
        public string cvoucherno { get; set; }
        /// <summary>
        /// 组件接口名称
        /// </summary>
        public string cinterfacename { get; set; }
        /// <summary>
        /// 接口的实现类名称
        /// </summary>
        public string cclassname { get; set; }
        /// <summary>
        /// 类所在的程序集名称
        /// </summary>
        public string cassembly { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public string binuse { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int isort { get; set; }
    }
}
