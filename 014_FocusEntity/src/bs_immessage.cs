/*
 * Maps table bs_immessage through the Focus.DBFactory TableName attribute, with ID as KeyField.
 * Every column is a string except dDate.
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("bs_immessage")]
    public class bs_immessage
    {
        [KeyField]
        public string ID { get; set; }

        public string cFrom { get; set; }

        public string cTo { get; set; }

        public string cMsg { get; set; }

        /// <summary>
        /// dDate is a non-nullable DateTime, so an unset value is DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime dDate { get; set; }

        public string cUserCode { get; set; }

        public string cMsgType { get; set; }

        public string cMessage { get; set; }

        public string bread { get; set; }

        public string brec { get; set; }

        public string cregion { get; set; }
    }
}
