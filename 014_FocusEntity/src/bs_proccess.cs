/*
 * Three classes map the same bs_proccess table with different column sets. bs_proccess carries
 * every shown column, including both data and both parameter-list columns. bs_proccessmain drops
 * the data and parameter lists but keeps the enable, publish and publish-date fields.
 * bs_proccessmain1 keeps one data column and one parameter list with the two MD5 strings, but no
 * flags or date. All three key on a string id.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_proccess")]
    public class bs_proccess
    {
        [KeyField]
        public string id { get; set; }

        public string cprocode { get; set; }

        public string cproname { get; set; }

        public string cdata { get; set; }

        public string cdata1 { get; set; }

        public string cmemo { get; set; }

        public string cpubmd5 { get; set; }

        public string cmd5 { get; set; }

        public string cparalist { get; set; }

        public string cparalist1 { get; set; }

        public string benable { get; set; }

        public string bpublish { get; set; }

        /// <summary>
        /// dpubdate is held as a string, not a DateTime.
        /// </summary>
        public string dpubdate { get; set; }

    }

    [TableName("bs_proccess")]
    public class bs_proccessmain
    {
        [KeyField]
        public string id { get; set; }

        public string cprocode { get; set; }

        public string cproname { get; set; }


        public string cmemo { get; set; }

        public string cpubmd5 { get; set; }

        public string cmd5 { get; set; }

        public string benable { get; set; }

        public string bpublish { get; set; }

        public string dpubdate { get; set; }
    }

    [TableName("bs_proccess")]
    public class bs_proccessmain1
    {
        [KeyField]
        public string id { get; set; }

        public string cprocode { get; set; }

        public string cproname { get; set; }

        public string cpubmd5 { get; set; }

        public string cmd5 { get; set; }

        public string cdata { get; set; }

        public string cparalist { get; set; }

        public string cmemo { get; set; }
    }
}
