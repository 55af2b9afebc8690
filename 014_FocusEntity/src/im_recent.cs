/*
 * Maps table im_recent through the Focus.DBFactory TableName attribute, with ID as KeyField. dDate
 * is a DateTime, and the other columns are strings.
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("im_recent")]
    public class im_recent
    {
        [KeyField]
        public string ID { get; set; }

        public string cUserCode { get; set; }

        public string cFrom { get; set; }

        public string cMessage { get; set; }

        public DateTime dDate { get; set; }
    }
}
