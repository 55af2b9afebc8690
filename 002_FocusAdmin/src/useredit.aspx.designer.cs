namespace Focus.Admin
{
    public partial class useredit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Focus.Control.DropDownTreeList Groupid;
        protected global::Focus.Control.TextBox Username;
        protected global::Focus.Control.TextBox Password;
        protected global::Focus.Control.TextBox Realname;
        protected global::Focus.Control.RadioButtonList genter;
        protected global::Focus.Control.TextBox email;
        protected global::Focus.Control.TextBox avatar;
        protected global::Focus.Control.TextBox mobile;
        protected global::Focus.Control.TextBox phone;
        protected global::Focus.Control.TextBox address;
        protected global::Focus.Control.TextBox zipcode;
        protected global::Focus.Control.Button Button1;
    }
}
