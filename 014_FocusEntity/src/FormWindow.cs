/*
 * Maps table bs_form through both SqlSugar and the Focus.DBFactory attributes, with the string id
 * marked as key under both. Every column is a string.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [SugarTable("bs_form")]
    [TableName("bs_form")]
    public class FormWindow
    {
        /// <summary>
        /// IsIdentity is not set, so SqlSugar does not generate this string key.
        /// </summary>
        [KeyField]
        [SugarColumn(IsPrimaryKey = true)]
        public string id { get; set; }

        public string ctype { get; set; }

        public string bstop { get; set; }

        public string cfilename { get; set; }

        public string ctitle { get; set; }

        public string cmodalcode { get; set; }

        public string cmoduleid { get; set; }

        public string cbuttonstatus { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string clockfilter { get; set; }
    }
}
