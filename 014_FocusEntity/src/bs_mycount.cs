/*
 * A count row keyed by cflag rather than by ctarget or ckeyid, holding an integer icount.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_mycount")]
    public class bs_mycount
    {
        public string ctarget { get; set; }

        public string ckeyid { get; set; }

        [KeyField]
        public string cflag { get; set; }

        public int icount { get; set; }
    }
}
