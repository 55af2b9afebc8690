/*
 * Maps table oa_myrecmail through the Focus.DBFactory TableName attribute, with id as KeyField.
 * binnermail, bdel and bread start as the string "0".
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_myrecmail")]
    public class oa_myrecmail
    {
        [KeyField]
        public string id { get; set; }

        public string copercode { get; set; }

        public string cemail { get; set; }

        public string cfrom { get; set; }

        public string ccc { get; set; }

        public string cto { get; set; }

        public string ctitle { get; set; }

        public string ccontent { get; set; }

        public string cattachment { get; set; }

        /// <summary>
        /// Defaults to the local time at construction, formatted with FocusDBCommand.DateFormat, so
        /// each new instance carries its creation time as text.
        /// </summary>
        public string ddate { get; set; } = DateTime.Now.ToString(FocusDBCommand.DateFormat);

        public string binnermail { get; set; } = "0";

        public string bdel { get; set; } = "0";

        public string bread { get; set; } = "0";
    }
}
