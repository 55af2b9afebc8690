/*
 * A row holding an org id and code; its GUID-initialized autoid is the key, while bs_userauthc_id
 * is an ordinary column.
 */
using Focus.DBFactory;
using System;

namespace Focus.Entity
{
    [TableName("bs_userauthc")]
    public class bs_userauthc
    {
        public string bs_userauthc_id { get; set; }

        [KeyField]
        public string bs_userauthc_autoid { get; set; } = Guid.NewGuid().ToString();

        public string corgid { get; set; }

        public string corgcode { get; set; }
    }
}
