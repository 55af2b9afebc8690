/*
 * Maps vi_im_recent through TableName. Each of the first four properties carries a Field attribute
 * naming a different string, for example cfrom on id and ddate on lastSendTime.
 */
using System;
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("vi_im_recent")]
    public class im_recentmsg
    {
        [Field("cfrom", true)]
        public string id { get; set; }

        [Field("cfromname", true)]
        public string displayName { get; set; }

        [Field("ddate", true)]
        public DateTime lastSendTime { get; set; }

        [Field("cmessage", true)]
        public string lastContent { get; set; }

        /// <summary>
        /// avatar and unread carry NotField instead, and unread starts at 0.
        /// </summary>
        [NotField]
        public string avatar { get; set; }

        [NotField]
        public int unread { get; set; } = 0;
    }
}
