/*
 * Groups a DcNode list and a Link list. ret_version starts as an empty string, and both lists
 * start null.
 */
using System.Collections.Generic;
namespace Focus.Entity
{
    public class DcProcessMeta
    {
        public string ret_version { get; set; } = "";
        public List<DcNode> nodeList { get; set; }

        public List<Link> linkList { get; set; }
    }
}
