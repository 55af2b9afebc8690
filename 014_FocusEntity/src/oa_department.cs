/*
 * Maps table oa_department through the Focus.DBFactory TableName attribute, with id as KeyField.
 * All five columns are strings.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_department")]
    public class oa_department
    {
        [KeyField]
        public string id { get; set; }

        public string cdepcode { get; set; }

        public string cdepname { get; set; }

        public string ccorpcode { get; set; }

        public string cdepstate { get; set; }
    }
}
