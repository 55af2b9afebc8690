/*
 * Maps the bs_mainform table under the class name bs_mainform1, with an upper-case ID key and
 * code, title and config strings.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_mainform")]
    public class bs_mainform1
    {
        [KeyField]
        public string ID
        { get; set; }

        public string ccode { get; set; }

        public string ctitle { get; set; }

        public string cconfig { get; set; }    
    }

}
