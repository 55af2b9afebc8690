/*
 * Maps table oa_mailfiles through the Focus.DBFactory TableName attribute. The key id is a
 * nullable Guid, and cfiledata holds raw bytes.
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_mailfiles")]
    public class oa_mailfiles
    {
        [KeyField]
        public Guid? id { get; set; }

        public string cfilename { get; set; }

        public string cmailid { get; set; }

        public string dreatedatetime { get; set; }

        public byte[] cfiledata { get; set; }
    }
}
