/*
 * A customer row with a key id and a customer name.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("crm_customer")]
    public class crm_customer
    {
        [KeyField]
        public string id { get; set; }

        public string ccusname { get; set; }
    }
}
