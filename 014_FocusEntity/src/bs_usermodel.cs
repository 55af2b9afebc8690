/*
 * A row linking an operator code to a report code, a report model string and a name, keyed by id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_usermodel")]

    public class bs_usermodel
    {
        [KeyField]
        public string id { get; set; }

        public string repcode { get; set; }

        public string repmodel { get; set; }

        public string opercode { get; set; }

        public string name { get; set; }

    }
}
