/*
 * A mail contact row that maps email, name and operator code onto prefixed columns through Field
 * attributes.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("oa_mailcontact")]
    public class oa_mailcontact
    {
        /// <summary>
        /// Unlike most rows here, id carries no KeyField attribute.
        /// </summary>
        public string id { get; set; }

        [Field("cemail", true)]
        public string email { get; set; }

        [Field("cname", true)]
        public string name { get; set; }

        [Field("copercode", true)]
        public string opercode { get; set; }
    }
}
