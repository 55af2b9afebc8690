/*
 * Shows one page of the current online-user list in the admin area. ShowPage fetches the full list
 * from OnlineUsers and works out how many pages of 16 rows it needs. It clamps the requested page
 * and copies only that page's rows into a table built by CreateUserTable, adding a location looked
 * up from each IP. It then builds the page-number links. Rows that fail to copy are left out
 * without an error.
 */
using System;
using System.Data;
using Focus.Data;
using Focus.Common;
using Focus.Config;
using Focus.Factory;
using Focus.Entity;
using Focus.Cache;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
    public class countonline : AdminPage
    {
        public DataTable onlineuserlist = null;
        public int onlineusernumber = 0;
        public int pageid = 0;
        public int pagecount = 0;
        public string pagenumbers = "";
        public int totalonline = 0;
        public int totalonlineuser = 0;
        public int totalonlineguest = 0;
        /// <summary>
        /// Rows per page; it drives both the page count and the start and end row of each page.
        /// </summary>
        private int upp = 16;
        /// <summary>
        /// Zero-based, inclusive row range within dt for the page being shown.
        /// </summary>
        private int startrow = 0;
        private int endrow = 0;
        protected override void ShowPage()
        {
            DataTable dt = OnlineUsers.GetOnlineUserList(onlineusercount, out totalonlineguest, out totalonlineuser);
            onlineusernumber = onlineusercount;
            onlineuserlist = this.CreateUserTable();
            pageid = FNTRequest.GetInt("page", 1);
            // Ceiling division: 33 users gives 33 % 16 = 1, so 33 / 16 + 1 = 3 pages.
            pagecount = onlineusernumber % upp == 0 ? onlineusernumber / upp : onlineusernumber / upp + 1;
            // With no users the division yields 0 pages; forcing 1 keeps the clamp below and the
            // page links on a valid page.
            if (pagecount == 0)
            {
                pagecount = 1;
            }
            pageid = FNTRequest.GetInt("page", 1);
            // A missing, zero or negative page number falls back to the first page, rows 0 to 15.
            if (pageid <= 1)
            {
                pageid = 1;
                startrow = 0;
                endrow = upp - 1;
            }
            else
            {
                if (pageid > pagecount)
                {
                    pageid = pagecount;
                }
                // Page 3 covers rows 32 to 47.
                startrow = (pageid - 1) * upp;
                endrow = (pageid) * upp - 1;
            }
            // Both ends are clamped to the last index: with 33 users, page 3's end row 47 becomes
            // 32. With zero users both become -1, so the loop runs once, the read at -1 throws,
            // and the catch leaves the table empty.
            if (!(startrow < onlineusernumber))
                startrow = onlineusernumber - 1;
            if (!(endrow < onlineusernumber))
                endrow = onlineusernumber - 1;
            while (startrow <= endrow)
            {
                // Any row whose conversion, IP lookup or column limit fails is dropped by the
                // empty catch, and startrow still advances.
                try
                {
                    DataRow dr = onlineuserlist.NewRow();
                    dr["userid"] = Convert.ToInt32(dt.Rows[startrow]["userid"].ToString());
                    dr["username"] = dt.Rows[startrow]["username"].ToString();
                    dr["realname"] = dt.Rows[startrow]["realname"].ToString();
                    dr["ip"] = dt.Rows[startrow]["ip"].ToString();
                    // Pipe characters in the lookup result are turned into spaces for display.
                    dr["local"] = IpSearch.GetAddressWithIP(dt.Rows[startrow]["ip"].ToString()).Replace("|", " ");
                    dr["lastupdatetime"] = Convert.ToDateTime(dt.Rows[startrow]["lastupdatetime"].ToString());
                    onlineuserlist.Rows.Add(dr);
                    onlineuserlist.AcceptChanges();
                }
                catch
                {
                }
                startrow++;
            }
            pagenumbers = Utils.GetPageNumbers(pageid, pagecount, "countonline.aspx", 8);
            // Reports the same count that sized the pages.
            totalonline = onlineusercount;
        }
        /// <summary>
        /// Gives the page table a fixed schema. Because the string columns have MaxLength limits, a
        /// longer value (for example an IP over 15 characters) throws when assigned, and ShowPage
        /// then skips that user. userid and username reject nulls.
        /// </summary>
        public DataTable CreateUserTable()
        {
            DataTable onlineusertable = new DataTable("onlineuser");
            onlineusertable.Columns.Add("userid", Type.GetType("System.Int32"));
            onlineusertable.Columns["userid"].AllowDBNull = false;
            onlineusertable.Columns.Add("username", Type.GetType("System.String"));
            onlineusertable.Columns["username"].AllowDBNull = false;
            onlineusertable.Columns["username"].MaxLength = 20;
            onlineusertable.Columns["username"].DefaultValue = "";
            onlineusertable.Columns.Add("realname", Type.GetType("System.String"));
            onlineusertable.Columns["realname"].MaxLength = 20;
            onlineusertable.Columns["realname"].DefaultValue = "";
            onlineusertable.Columns.Add("ip", Type.GetType("System.String"));
            onlineusertable.Columns["ip"].MaxLength = 15;
            onlineusertable.Columns["ip"].DefaultValue = "";
            onlineusertable.Columns.Add("local", Type.GetType("System.String"));
            onlineusertable.Columns["local"].MaxLength = 255;
            onlineusertable.Columns["local"].DefaultValue = "";
            onlineusertable.Columns.Add("lastupdatetime", Type.GetType("System.DateTime"));
            return onlineusertable;
        }
    }
}
