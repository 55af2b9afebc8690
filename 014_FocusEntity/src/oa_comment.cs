/*
 * Maps table oa_comment through the Focus.DBFactory TableName attribute, with id as KeyField.
 * dcreatedate is a string, not a DateTime. iapprove is the only int and defaults to 0.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_comment")]
    public class oa_comment
    {
        [KeyField]
        public string id { get; set; }

        public string cnickname { get; set; }

        public string cavatar { get; set; }

        public string cusercode { get; set; }

        public string cusername { get; set; }

        public string ccontent { get; set; }

        public string dcreatedate { get; set; }

        public string cparentid { get; set; }

        public string ctousercode { get; set; }

        public string ctousername { get; set; }

        public string csourceid { get; set; }

        public int iapprove { get; set; }
    }
}
