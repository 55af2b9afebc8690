/*
 * A log row for one open API access: date string, client IP, API key and user code, keyed by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_openapilog")]
    public class bs_openapilog
    {
        [KeyField]
        public string id { get; set; }

        public string ddate { get; set; }

        public string cip { get; set; }

        public string capikey { get; set; }

        public string cusercode { get; set; }

    }
}
