/*
 * A queued SMS row with mobile number, message text and date; bsend starts as "0" on each new
 * instance.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_smsmesssage")]
    public class bs_smsmesssage
    {
        [KeyField]
        public string id { get; set; }

        public string cmobile { get; set; }

        public string cmessage { get; set; }

        public string ddate { get; set; }
        public string bsend { get; set; } = "0";

    }
}
