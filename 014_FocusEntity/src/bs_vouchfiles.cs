/*
 * A file attached to a voucher: voucher number and id, file id, title, two file name fields, size,
 * extension, date, class, folder and route. Image and temporary flags are held as strings.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_vouchfiles")]
    public class bs_vouchfiles
    {
        [KeyField]
        public string id { get; set; }

        public string cvoucherno { get; set; }

        public string cvoucherid { get; set; }

        public string cfileid { get; set; }

        public string bimg { get; set; }

        public string ctitle { get; set; }

        public string btmp { get; set; }

        public string cfilename { get; set; }

        public string cfilename1 { get; set; }

        /// <summary>
        /// csize is a string, not a number, so size comparisons need parsing.
        /// </summary>
        public string csize { get; set; }

        public string cextend { get; set; }

        public string ddate { get; set; }

        public string cclass { get; set; }

        public string cfolder { get; set; }

        public string croute { get; set; }
    }
}
