/*
 * Bundles a bool bsuc, a msg string, a DcProcessMeta and an output DataTable, DataOut.
 */
namespace Focus.Entity
{
    public class DcMessage
    {
        public bool bsuc{ get; set; }

        public bool breturndata{ get; set; }

        public DcProcessMeta DcProcessMeta { get; set; }

        public string msg{ get; set; }

        public System.Data.DataTable DataOut{ get; set; }
    }
}
