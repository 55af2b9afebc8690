/*
 * Holds one field entry for DcNodeMeta's fields and sortfields lists. Only sortno is an int,
 * defaulting to 0. The rest, including digital, bgroup and bkey, are strings that start null.
 */
namespace Focus.Entity
{
    public class DcNodeMetaField
    {
        public int sortno{ get; set; }

        public string orifieldname{ get; set; }

        public string width{ get; set; }

        public string fieldname{ get; set; }

        public string dbtype{ get; set; }

        public string fieldtitle { get; set; }

        public string fieldtitle1 { get; set; }

        public string digital{ get; set; }

        public string sys_focusflag{ get; set; }

        public string bgroup{ get; set; }

        public string sumtype{ get; set; }

        public string sorttype{ get; set; }

        public string bkey{ get; set; }

        public string tofieldname { get; set; }
    }
}
