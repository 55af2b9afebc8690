/*
 * Maps table bs_wxmessage_res through the Focus.DBFactory TableName attribute, with id as
 * KeyField. Every column is typed String, ddate and dresponse_date included, so their values are
 * stored and read as text.
 */
using Focus.DBFactory;
using System;

namespace Focus.Entity
{
    [TableName("bs_wxmessage_res")]
    public class bs_wxmessage_res
    {
        [KeyField]
        public String id { get; set; }

        public String ddate { get; set; }

        public String cresponse_code { get; set; }

        public String bresponse { get; set; }

        public String dresponse_date { get; set; }

        public String cmsgjosn { get; set; }

        public String cversion { get; set; }

        public String cplatform { get; set; }

        public String copercode { get; set; }

    }
}
