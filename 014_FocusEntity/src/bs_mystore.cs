/*
 * A row that ties a target and key id to a user's code and name, with cflag as the key field
 * rather than ctarget or ckeyid.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_mystore")]
    public class bs_mystore
    {
        public string ctarget { get; set; }

        public string ckeyid { get; set; }

        [KeyField]
        public string cflag { get; set; }
        public string cusercode { get; set; }

        public string cusername { get; set; }
    }
}
