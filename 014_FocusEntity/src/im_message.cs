/*
 * Maps table im_message through the Focus.DBFactory TableName attribute, with ID as KeyField.
 * dDate is a non-nullable DateTime, so an unset value is DateTime.MinValue.
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("im_message")]
    public class im_message
    {
        [KeyField]
        public string ID { get; set; }

        public string MsggID { get; set; }

        public string cFrom { get; set; }

        public string cTo { get; set; }

        public string cMessage { get; set; }

        public DateTime dDate { get; set; }
    }
}
