/*
 * Maps table oa_commentapprove through the Focus.DBFactory TableName attribute. Each new instance
 * gets a fresh Guid string as its id, and bapprove is an int.
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("oa_commentapprove")]
    public class oa_commentapprove
    {
        [KeyField]
        public string id { get; set; } = Guid.NewGuid().ToString();

        public string ccommentid { get; set; }

        public string cusercode { get; set; }

        public int bapprove { get; set; }
    }
}
