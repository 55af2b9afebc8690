/*
 * Stores a user's grid settings as a string, keyed by user code and grid key. It also defines
 * ColumnDefData and ColumnDefInfo, a list of column entries with field, visibility, width and sort
 * index, which carry no table attributes.
 */
using Focus.DBFactory;
using System.Collections.Generic;

namespace Focus.Entity
{
    [TableName("bs_userdefconfig")]
    public class bs_userdefconfig
    {
        [KeyField]
        public string id { get; set; }

        public string cusercode { get; set; }

        public string cgridkey { get; set; }

        public string cuserconfig { get; set; }

        public string ctype { get; set; }


    }

    public class ColumnDefData
    {
        /// <summary>
        /// Columns has no initializer, so it is null until assigned.
        /// </summary>
        public List<ColumnDefInfo> Columns { get; set; }
    }

    public class ColumnDefInfo
    {
        public string field { get; set; }

        public bool visible { get; set; }

        public int width { get; set; }

        public int sortindex { get; set; }
    }
    
}
