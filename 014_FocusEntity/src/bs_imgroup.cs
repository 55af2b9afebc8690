/*
 * Maps table bs_imgroup through the Focus.DBFactory TableName attribute only, with ID marked as
 * KeyField.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("bs_imgroup")]
    public class bs_imgroup
    {
        [KeyField]
        public string ID { get; set; }

        public string cRegion { get; set; }

        public string cGroupName { get; set; }
    }
}
