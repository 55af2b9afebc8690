/*
 * Maps form parameter, form part and part parameter tables and an app settings table. bs_formpara
 * and bs_formpart carry both SqlSugar attributes and the DBFactory TableName and KeyField markers.
 * bs_formpartpara carries only SugarTable, and bs_fspara only the DBFactory markers.
 */
using SqlSugar;
using Focus.DBFactory;


namespace Focus.Entity
{
    #region 飞书应用配置

    [SugarTable("bs_formpara")]
    [TableName("bs_formpara")]
    public class bs_formpara
    {
        public bs_formpara() { }

        [SugarColumn(IsPrimaryKey = true)]
        [KeyField]
        public string id { get; set; }

        public string formid { get; set; }

        public string cparaname { get; set; }

        public string cparatitle { get; set; }
        public string cparatype { get; set; }
        public string ballownull { get; set; }

        public string cdefvalue { get; set; }
    }

    [SugarTable("bs_formpart")]
    [TableName("bs_formpart")]
    public class bs_formpart
    {
        public bs_formpart() { }

        [SugarColumn(IsPrimaryKey = true)]
        [KeyField]
        public string id { get; set; }

        public string ctitle { get; set; }
        public string cpartcode { get; set; }
        public string cfilename { get; set; }
        public string cquery { get; set; }
        public string cdscode { get; set; }
    }

    /// <summary>
    /// Unlike the two classes above, no property here is marked as a key and the class has no
    /// TableName.
    /// </summary>
    [SugarTable("bs_formpartpara")]
    public class bs_formpartpara
    {
        public bs_formpartpara() { }

        public string bs_formpartpara_autoid { get; set; }
        public string cpartid { get; set; }
        public string cdefaultvalue { get; set; }
        public string cpartcode { get; set; }
    }



    #endregion





    #region FSAppPara 飞书应用配置


    /// <summary>
    /// The class name differs from the mapped table name bs_fsapppara; cappid, csecret and bflow
    /// are all plain strings.
    /// </summary>
    [TableName("bs_fsapppara")]
    public class bs_fspara
    {
        [KeyField]
        public string id { get; set; }

        /// <summary>
        /// 应用app
        /// </summary>
        public string cappid { get; set; }

        /// <summary>
        /// 应用密钥
        /// </summary>
        public string csecret { get; set; }

        /// <summary>
        /// 是否同步飞书流程
        /// </summary>
        public string bflow { get; set; }
    }

    #endregion
}
