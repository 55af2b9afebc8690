/*
 * Admin page that lists the links of one sort, chosen by the sortid query value, in an editable
 * grid and acts on them. Page_Load binds the grid on the first request only. SaveFriend_Click
 * writes each row's edited fields back, and DelRec_Click deletes the checked links with their
 * attachments. Both then clear the cached "/Focus/LinksList" entry and reload the page with the
 * same sortid through a startup script. The move, copy and status buttons check the
 * comma-separated selid form value and redirect to other pages with sorttype=4.
 * InitializeComponent, run from OnInit, wires all the handlers.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Config;
using Focus.Cache;
using Focus.Data;
using Focus.Factory;

namespace Focus.Admin
{
    public class linkmanage : Focus.Web.UI.Pages.AdminPage
    {
        /// <summary>
        /// Set from the sortid query value in ShowPage, 0 when absent, and passed to CheckInfoSort
        /// when deleting.
        /// </summary>
        public int sortid;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.Button Copy;
        protected Focus.Control.Button Moveto;
        protected Focus.Control.Button Status;
        protected Focus.Control.DataGrid DataGrid1;
        protected Focus.Control.Button SaveFriend;

        protected override void ShowPage()
        {
            // Founders pass. Others pass only if the sort id, as a string, is found by
            // Utils.InArray in their group's AdminSorts, so sortid 5 needs "5" there.
            sortid = FNTRequest.GetInt("sortid", 0);
            if (!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                // On denial the message is shown without the close link, and the method returns.
                ShowMessage(msgbox_text, 0);
                return;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Binding only on the first request keeps the posted-back textbox values, which
            // SaveFriend_Click reads by row index.
            if (!this.Page.IsPostBack)
            {
                BindData();
            }
        }

        public void BindData()
        {
            DataGrid1.AllowCustomPaging = false;
            // sortid is read again from the request here, not taken from the field.
            DataGrid1.TableHeaderName = DatabaseProvider.GetInstance().GetSortName(FNTRequest.GetInt("sortid", 0));
            DataGrid1.BindData(DatabaseProvider.GetInstance().GetSortLinks(FNTRequest.GetInt("sortid", 0)));
        }

        protected void Sort_Grid(Object sender, DataGridSortCommandEventArgs e)
        {
            DataGrid1.Sort = e.SortExpression.ToString();
        }

        protected void DataGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
        }

        protected void SaveFriend_Click(object sender, System.EventArgs e)
        {
            int i = 0;
            bool bl = false;
            
            int iid;
            int iov;
            string ina;
            string iur;
            string ino;
            string ilo;
            // i counts rows in step with the key ids, so the n-th key is saved from the n-th row's
            // controls.
            foreach (object element in DataGrid1.GetKeyIDArray())
            {
                iid = int.Parse(element.ToString());

                bool ovok = int.TryParse(DataGrid1.GetControlValue(i, "displayorder"), out iov);
                ina = DataGrid1.GetControlValue(i, "name").Trim();
                iur = DataGrid1.GetControlValue(i, "url").Trim();
                ino = DataGrid1.GetControlValue(i, "note").Trim();
                ilo = DataGrid1.GetControlValue(i, "logo").Trim();
                // A row with an empty name or a non-integer display order is skipped and sets bl.
                // For example, displayorder "abc" leaves that row unchanged while the other rows
                // still save.
                if (ina == "" || !ovok)
                {
                    bl = true;
                }
                else
                {
                    DatabaseProvider.GetInstance().UpdateLink(iid, iov, ina, iur, ino, ilo);
                }
                i++;
            }
            // The cache entry is removed even when no row was saved.
            FocusCache.GetCacheService().RemoveObject("/Focus/LinksList");
            // When bl is set, an alert runs before the reload script.
            if (bl) RegisterStartupScript("PAGE", "alert('某些信息不完整，未能更新！');" + Utils.Location("linkmanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
            else RegisterStartupScript("PAGE", Utils.Location("linkmanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
        }

        private void DataGrid_ItemDataBound(Object sender, DataGridItemEventArgs e)
        {
            // Only Item and AlternatingItem rows are touched. Each cast expects a TextBox as the
            // first control of the given cell, so these indexes depend on the grid's column order.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                TextBox TB1 = (TextBox)e.Item.Cells[2].Controls[0];
                TB1.Attributes.Add("maxlength", "6");
                TB1.Width = Unit.Parse("40");

                TB1 = (TextBox)e.Item.Cells[4].Controls[0];
                TB1.Attributes.Add("maxlength", "100");
                TB1.Width = Unit.Parse("80");

                TB1 = (TextBox)e.Item.Cells[5].Controls[0];
                TB1.Attributes.Add("maxlength", "100");
                TB1.Width = Unit.Parse("120");

                TB1 = (TextBox)e.Item.Cells[6].Controls[0];
                TB1.Attributes.Add("maxlength", "200");
                TB1.Width = Unit.Parse("120");

                TB1 = (TextBox)e.Item.Cells[7].Controls[0];
                TB1.Attributes.Add("maxlength", "100");
                TB1.Width = Unit.Parse("100");

            }
        }

        private void DelRec_Click(object sender, System.EventArgs e)
        {
            // Each selection action runs only when CheckCookie returns true; otherwise the click
            // does nothing.
            if (CheckCookie())
            {
                string selid = FNTRequest.GetString("selid");
                // selid is the comma-separated list of checked ids, such as "3,7,12". Blank input
                // and non-numeric pieces each stop with an alert before anything changes.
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
                else if (CheckInfoSort("links", selid, sortid))
                {
                    // Attachments are removed id by id before the rows go. Empty pieces, such as
                    // one left by a trailing comma, are skipped.
                    foreach (string sid in selid.Split(','))
                    {
                        string att;
                        if (sid != "")
                        {
                            att = Linkss.GetLinkAttachments(int.Parse(sid));
                            if (att != "")
                            {
                                Attachments.DeleteAttachment(att);
                            }
                        }
                    }
                    // The whole id list goes to DeleteLink in one call, after the attachments are
                    // gone.
                    DatabaseProvider.GetInstance().DeleteLink(selid);
                    FocusCache.GetCacheService().RemoveObject("/Focus/LinksList");
                    RegisterStartupScript("PAGE", Utils.Location("linkmanage.aspx?sortid=" + FNTRequest.GetString("sortid")));

                }
            }
        }

        public string LogoStr(string filename)
        {
            if (filename.Trim() != "")
            {
                if (filename.ToLower().IndexOf("http") < 0)
                {
                    filename = BaseConfigs.GetWebpath + filename;
                }
                return "<div align=left><img src=" + filename + " width=91px height=32px  /></div>";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// "1" gives state2.gif and "2" gives state1.gif. Any other value, null included, gives
        /// state0.gif.
        /// </summary>
        public string StateStr(string state)
        {
            if (state == "1")
            {
                return "<div align=center><img src=\"images/state2.gif\" alt=\"审核通过\" /></div>";
            }
            else if (state == "2")
            {
                return "<div align=center><img src=\"images/state1.gif\" alt=\"审核未通过\" /></div>";
            }
            else
            {
                return "<div align=center><img src=\"images/state0.gif\" alt=\"未审核\" /></div>";
            }
        }

        /// <summary>
        /// Runs the same selection checks as DelRec_Click but no CheckInfoSort. The ids are passed
        /// unchanged as the id query value.
        /// </summary>
        protected void Moveto_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                string selid = FNTRequest.GetString("selid");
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
                    Response.Redirect("infomove.aspx?sorttype=4&sortid=" + FNTRequest.GetString("sortid") + "&id=" + selid);                    
                }
            }
        }

        /// <summary>
        /// Same checks as Moveto_Click; only the target page differs.
        /// </summary>
        protected void Copy_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                string selid = FNTRequest.GetString("selid");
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
                    Response.Redirect("infocopy.aspx?sorttype=4&sortid=" + FNTRequest.GetString("sortid") + "&id=" + selid);
                }
            }
        }

        /// <summary>
        /// Same checks again; the redirect goes to the status page with the same query layout.
        /// </summary>
        protected void Status_Click(object sender, System.EventArgs e)
        {
            if (CheckCookie())
            {
                string selid = FNTRequest.GetString("selid");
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
                    Response.Redirect("infostatus.aspx?sorttype=4&sortid=" + FNTRequest.GetString("sortid") + "&id=" + selid);
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Handlers are attached before base.OnInit runs, so the Load subscription already
            // exists when the page raises Load.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Besides wiring the button, grid and Load events, this sets the grid's ColumnSpan to 10.
        /// </summary>
        private void InitializeComponent()
        {
            DelRec.Click += new EventHandler(DelRec_Click);
            Copy.Click += new EventHandler(Copy_Click);
            Moveto.Click += new EventHandler(Moveto_Click);
            Status.Click += new EventHandler(Status_Click);
            SaveFriend.Click += new EventHandler(SaveFriend_Click);
            DataGrid1.ItemDataBound += new DataGridItemEventHandler(DataGrid_ItemDataBound);
            this.Load += new EventHandler(Page_Load);
            DataGrid1.ColumnSpan = 10;
        }
    }
}
