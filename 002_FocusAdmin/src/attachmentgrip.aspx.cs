/*
 * Shows one page of attachments chosen by a comma-separated aidlist query value. ShowPage cleans
 * the ids into aidlist and builds an [aid] IN(...) filter from them. It counts the matches,
 * settles the page number, then loads that page of rows and the page links. When no usable id
 * remains, every public field keeps its empty default.
 */
namespace Focus.Admin
{
    using System;
    using System.Data;
    using System.Text;
    using Focus.Common;
    using Focus.Factory;
    using Focus.Web.UI.Pages;

    /// <summary>
    ///attachentgrip 的摘要说明。
    /// </summary>
    public class attachmentgrip : AdminPage
    {
        public string aidlist = "";
        public int pagecount = 0;
        public int pageid = 1;
        public string pagenumbers = "";
        public int recordcount = 0;
        public DataTable recordlist = new DataTable();

        protected override void ShowPage()
        {
            this.pageid = FNTRequest.GetInt("page", 1);
            // Nine records per page, and this one size feeds both CalculateCurrentPage and the
            // list query.
            this.pagesize = 9;
            string aids = FNTRequest.GetString("aidlist").Trim();
            foreach (string item in aids.Split(new char[] { ',' }))
            {
                string aid = item;
                // Entries that StrToInt turns into 0, such as blanks or text, are dropped. Kept
                // entries are re-emitted from the parsed number, so only digits and commas reach
                // the filter: "12,x,7" becomes "12,7".
                if (Utils.StrToInt(aid, 0) != 0)
                {
                    if (this.aidlist != "")
                    {
                        this.aidlist = this.aidlist + ",";
                    }
                    this.aidlist = this.aidlist + Utils.StrToInt(aid, 0).ToString();
                }
            }
            if (!this.aidlist.Equals(""))
            {
                StringBuilder cmdText = new StringBuilder();
                cmdText.Append("[aid] IN(");
                cmdText.Append(this.aidlist);
                cmdText.Append(")");
                this.recordcount = Attachments.GetAttachmentCount(cmdText.ToString());
                // The page returned here, not the raw query value, is used for the list and the
                // links, and pagecount is filled through the out parameter.
                this.pageid = Utils.CalculateCurrentPage(this.recordcount, this.pagesize, this.pageid, out this.pagecount);
                this.recordlist = Attachments.GetAttachmentList(this.pagesize, this.pageid, cmdText.ToString());
                this.pagenumbers = Utils.GetWebPageNumbers(this.pageid, this.pagecount, string.Concat(new object[] { this.pagename, "?aidlist=", this.aidlist }), 8, "page", null);
            }
        }
    }
}
