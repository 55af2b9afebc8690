/*
 * A row pairing an API client code with a user's code, name and password string, keyed by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_webapiauth")]
    public class bs_webapiauth
    {
        [KeyField]
        public string id { get; set; }

        public string cclientcode { get; set; }

        public string cuserpwd { get; set; }

        public string cusercode { get; set; }

        public string cusername { get; set; }
    }
}
