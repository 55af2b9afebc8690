/*
 * Holds one DcNodeMeta.sheets entry: a sheetname plus int row and col, which default to 0.
 */
namespace Focus.Entity
{
    public class DcNodeSheet
    {
        public string sheetname { get; set; }

        public int row{ get; set; }

        public int col{ get; set; }
    }
}
