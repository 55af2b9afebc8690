/*
 * Shows a paged grid of image attachments chosen from a comma-separated aidlist request value.
 * ShowPage cleans the id list and builds a filter for image MIME types within those ids. It then
 * counts the matches, settles the current page, loads that page and builds page links that carry
 * the cleaned list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Data;
using System.Data.SqlClient;
using System.Text;
using Focus.Factory;
using Focus.Common;
using Focus.Control;
using Focus.Web.UI.Pages;
using Focus.Entity;
namespace Focus.Admin
{
    /// <summary>
    /// attachimggrip 的摘要说明。
    /// </summary>
    public class attachimggrip : AdminPage
    {
        /// <summary>
        /// Cleaned id list; when no usable id is given it stays empty, no query runs and recordlist
        /// stays an empty table.
        /// </summary>
        public string aidlist = "";
        public int pageid = 1;
        public int recordcount = 0;
        public int pagecount = 0;
        public string pagenumbers = "";
        public DataTable recordlist = new DataTable();

        protected override void ShowPage()
        {
            pageid = FNTRequest.GetInt("page", 1);
            // Nine attachments per page.
            pagesize = 9;

            //获取aid
            string ids = FNTRequest.GetString("aidlist").Trim();
            string[] _ids = ids.Split(new char[] { ',' });
            foreach (string _aid in _ids)
            {
                // Tokens for which StrToInt gives 0 are dropped, so "3,,0,7" yields "3,7".
                if (Utils.StrToInt(_aid, 0) != 0)
                {
                    if (aidlist != "")
                        aidlist = aidlist + ",";
                    aidlist = aidlist + _aid;
                }
            }
            if (!aidlist.Equals(""))
            {
                StringBuilder where = new StringBuilder();
                where.Append("([filetype]='image/gif' OR [filetype]='image/pjpeg' OR [filetype]='image/jpeg' OR [filetype]='image/x-png' OR [filetype]='image/png') AND [aid] IN(");
                where.Append(aidlist);
                where.Append(")");
                recordcount = Attachments.GetAttachmentCount(where.ToString());
                // The count must come first, because CalculateCurrentPage uses it to fix pageid
                // and set pagecount before the page is fetched.
                pageid = Utils.CalculateCurrentPage(recordcount, pagesize, pageid, out pagecount);
                recordlist = Attachments.GetAttachmentList(pagesize, pageid, where.ToString());
                // The links reuse the cleaned aidlist, so every page works on the same set.
                pagenumbers = Utils.GetWebPageNumbers(pageid, pagecount, pagename + "?aidlist=" + aidlist, 8, "page", null);
            }
        }
    }
}
