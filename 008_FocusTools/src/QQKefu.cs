/*
 * Loads the customer-service QQ list and its display settings when the page object is built. It
 * then changes each row in place before any page code reads it: the "_m.gif" suffix is removed
 * from face, single quotes in code are backslash-escaped, and every qq number is appended to the
 * qq field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Focus.Common;
using Focus.Config;
using Focus.Entity;
using Focus.Factory;

namespace Focus.Tools
{
    public class QQKefu : Page
    {
        protected internal GeneralConfigInfo config;
        protected internal StringBuilder templateBuilder = new StringBuilder();
        
         public string webpath = BaseConfigs.GetWebpath;
        public string qq = "";

        public DataTable qqlist = new DataTable();
        public QQKefuConfigInfo qqkefuconfiginfo = new QQKefuConfigInfo();

        public QQKefu()
        {
            config = GeneralConfigs.GetConfig();

            qqlist = QQKefus.GetQQKefuList();

            qqkefuconfiginfo = QQKefuConfigs.GetConfig();

            foreach (DataRow dr in qqlist.Rows)
            {
                dr["face"] = dr["face"].ToString().Replace("_m.gif", "");

                dr["code"] = dr["code"].ToString().Replace("'", "\\'");

                // Each number is followed by a colon, so rows with qq 111 and 222 give "111:222:",
                // including the trailing colon.
                qq = qq + dr["qq"].ToString() + ":";
            }
        }
    }
}
