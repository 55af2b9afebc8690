/*
 * Holds a formid, title and reftype as plain strings, with no table attribute.
 */
namespace Focus.Entity
{
    public class ReferFormInfo
    {
        public string formid { get; set; }

        public string title { get; set; }

        public string reftype { get; set; }
    }
}
