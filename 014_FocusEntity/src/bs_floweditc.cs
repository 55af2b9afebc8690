using Focus.DBFactory;


namespace Focus.Entity
{
    /// <summary>
    /// 通知编辑表
    ///</summary>
    [TableNameAttribute("bs_floweditc")]
    public class bs_floweditc
    {
        /// <summary>
        /// bs_floweditc_autoid
        ///</summary>
        [KeyFieldAttribute]
        public string bs_floweditc_autoid { get; set; }
        /// <summary>
        /// bs_floweditc_id
        ///</summary>
        public string bs_floweditc_id { get; set; }
        /// <summary>
        /// cvoucherno
        ///</summary>
        public string cvoucherno { get; set; }
    }
}
