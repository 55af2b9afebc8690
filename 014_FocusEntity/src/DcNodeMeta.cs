/*
 * Holds the settings of one DcNode as flat string properties plus nested lists of DcNodeMetaField,
 * MetaParam, link, filter, DcNodeMetaWashItem, sheet, person and role entries. The class has only
 * auto-properties, so nothing here checks the values. Every list and string starts null unless
 * assigned, so readers must check a list before iterating it.
 */
using System.Collections.Generic;

namespace Focus.Entity
{
    public class DcNodeMeta
    {
        public string label{ get; set; }

        public string name{ get; set; }

        public string prop{ get; set; }

        public string type{ get; set; }

        public string desc{ get; set; }

        public string where{ get; set; }

        public string curname{ get; set; }

        public string alias{ get; set; }

        public string conncode{ get; set; }

        public string tablename{ get; set; }

        public string maintable{ get; set; }

        public string id{ get; set; }

        public string sqlstr{ get; set; }

        public string prodname{ get; set; }

        public string proid{ get; set; }

        public string apiurl{get; set;}

        public string serviceurl{ get; set; }

        public string method{ get; set; }

        public string apidatatype{ get; set; }

        public string freadtype{ get; set; }

        public string fclasscode{ get; set; }

        public string fexcelname{ get; set; }

        public string jsonpath{ get; set; }

        public string posttype{ get; set; }

        public string jsondata{ get; set; }

        public string filename{ get; set; }

        public string titletmp{ get; set; }

        public string msgtmp{ get; set; }

        public string filetmp{ get; set; }

        public string messageimg{ get; set; }

        public string sheetname{ get; set; }

        public string linktype{ get; set; }

        public string deflink{ get; set; }

        public string uniontype{ get; set; }

        public string error { get; set; }

        /// <summary>
        /// startrow and startcol default to 1 rather than 0. A JSON payload that omits them keeps
        /// 1, because Newtonsoft sets only the properties that are present.
        /// </summary>
        public int startrow { get; set; } = 1;
        public int startcol { get; set; } = 1;
        public string deffilter { get; set; }

        public string filesource { get; set; }

        public string addtype{ get; set; }

        public string pertype{ get; set; }

        public string cond{ get; set; }

        /// <summary>
        /// bcompute is a bool defaulting to false, unlike the string-typed b-prefixed values
        /// elsewhere in this class.
        /// </summary>
        public bool bcompute{ get; set; }
        public List<DcNodeMetaField> fields{get; set;}

        public List<MetaParam> paramlist { get; set; }

        /// <summary>
        /// sortfields reuses DcNodeMetaField, so sort entries carry the same sortno and sorttype
        /// properties as output fields.
        /// </summary>
        public List<DcNodeMetaField> sortfields{ get; set; }

        /// <summary>
        /// linklistori entries hold only a node id, name and table. linklist entries add a linktype
        /// and a list of field pairs.
        /// </summary>
        public List<DcNodeMetaLinkListOri> linklistori{ get; set; }

        public List<DcNodeMetaLinkList> linklist{ get; set; }

        public List<DcNodeMetaFilter> filterlist{ get; set; }

        public List<DcNodeMetaWashItem> washitems{ get; set; }

        public List<DcNodeSheet> sheets{ get; set; }

        public List<DcNodeMetaPerson> personlist{ get; set; }

        public List<DcNodeMetaRole> rolelist { get; set; }

    }
}
