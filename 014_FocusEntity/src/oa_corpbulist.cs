/*
 * Maps table oa_corpbulist with the same shape as oa_corpbu, except that cbuparent replaces
 * cbuparentid. oa_corpbu_autoid is the KeyField.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_corpbulist")]
    public class oa_corpbulist
    {
        [KeyField]
        public string oa_corpbu_autoid { get; set; }

        public string oa_corpbu_id { get; set; }

        public string cbuparent { get; set; }

        public string cbucode { get; set; }

        public string cbuclasscode { get; set; }

    }
}
