/*
 * A mail message row with address, title, text, file reference and date strings, keyed by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_mailmessage")]
    public class bs_mailmessage
    {
        [KeyField]
        public string id { get; set; }

        public string cmail { get; set; }

        public string ctext { get; set; }

        public string ctitle { get; set; }

        public string cfile { get; set; }

        public string ddate { get; set; }
        /// <summary>
        /// bsend starts as the string "0" on each new instance.
        /// </summary>
        public string bsend { get; set; } = "0";
    }
}
