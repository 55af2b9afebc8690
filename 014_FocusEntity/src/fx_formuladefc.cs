/*
 * Maps table fx_formuladefc through the Focus.DBFactory TableName attribute.
 * fx_formuladefc_autoid, not fx_formuladefc_id, is the KeyField.
 */
using Focus.DBFactory;
using SqlSugar;

namespace Focus.Entity
{
    [TableName("fx_formuladefc")]
    public class fx_formuladefc
    {
        [KeyField]
        public string fx_formuladefc_autoid { get; set; }

        public string fx_formuladefc_id { get; set; }

        public string cdsfield { get; set; }

        public string cparaname { get; set; }

    }
}
