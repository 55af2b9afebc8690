/*
 * A stored token row for an operator, with a date string and a cflag naming the client kind, keyed
 * by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_whitetoken")]
    public class bs_whitetoken
    {

        [KeyField]
        public string id { get; set; }

        public string ctoken { get; set; }

        public string ddate { get; set; }

        public string copercode { get; set; }

        /// <summary>
        /// PC或MOBILE
        /// </summary>
        public string cflag { get; set; }
    }
}
