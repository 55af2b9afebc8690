namespace Focus.Admin
{
    public partial class newsadd
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Focus.Control.TextBox title;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden d_color;
        protected global::Focus.Control.DropDownList typeid;
        protected global::System.Web.UI.WebControls.CheckBox isrec;
        protected global::System.Web.UI.WebControls.CheckBox istop;
        protected global::System.Web.UI.WebControls.CheckBox isfocus;
        protected global::System.Web.UI.WebControls.CheckBox isnews;
        protected global::System.Web.UI.WebControls.CheckBox isimgnews;
        protected global::System.Web.UI.WebControls.CheckBox isindex;
        protected global::System.Web.UI.WebControls.CheckBox allowcomment;
        protected global::Focus.Control.TextBox keyword;
        protected global::Focus.Control.TextBox otherurl;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden attachments;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea Content;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea introdution;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden DefaultPic;
        protected global::Focus.Control.TextBox res;
        protected global::Focus.Control.TextBox author;
        protected global::Focus.Control.TextBox postdatetime;
        protected global::Focus.Control.TextBox editor;
        protected global::Focus.Control.RadioButtonList status;
        protected global::Focus.Control.Button Button1;
    }
}
