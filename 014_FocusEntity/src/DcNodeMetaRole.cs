/*
 * Holds one DcNodeMeta.rolelist entry as a cposcode and cposname string pair.
 */
namespace Focus.Entity
{
    public class DcNodeMetaRole
    {
        public string cposcode{ get; set; }

        public string cposname{ get; set; }
    }
}
