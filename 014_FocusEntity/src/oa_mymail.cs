/*
 * Maps table oa_mymail through TableName, with id as KeyField. Nine properties carry a Field
 * attribute. Seven of these give a name that differs from the property, such as cfrom on mailfrom,
 * and all nine names match property names in oa_myrecmail.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_mymail")]
    public class oa_mymail
    {
        [KeyField]
        public string id { get; set; }

        [Field("copercode",true)]
        public string copercode { get; set; }

        [Field("cfrom", true)]
        public string mailfrom { get; set; }

        [Field("ccc", true)]
        public string mailcc { get; set; }

        [Field("cto", true)]
        public string mailto { get; set; }

        [Field("ctitle", true)]
        public string title { get; set; }

        [Field("ccontent", true)]
        public string content { get; set; }

        [Field("ddate", true)]
        public string ddate { get; set; }

        [Field("cattachment", true)]
        public string attachment { get; set; }

        [Field("binnermail", true)]
        public string innermail { get; set; }

        /// <summary>
        /// bsent and bdel have no Field attribute and start as the string "0".
        /// </summary>
        public string bsent { get; set; } = "0";

        public string bdel { get; set; } = "0";
    }
}
