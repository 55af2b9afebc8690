namespace Focus.Admin
{
    public partial class softupdate
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Focus.Control.Button Button2;
        protected global::Focus.Control.Button Button1;
        protected global::System.Web.UI.WebControls.FileUpload fileUpload;
        protected global::Focus.Control.Button btnUpdate;
    }
}
