/*
 * A row that pairs a menu code with an operator code and keeps an integer count in icount.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_menulog")]
    public class bs_menulog
    {
        [KeyField]
        public string id { get; set; }

        public string cmenucode { get; set; }

        public string copercode { get; set; }

        public int icount { get; set; }
    }
}
