/*
 * Describes DcNodeMeta.washitems entries. Each DcNodeMetaWashItem pairs a rulename and sortno with
 * one WashItemData. WashItemData carries string settings, a few int counts, and lists of
 * WashItemCol column entries and plain field names.
 */
using System.Collections.Generic;

namespace Focus.Entity
{
    public class DcNodeMetaWashItem
    {
        public string rulename{get; set; }

        public int sortno{ get; set; }

        /// <summary>
        /// data starts null, and it stays null when a JSON entry has no data object.
        /// </summary>
        public WashItemData data{ get; set; }
    }

    public class WashItemData
    {
        public string name { get; set; }

        public string title { get; set; }

        public string optype { get; set; }

        public string fieldname { get; set; }

        public string fieldname1 { get; set; }

        public string newfieldname { get; set; }

        public string trueval { get; set; }

        public string falseval { get; set; }

        public string paddingstr { get; set; }

        public string replacestr { get; set; }

        public string replaceway { get; set; }

        public string newstr { get; set; }

        public string leftstr { get; set; }

        public string rightstr { get; set; }

        public string delway { get; set; }

        /// <summary>
        /// delnum, maxlen, startnum and dimlen are the only int settings and default to 0 when
        /// absent. locklen is a string.
        /// </summary>
        public int delnum { get; set; }

        public string paddingway { get; set; }

        public string locklen { get; set; }

        public int maxlen { get; set; }

        public string splitchar { get; set; }

        public string splitchar1 { get; set; }

        public string dimchar { get; set; }

        public string autodimchar { get; set; }

        public int startnum{ get; set; }

        public int dimlen{ get; set; }

        public string id { get; set; }

        /// <summary>
        /// newcols, nullcols and cols share the WashItemCol shape, and each list starts null.
        /// </summary>
        public List<WashItemCol> newcols { get; set; }

        public List<WashItemCol> nullcols { get; set; }

        public List<WashItemCol> cols { get; set; }

        public List<string> paddingfields { get; set; }


    }

    /// <summary>
    /// Column entry used by the three WashItemData lists. Only sortno is numeric.
    /// </summary>
    public class WashItemCol
    {
        public int sortno { get; set; }

        public string fieldname { get; set; }

        public string formatstr { get; set; }

        public string defscript { get; set; }

        public string fieldtitle { get; set; }

        public string linkchar { get; set; }

        public string newvalue { get; set; }
    }
}
