/*
 * Maps table bs_imgroupuser through the Focus.DBFactory TableName attribute, with ID as KeyField.
 * Besides cGroupID, it also stores cRegion and cGroupName, which bs_imgroup has too.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("bs_imgroupuser")]
    public class bs_imgroupuser
    {
        [KeyField]
        public string ID { get; set; }

        public string cGroupID { get; set; }

        public string cUserCode { get; set; }

        public string cUserName { get; set; }

        public string cRegion { get; set; }

        public string cGroupName { get; set; }
    }
}
