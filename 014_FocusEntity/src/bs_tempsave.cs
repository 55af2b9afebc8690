/*
 * Temporarily saved form data: user code, form id, data as a string and a date string, keyed by
 * id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_tempsave")]
    public class bs_tempsave
    {
        [KeyField]
        public string id { get; set; }

        public string cusercode { get; set; }

        public string cformid { get; set; }

        public string cdata { get; set; }

        public string ddate { get; set; }
    }
}
