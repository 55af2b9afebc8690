/*
 * Two rows for plugin datasets. bs_pluginds names a dataset and its connection code.
 * bs_plugindsdata lists entries linked through cdsid, each with SQL text, a procedure name, a
 * command type, a key parameter name and a main flag.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_pluginds")]
    public class bs_pluginds
    {
        [KeyField]
        public string id { get; set; }

        public string cdscode { get; set; }

        public string cdsname { get; set; }

        public string cconncode { get; set; }

        public string cmemo { get; set; }
    }


    /// <summary>
    /// 插件对应数据集数据关联表
    /// </summary>
    [TableName("bs_plugindsdata")]
    public class bs_plugindsdata
    {
        /// <summary>
        /// The blank line does not detach the attribute, so KeyField still applies to id.
        /// </summary>
        [KeyField]

        public string id { get; set; }

        public string cdsdatacode { get; set; }

        public string cdsdataname { get; set; }

        /// <summary>
        /// bmain is a string flag, not a bool.
        /// </summary>
        public string bmain { get; set; }

        public string ccmdtype { get; set; }

        public string ckeyparaname { get; set; }

        public string csql { get; set; }

        public string cdsid { get; set; }

        public string cprocedure { get; set; }
    }
}
