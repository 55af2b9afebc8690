using Focus.DBFactory;

namespace Focus.Entity
{    
    /// <summary>
    /// 计划任务执行结果的记录表
    /// </summary>
    [TableName("bs_datatask")]
    public class bs_datatask
    {
        /// <summary>
        /// 主键
        /// </summary>
        [KeyField]
        public string id { get; set; }
        /// <summary>
        /// 执行的计划任务编码
        /// </summary>
        public string cprocode { get; set; }
        /// <summary>
        /// 开始执行的时间
        /// </summary>
        public string dbegin { get; set; }
        /// <summary>
        /// 结束执行的时间
        /// </summary>
        public string dend { get; set; }
        /// <summary>
        /// Version string for the run.
        /// </summary>
        public string cversion { get; set; }
        /// <summary>
        /// Success flag of the run, stored as a string like the other flag fields.
        /// </summary>
        public string bsuc { get; set; }
        /// <summary>
        /// Exception text of the run. It defaults to an empty string rather than null, so a record
        /// saved without setting it stores empty text.
        /// </summary>
        public string cexception { get; set; } = "";
    }
}
