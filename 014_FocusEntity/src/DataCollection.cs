/*
 * Maps table bs_datacollection through both SqlSugar (SugarTable, SugarColumn) and the
 * Focus.DBFactory attributes (TableName, KeyField), so both layers name the same table and key.
 * Every column is typed string, including those whose names start with b.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [SugarTable("bs_datacollection")]
    [TableName("bs_datacollection")]
    public class DataCollection
    {
        /// <summary>
        /// id is SqlSugar's primary key and the Focus.DBFactory KeyField. IsIdentity is not set, so
        /// SqlSugar does not generate this string key.
        /// </summary>
        [SugarColumn(IsPrimaryKey = true)]
        [KeyField]
        public string id { get; set; }

        public string formid { get; set; }

        public string bnotautoload { get; set; }

        public string ctype { get; set; }

        public string cjsonurl { get; set; }

        public string cjsonurl1 { get; set; }

        public string cscript { get; set; }

        public string csql { get; set; }

        public string creqtype { get; set; }

        public string cvoucherno { get; set; }

        public string crefertype { get; set; }

        public string clistcode { get; set; }

        public string cconncode { get; set; }

        public string ctitle { get; set; }

        public string cmethod { get; set; }

        public string cparams { get; set; }

        public string cdscode { get; set; }

        public string bautoload { get; set; }

        public string creturntype { get; set; }

        public string basyncfun { get; set; }

        public string clocksql { get; set; }

        public string cauthtype { get; set; }

        public string bsysauth { get; set; }

    }
}
