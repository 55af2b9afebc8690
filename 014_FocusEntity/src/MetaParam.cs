namespace Focus.Entity
{
    /// <summary>
    /// A variable's name and value, passed with a node.
    /// </summary>
    public class MetaParam
    {
        /// <summary>
        /// 变量名称
        /// </summary>
        public string paraname { get; set; }

        /// <summary>
        /// 变量取值
        /// </summary>
        public string paravalue { get; set; }
    }
}
