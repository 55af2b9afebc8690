/*
 * Holds one DcNodeMeta.linklist entry: a node's id, name and table, a linktype string, and a list
 * of LinkField leftfield/rightfield pairs.
 */
using System.Collections.Generic;

namespace Focus.Entity
{
    public class DcNodeMetaLinkList
    {
        public string nodeid{ get; set; }

        public string nodename{ get; set; }

        public string tablename{ get; set; }

        public string linktype{ get; set; }

        public List<LinkField> linkfield{ get; set; }
    }

    public class LinkField
    {
        public string leftfield{ get; set; }

        public string rightfield{ get; set; }
    }
}
