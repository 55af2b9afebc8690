/*
 * Maps table bs_imunread through the Focus.DBFactory TableName attribute, with ID as KeyField.
 * icount is an int defaulting to 0, and the other columns are strings.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("bs_imunread")]
    public class bs_imunread
    {
        [KeyField]
        public string ID { get; set; }

        public string cUserCode { get; set; }

        public string cFrom { get; set; }

        public int icount { get; set; }

        public string cmsg { get; set; }

        public string cregion { get; set; }
    }
}
