/*
 * A mail account row tied to an operator code: address, password, POP3 host, SSL flag and port,
 * SMTP host, SSL flag and port, and auto-delete and default-account flags.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_mailaccount")]
    public class bs_mailaccount
    {
        [KeyField]
        public string id { get; set; }

        /// <summary>
        /// Each Field attribute pairs a short property name with a prefixed column name, such as
        /// opercode with copercode, so the column name lives in the string.
        /// </summary>
        [Field("copercode", true)]
        public string opercode { get; set; }

        [Field("cemail", true)]
        public string email { get; set; }

        [Field("cpop3", true)]
        public string pop3 { get; set; }

        /// <summary>
        /// The flags and ports are all strings rather than bool or int, so callers must parse them.
        /// </summary>
        [Field("bpopssl", true)]
        public string popssl { get; set; }

        [Field("cpopport", true)]
        public string popport { get; set; }

        [Field("csmtp", true)]
        public string smtp { get; set; }

        [Field("bsmtpssl", true)]
        public string smtpssl { get; set; }

        [Field("csmtpport", true)]
        public string smtpport { get; set; }

        [Field("bautodel", true)]
        public string autodel { get; set; }

        [Field("cemailpwd", true)]
        public string emailpwd { get; set; }

        [Field("bdefaccount", true)]
        public string defaccount { get; set; }


    }
}
