/*
 * A flow row with code and name, plus two data and two parameter-list columns in the same
 * cdata/cdata1 and cparalist/cparalist1 layout as bs_proccess.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_proccessflow")]
    public class bs_proccessflow
    {
        [KeyField]
        public string id { get; set; }

        public string cflowcode { get; set; }

        public string cflowname { get; set; }

        public string cdata { get; set; }

        public string cdata1 { get; set; }

        public string cparalist { get; set; }

        public string cparalist1 { get; set; }
    }
}
