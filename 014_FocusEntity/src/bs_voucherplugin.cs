/*
 * Links a voucher number and type to a list of plugin codes. bs_voucherplugin holds the voucher
 * side; bs_voucherpluginc holds one plugin code per row with an int isortno for ordering.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_voucherplugin")]
    public class bs_voucherplugin
    {
        [KeyField]
        public string id { get; set; }

        public string cvoucherno { get; set; }


        public string ctype { get; set; }
    }

    [TableName("bs_voucherpluginc")]
    public class bs_voucherpluginc
    {
        public string bs_voucherpluginc_id { get; set; }

        /// <summary>
        /// The autoid is the key and has no default, so it must be set before use as a distinct
        /// key.
        /// </summary>
        [KeyField]
        public string bs_voucherpluginc_autoid { get; set; }

        public string cplugincode { get; set; }

        public int isortno { get; set; }
    }
}
