/*
 * Lists the support QQ numbers in an editable grid for founders, and saves or deletes them in
 * batches. Page_Load binds the grid on first load. SaveFriend_Click walks the grid rows alongside
 * their key IDs and writes each complete row, while DelRec_Click deletes a checked list of IDs.
 * Both clear the "/Focus/QQKefuList" cache entry and log the action when admin visit logging is
 * on, then redirect back to this page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Cache;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
    public class qqkefumanage : Focus.Web.UI.Pages.AdminPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.DataGrid DataGrid1;
        protected Focus.Control.Button SaveFriend;

        protected override void ShowPage()
        {
            // Non-founders get the no-permission message. Nothing follows in this method, so no
            // return is needed.
            if (!isfounder)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                BindData();
            }
        }

        public void BindData()
        {
            // Custom paging is off, so the grid pages through the whole result set itself.
            DataGrid1.AllowCustomPaging = false;
            DataGrid1.TableHeaderName = "客服QQ号码管理";
            DataGrid1.BindData(QQKefus.GetQQKefuSqlString());
        }

        protected void Sort_Grid(Object sender, DataGridSortCommandEventArgs e)
        {
            DataGrid1.Sort = e.SortExpression.ToString();
        }

        protected void DataGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
        }

        private void DataGrid_ItemDataBound(Object sender, DataGridItemEventArgs e)
        {
            // Header, footer and pager rows have no edit boxes, so only data rows are sized.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Cells 2, 3 and 4 must each hold a TextBox as their first control. The cast fails
                // if the column order changes.
                TextBox TB1 = (TextBox)e.Item.Cells[2].Controls[0];
                TB1.Attributes.Add("maxlength", "60");
                TB1.Width = Unit.Parse("30");

                TB1 = (TextBox)e.Item.Cells[3].Controls[0];
                TB1.Attributes.Add("maxlength", "100");
                TB1.Width = Unit.Parse("60");

                TB1 = (TextBox)e.Item.Cells[4].Controls[0];
                TB1.Attributes.Add("maxlength", "100");
                TB1.Width = Unit.Parse("100");


            }
        }

        public string ColorStr(string name, string color)
        {
            // Both name and color are inserted into the markup exactly as passed.
            return "<font  color=\"" + color + "\">" + name + "</font>";
        }


        public string FaceStr(string filename)
        {
            // An empty or blank filename falls back to the default face image under the site's web
            // path.
            if (filename.Trim() != "")
            {
                return "<div align=center><img src=\"" + BaseConfigs.GetWebpath + filename + "\" width=20px height=20px  /></div>";
            }
            else
            {
                return "<div align=center><img src=\"" + BaseConfigs.GetWebpath + "images/face/1_m.gif\" width=20px height=20px  /></div>";
            }
        }

        protected void SaveFriend_Click(object sender, System.EventArgs e)
        {
            int i = 0;
            bool bl = false;

            int iid;
            int iov;
            string ic;
            string sig;
            // The key IDs and the row index i advance together, so the n-th key is paired with the
            // n-th row's controls. Each key must parse as an integer.
            foreach (object element in DataGrid1.GetKeyIDArray())
            {
                iid = int.Parse(element.ToString());

                bool ovok = int.TryParse(DataGrid1.GetControlValue(i, "displayorder"), out iov);
                ic = DataGrid1.GetControlValue(i, "qq").Trim();
                sig = DataGrid1.GetControlValue(i, "sign").Trim();
                // A row with a blank QQ or a display order that is not an integer is skipped and
                // sets bl. The other rows are still written.
                if (ic == "" || !ovok)
                {
                    bl = true;
                }
                else
                {
                    QQKefus.UpdateQQKefu(iov, ic, sig, iid);
                }
                i++;
            }


            // The cache entry is removed after all the writes, so the next read rebuilds the list.
            FocusCache.GetCacheService().RemoveObject("/Focus/QQKefuList");
            if (config.Adminvistlog == 1)
            {
                AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "批量更新客服QQ", "");
            }
            // One skipped row is enough to show the alert. The page reloads either way.
            if (bl) RegisterStartupScript("PAGE", "alert('某些信息不完整，未能更新！');" + Utils.Location("qqkefumanage.aspx"));
            else RegisterStartupScript("PAGE", Utils.Location("qqkefumanage.aspx"));
        }

        private void DelRec_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                string selid = FNTRequest.GetString("selid");
                // selid is a comma-separated list of checked IDs. A blank list, or any non-numeric
                // part, stops the delete.
                if (selid.Trim() == "")
                {
                    Alert("您未选中任何选项");
                    return;
                }
                else if (!Utils.IsNumericArray(selid.Split(',')))
                {
                    Alert("信息ID不正确");
                    return;
                }
                else
                {
                    QQKefus.DeleteQQKefu(selid);

                    FocusCache.GetCacheService().RemoveObject("/Focus/QQKefuList");
                    if (config.Adminvistlog == 1)
                    {
                        // The log text re-reads selid from the request, with every "0 " removed.
                        AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除客服QQ", "删除客服QQ,号码为: " + FNTRequest.GetString("selid").Replace("0 ", ""));
                    }
                    RegisterStartupScript("PAGE", Utils.Location("qqkefumanage.aspx"));

                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit raises Init, so they are in place for Load
            // and the postback click events.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Besides wiring the handlers, this sets the grid's ColumnSpan to 6.
        /// </summary>
        private void InitializeComponent()
        {
            DelRec.Click += new EventHandler(DelRec_Click);
            SaveFriend.Click += new EventHandler(SaveFriend_Click);
            DataGrid1.ItemDataBound += new DataGridItemEventHandler(DataGrid_ItemDataBound);
            this.Load += new EventHandler(Page_Load);
            DataGrid1.ColumnSpan = 6;
        }
    }
}
