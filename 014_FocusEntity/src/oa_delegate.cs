/*
 * Maps table oa_delegate through the Focus.DBFactory TableName attribute, with id as KeyField.
 * bdate and edate are non-nullable DateTime, and bsysdel starts as the string "0".
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_delegate")]
    public class oa_delegate
    {
        [KeyField]
        public string id { get; set; }

        public string copercode { get; set; }

        public string cdelegatecode { get; set; }

        public DateTime bdate { get; set; }

        public DateTime edate { get; set; }

        public string bsysdel { get; set; } = "0";
    }
}
