/*
 * A precision setting row: code, name and a decimal iprecision, keyed by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_precision")]
    public class bs_precision
    {
        [KeyField]
        public string id { get; set; }

        public string ccode { get; set; }

        public string cname { get; set; }

        public decimal iprecision { get; set; }

    }
}
