/*
 * Reads the upload type, lower-cased, and the target sortid from the query string into public
 * fields for the page's markup; a missing sortid becomes 0.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Focus.Common;
using Focus.Config;
using Focus.Factory;
using Focus.Entity;
using Focus.Data;
using Focus.Web.UI.Pages;
namespace Focus.Admin
{
    public class uploadimg : AdminPage
    {
        public string type;
        public int sortid;
        protected override void ShowPage()
        {
            type = FNTRequest.GetString("type").ToLower();
            sortid = FNTRequest.GetInt("sortid", 0);
        }
    }
}
