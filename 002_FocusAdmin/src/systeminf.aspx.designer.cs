namespace Focus.Admin
{
    public partial class systeminf
    {
        protected global::System.Web.UI.WebControls.Label servers;
        protected global::System.Web.UI.WebControls.Label l1000;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label servername;
        protected global::System.Web.UI.WebControls.Label serverms;
        protected global::System.Web.UI.WebControls.Label serverip;
        protected global::System.Web.UI.WebControls.Label server_name;
        protected global::System.Web.UI.WebControls.Label serverlocal;
        protected global::System.Web.UI.WebControls.Label serversoft;
        protected global::System.Web.UI.WebControls.Label servernet;
        protected global::System.Web.UI.WebControls.Label serverport;
        protected global::System.Web.UI.WebControls.Label serverout;
        protected global::System.Web.UI.WebControls.Label serverppath;
        protected global::System.Web.UI.WebControls.Label sysversion;
        protected global::System.Web.UI.WebControls.Label webmaxsize;
        protected global::System.Web.UI.WebControls.Label websize;
        protected global::System.Web.UI.WebControls.Label dbmaxsize;
        protected global::System.Web.UI.WebControls.Label dbsize;
        protected global::System.Web.UI.WebControls.Label counter;
        protected global::System.Web.UI.WebControls.Label today;
        protected global::System.Web.UI.WebControls.Label cip;
        protected global::System.Web.UI.WebControls.Label ms;
        protected global::System.Web.UI.WebControls.Label ie;
        protected global::System.Web.UI.WebControls.Label vi;
        protected global::System.Web.UI.WebControls.Label javas;
        protected global::System.Web.UI.WebControls.Label vbs;
        protected global::System.Web.UI.WebControls.Label cl;
        protected global::System.Web.UI.WebControls.Label cookies;
    }
}
