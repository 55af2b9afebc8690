using Focus.DBFactory;

namespace Focus.Entity
{
    /// <summary>
    /// 一次性批处理计算定义表
    /// 用于定义一次性批处理计算
    /// </summary>
    [TableName("bs_computedefm")]
    public class bs_computedefm
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 计算编码
        /// </summary>
        public string ccompcode { get; set; }
        /// <summary>
        /// 计算名称
        /// </summary>
        public string ccompname { get; set; }
        /// <summary>
        /// 数据表名
        /// </summary>
        public string ctablename { get; set; }
        /// <summary>
        /// 数据表键名
        /// </summary>
        public string ctablekey { get; set; }
        /// <summary>
        /// 键值计算规则 
        /// none 无键值
        /// </summary>
        public string ckeyrule { get; set; }
        /// <summary>
        /// 计算前SQL
        /// 主要是进入计算时提前准备环境
        /// 多个SQL分号间隔
        /// </summary>
        public string cbeforesql { get; set; }
        /// <summary>
        /// 计算后SQL
        /// 主要为恢复环境
        /// 多个SQL分号间隔
        /// </summary>
        public string caftersql { get; set; }
        /// <summary>
        /// 数据库链接字符串
        /// </summary>
        public string cconncode { get; set; }
        /// <summary>
        /// d定义SQL类型
        /// </summary>
        public string ccmdtype { get; set; }
        /// <summary>
        /// 计算定义的SQL
        /// 定义返回数据的格式
        /// 第一个字段键
        /// 第二个字段为源
        /// 第三个为目标
        /// 多个字段以分隔
        /// </summary>
        public string csql { get; set; }
        /// <summary>
        /// 为线程并发化而定义的字段
        /// </summary>
        public string cthreadfield { get; set; }
    }
}
