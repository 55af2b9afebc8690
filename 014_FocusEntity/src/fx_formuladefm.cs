/*
 * Maps table fx_formuladefm through the Focus.DBFactory TableName attribute, with id as KeyField.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("fx_formuladefm")]
    public class fx_formuladefm
    {
        [KeyField]
        public string id { get; set; }

        public string cfxcode { get; set; }

        public string cfxname { get; set; }

        public string cfccode { get; set; }

        public string cusersql { get; set; }

        public string ccmdtype { get; set; }

        /// <summary>
        /// des and parainfo carry NotField, unlike every other property of this class.
        /// </summary>
        [NotField]
        public string des { get; set; }

        [NotField]
        public string parainfo { get; set; }

    }
}
