/*
 * A plugin parameter row: name, value, a value script with a script flag, and an int sort order
 * isortno.
 */
using Focus.DBFactory;

namespace Focus.Entity
{
    [TableName("bs_pluginpara")]
    public class bs_pluginpara
    {

        /// <summary>
        /// The key is bs_pluginpara_autoid, not id, and it has no default value.
        /// </summary>
        [KeyField]
        public string bs_pluginpara_autoid { get; set; }

        public string bscript { get; set; }

        public string cparaname { get; set; }

        public string cparavalue { get; set; }

        public int isortno { get; set; }

        public string cvalscript { get; set; }

    }
}
