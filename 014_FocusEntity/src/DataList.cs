/*
 * Maps table BS_List through SqlSugar and the Focus.DBFactory TableName attribute. The explicit
 * parameterless constructor does no more than the default one would.
 */
using SqlSugar;
using Focus.DBFactory;

namespace Focus.Entity
{
    [SugarTable("BS_List")]
    [TableName("BS_List")]
    public class DataList
    {
        public DataList() { }

        /// <summary>
        /// IsIdentity makes SqlSugar treat id as database-generated, so inserts leave it out. No
        /// KeyField or IsPrimaryKey attribute is set here.
        /// </summary>
        [SugarColumn(IsIdentity = true)]
        public int id { get; set; }

        public string clistcode { get; set; }

        public string clistname { get; set; }

        public string bsystem { get; set; }

        public string ctitleen { get; set; }

        public string ctitle { get; set; }

        public string ipagesize { get; set; }

        /// <summary>
        /// ballowsort and ballowpage are int? so that an empty value reads as null. ballowcheck, by
        /// contrast, is a string.
        /// </summary>
        public int? ballowsort { get; set; }

        public int? ballowpage { get; set; }

        public string ballowcheck { get; set; }

        public string cdowncolor { get; set; }

        public string sub_id { get; set; }

        public string ctreeview { get; set; }


        public string ctreefvalue { get; set; }

        public string ctreeftext { get; set; }

        public string clevelfield { get; set; }

        public string ctreefid { get; set; }

        public string cviewtype{ get; set; }

        public string cinnerlist{ get; set; }

        public string ccodestructure{ get; set; }

        public string ctreelinkfield { get; set; }

        public string cgridlinkfield { get; set; }



    }
}
