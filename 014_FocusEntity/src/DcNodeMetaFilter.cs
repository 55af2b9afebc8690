/*
 * Holds one DcNodeMeta.filterlist entry. All seven values, including left, right and compare, are
 * strings that start null.
 */
namespace Focus.Entity
{
    public class DcNodeMetaFilter
    {
        public string fieldname{ get; set; }

        public string fieldtitle{ get; set; }

        public string left { get; set; }

        public string right { get; set; }

        public string compare { get; set; }

        public string value { get; set; }

        public string linkkey { get; set; }
    }
}
