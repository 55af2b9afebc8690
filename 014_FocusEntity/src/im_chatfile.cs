/*
 * Maps table im_chatfile through the Focus.DBFactory TableName attribute, with ID as KeyField.
 * cFileName and cfileid are separate string columns.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("im_chatfile")]
    public class im_chatfile
    {
        [KeyField]
        public string ID { get; set; }

        public string cFrom { get; set; }

        public string cTo { get; set; }

        public string cFileName { get; set; }

        public string cfileid { get; set; }
    }
}
