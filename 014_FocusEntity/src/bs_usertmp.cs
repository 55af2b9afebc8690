/*
 * A user template row with maker, title, content, and company, department and class codes.
 */
using Focus.DBFactory;
using System;

namespace Focus.Entity
{
    [TableName("bs_usertmp")]
    public class bs_usertmp
    {
        /// <summary>
        /// id defaults to an empty string rather than a generated GUID.
        /// </summary>
        [KeyField]
        public string id { get; set; } = "";

        public string cmaker { get; set; }

        public string ccontent { get; set; }

        /// <summary>
        /// dcreatetime and ddate come from two separate reads of DateTime.Now, so they can differ
        /// if the clock crosses a formatted unit between them.
        /// </summary>
        public string dcreatetime { get; set; } = DateTime.Now.ToString(FocusDBCommand.DateFormat);

        public string ctitle { get; set; }

        /// <summary>
        /// bsysdel starts as the string "0".
        /// </summary>
        public string bsysdel { get; set; } = "0";

        public string ddate { get; set; } = DateTime.Now.ToString(FocusDBCommand.DateFormat);

        public string ccorpcode { get; set; } 


        public string cdepcode { get; set; }


        public string cclasscode { get; set; }

    }
}
