/*
 * Maps table oa_corp through the Focus.DBFactory TableName attribute, with id as KeyField.
 * cparentid is a plain string column.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_corp")]
    public class oa_corp
    {
        [KeyField]
        public string id { get; set; }

        public string cparentid { get; set; }

        public string ccorpcode { get; set; }

        public string ccorpname { get; set; }

        public string ccorpclasscode { get; set; }

    }
}
