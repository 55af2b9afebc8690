/*
 * Two message rows. bs_wxmessage holds an operator's message with title, type, image, URL, read,
 * sent and display flags, and send and entry dates. bs_pushmsg holds a pushed message with sender,
 * receiver, company, phone, mobile and device fields and a return text.
 */
using Focus.DBFactory;
using System;

namespace Focus.Entity
{
    [TableName("bs_wxmessage")]
    public class bs_wxmessage
    {
        [KeyField]
        public string id { get; set; }

        public string copercode { get; set; }
        public string cmsg { get; set; }

        public string ctitle { get; set; }

        public string ctype { get; set; }

        public string cimg { get; set; }

        public string curl { get; set; }

        public string bread { get; set; }
        public string bsend { get; set; }

        public string dsenddate { get; set; }
        public string ddate { get; set; }

        public string bdisplay { get; set; }
    }


    [TableName("bs_pushmsg")]
    public class bs_pushmsg
    {
        [KeyField]
        public string id { get; set; }

        public string ccorpcode { get; set; }

        public string cfrom { get; set; }

        public string cto { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string ctitle { get; set; }

        public string ccontent { get; set; }

        /// <summary>
        /// Only ddate has a default in bs_pushmsg, taken from local time at construction;
        /// bs_wxmessage has no defaults at all.
        /// </summary>
        public string ddate { get; set; } = DateTime.Now.ToString(FocusDBCommand.DateFormat);

        public string cret { get; set; }

        public string cphone { get; set; }

        public string cstd { get; set; }

        public string cmobile { get; set; }

        public string cdevid { get; set; }
    }
}
