namespace Focus.Admin
{
    public partial class visitormanage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Focus.Control.Hint Hint1;
        protected global::Focus.Control.RadioButtonList closed;
        protected TextareaResize closedreason;
        protected TextareaResize Ipaccess;
        protected TextareaResize Ipdenyaccess;
        protected global::Focus.Control.RadioButtonList logintype;
        protected TextareaResize Adminipaccess;
        protected global::Focus.Control.Button SaveInfo;
    }
}
