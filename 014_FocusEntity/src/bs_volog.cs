/*
 * A voucher log row with date, operator, voucher id and number, form id, type, log id and memo.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_volog")]
    public class bs_volog
    {
        [KeyField]
        public string id { get; set; }

        public string ddate { get; set; }

        /// <summary>
        /// Every field except id and ddate defaults to an empty string, so only those two are null
        /// on a new instance.
        /// </summary>
        public string copercode { get; set; } = "";

        public string cvoucherid { get; set; } = "";

        public string ctype { get; set; } = "";

        public string clogid { get; set; } = "";

        public string cmemo { get; set; } = "";

        public string cformid { get; set; } = "";

        public string cvoucherno { get; set; } = "";
    }
}
