namespace Focus.Admin
{
    public partial class voteedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Focus.Control.TextBox title;
        protected global::Focus.Control.DropDownList typeid;
        protected global::System.Web.UI.WebControls.CheckBox isrec;
        protected global::System.Web.UI.WebControls.CheckBox isindex;
        protected global::Focus.Control.RadioButtonList polltype;
        protected global::Focus.Control.Calendar endtime;
        protected global::Focus.Control.TextBox postdatetime;
        protected global::Focus.Control.RadioButtonList status;
        protected global::Focus.Control.Button AddAdInfo;
    }
}
