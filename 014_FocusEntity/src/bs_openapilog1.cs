/*
 * An extended open API log row that adds elapsed time as a decimal iseconds, plus type and error
 * text.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_openapilog1")]
    public class bs_openapilog1
    {
        [KeyField]
        public string id { get; set; }

        public string ddate { get; set; }

        public string cip { get; set; }

        public string capikey { get; set; }

        public decimal iseconds { get; set; }

        public string cusercode { get; set; }

        /// <summary>
        /// ctype and cerror default to empty strings, so an entry without an error still has a
        /// non-null cerror.
        /// </summary>
        public string ctype { get; set; } = "";

        public string cerror { get; set; } = "";
    }
}
