/*
 * Maps table oa_corpbu through the Focus.DBFactory TableName attribute. oa_corpbu_autoid, not
 * oa_corpbu_id, is the KeyField.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_corpbu")]
    public class oa_corpbu
    {
        [KeyField]
        public string oa_corpbu_autoid { get; set; }

        public string oa_corpbu_id { get; set; }

        public string cbuparentid { get; set; }

        public string cbucode { get; set; }

        public string cbuclasscode { get; set; }

    }
}
