/*
 * Maps table pb_logdetail through the Focus.DBFactory TableName attribute. cautoid, not clogid, is
 * the KeyField. coldvalue, cnewvalue and ddate are strings, like every column here.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("pb_logdetail")]
    public class pb_logdetail
    {
        [KeyField]
        public string cautoid { get; set; }

        public string clogid { get; set; }

        public string coldvalue { get; set; }

        public string cnewvalue { get; set; }

        public string cvocherid { get; set; }

        public string cvochercid { get; set; }

        public string cvoucherno { get; set; }

        public string ddate { get; set; }

        public string cstate { get; set; }

        public string cdatafield { get; set; }

        public string copername { get; set; }
    }
}
