/*
 * Holds one DcNodeMeta.linklistori entry: a node id, node name and table name.
 */
namespace Focus.Entity
{
    public class DcNodeMetaLinkListOri
    {
        public string nodeid{ get;set;}

        public string nodename{ get; set; }

        public string tablename{ get; set;}
    }
}
