/*
 * Pairs a path and a name string, with no table attribute.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    public class focusfileinfo
    {
        public string path { get; set; }

        public string name { get; set; }
    }
}
