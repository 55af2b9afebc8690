/*
 * Holds an operator's code, secret and status text, and derives a bool from that text; no property
 * carries KeyField.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_opersecret")]
    public class bs_opersecret
    {
        /// <summary>
        /// 操作员代码
        /// </summary>
        public string copercode { get; set; }


        /// <summary>
        /// 密匙
        /// </summary>
        public string csecret { get; set; }


        /// <summary>
        /// 是否停用
        /// </summary>
        public string bdlzt { get; set; }


        /// <summary>
        /// Read-only and marked NotField. It is true only when bdlzt equals exactly 停用 by ordinal
        /// comparison, so null, blank or any other text gives false.
        /// </summary>
        [NotField]
        public bool bstop
        {
            get
            {
                return bdlzt=="停用" ? true : false;
            }
        }

    }
}
