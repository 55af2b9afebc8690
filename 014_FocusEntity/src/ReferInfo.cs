/*
 * Maps table bs_refer with crefertype and ctypename columns. No column is marked as a key.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [SugarTable("bs_refer")]
    [TableName("bs_refer")]
    public class ReferInfo
    {
        public string crefertype { get; set; }

        public string ctypename { get; set; }
    }
}
