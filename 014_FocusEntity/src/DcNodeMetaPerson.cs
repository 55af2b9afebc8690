/*
 * Holds one DcNodeMeta.personlist entry as a copercode and copername string pair.
 */
namespace Focus.Entity
{
    public class DcNodeMetaPerson
    {
        public string copercode { get; set; }

        public string copername { get; set; }
    }
}
