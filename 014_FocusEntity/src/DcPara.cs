/*
 * Holds one parameter definition as four strings: paraname, paracode, defvalue and paramemo. All
 * start null.
 */
namespace Focus.Entity
{
    public class DcPara
    {
        #region 属性定义
        public string paraname{get; set;}

        public string paracode{ get; set; }

        public string defvalue{ get; set; }

        public string paramemo{ get; set; }
        #endregion
    }
}
