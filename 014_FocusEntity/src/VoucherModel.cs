/*
 * Maps table bs_vomodelm. id is marked as primary key for SqlSugar only, with no KeyField
 * attribute.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [SugarTable("bs_vomodelm")]
    [TableName("bs_vomodelm")]
    public class VoucherModel
    {
        [SugarColumn(IsPrimaryKey = true)]
        public string id { get; set; }

        public string ccode { get; set; }

        public string ctitle { get; set; }
    }
}
