/*
 * Four classes describe voucher models. bs_vomodel has no TableName; it maps field name, title,
 * head flag, tab text and view name through Field attributes onto differently named columns, and
 * adds three bools with no attribute. bs_vomodelc holds per-field column type and digit count,
 * keyed by iautoid. bs_vomodelm holds a model's code, title and script strings for save, delete,
 * verify, commit and approval events. bs_vomodeltab names each table of a model with a main flag
 * and tab title.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    public class bs_vomodel
    {
        [Field("cfieldname", true)]
        public string FieldName { get; set; }

        [Field("cdescription", true)]
        public string FieldTitle { get; set; }

        [Field("bhead", true)]
        public string IsHead { get; set; }

        [Field("ctabtext", true)]
        public string Tabtext { get; set; }

        [Field("cviewname", true)]
        public string ViewName { get; set; }

        /// <summary>
        /// Editable, Notnull and Hidden carry no Field attribute and default to false.
        /// </summary>
        public bool Editable { get; set; }

        public bool Notnull { get; set; }

        public bool Hidden { get; set; }
    }

    [TableName("bs_vomodelc")]
    public class bs_vomodelc
    {
        [Field("cfieldname", true)]
        public string cfieldname { get; set; }

        [Field("cdescription", true)]
        public string cdescription { get; set; }

        [Field("bhead", true)]
        public string bhead { get; set; }

        [Field("ctabtext", true)]
        public string ctabtext { get; set; }

        public string cdbtype { get; set; }

        public int idigital { get; set; }

        /// <summary>
        /// The key is iautoid, not cfieldname, and it has no default value.
        /// </summary>
        [KeyField]
        public string iautoid { get; set; }

        public string cvoucherno { get; set; }
    }

    [TableName("bs_vomodelm")]
    public class bs_vomodelm
    {
        [KeyField]
        public string id { get; set; }

        public string ccode { get; set; }

        public string ctitle { get; set; }

        public string cbeforedel { get; set; }

        public string caftersave { get; set; }

        public string cbeforesave { get; set; }

        public string capprovepassed { get; set; }

        public string caftervery { get; set; }

        public string cbeforevery { get; set; }

        public string cbeforecommit { get; set; }

        public string capproved { get; set; }

        public string cafterdel { get; set; }
    }

    [TableName("bs_vomodeltab")]
    public class bs_vomodeltab
    {
        [KeyField]
        public string id { get; set; }

        public string ctablename { get; set; }

        public string bmain { get; set; }

        public string ctabtitle { get; set; }

        public string cmodelcode { get; set; }
    }
}
