/*
 * A detail row recording a user's count entry under a cflag; each new instance gets a fresh GUID
 * key and a date string taken at construction.
 */
using Focus.DBFactory;
using System;

namespace Focus.Entity
{
    [TableName("bs_mycountdetail")]
    public class bs_mycountdetail
    {
        [KeyField]
        public string cdetailid { get; set; } = Guid.NewGuid().ToString();

        public string cusercode { get; set; }

        public string cusername { get; set; }  

        public string cflag { get; set; }

        public int icount { get; set; }

        /// <summary>
        /// The date comes from local time when the object is built, not when it is saved, formatted
        /// with FocusDBCommand.DateFormat.
        /// </summary>
        public string ddate { get; set; }=DateTime.Now.ToString(FocusDBCommand.DateFormat);
    }
}
