/*
 * A row pairing a user id with a secret string, keyed by its own id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_usersecret")]
    public class bs_usersecret
    {
        [KeyField]
        public string id { get; set; }

        public string cuserid { get; set; }

        public string csecret { get; set; }


    }
}
