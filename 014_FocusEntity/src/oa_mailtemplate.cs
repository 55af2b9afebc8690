/*
 * Maps table oa_mailtemplate. Each new instance gets a fresh Guid string id; buse starts as "1"
 * and bactive as "0".
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_mailtemplate")]
    public class oa_mailtemplate
    {
        [KeyField]
        public string id { get; set; } = Guid.NewGuid().ToString();

        public string copercode { get; set; }

        public string ctemplate { get; set; }

        public string buse { get; set; } = "1";

        public string bactive { get; set; } = "0";
    }
}
