/*
 * A row for a shared function: its name, parameter text, body and description, keyed by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_publicfun")]
    public class bs_publicfun
    {
        [KeyField]
        public string id { get; set; }

        public string cbody { get; set; }

        public string cdescription { get; set; }

        public string cfunname { get; set; }

        public string cpara { get; set; }
    }
}
