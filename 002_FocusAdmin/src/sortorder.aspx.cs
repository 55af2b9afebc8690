/*
 * Reorders the child columns of the column given by the sortid query value, or the top-level
 * columns when sortid is 0. The grid shows each row with its 1-based position as the editable
 * order. Saving writes each numeric order back, recalculates column counts and order, and clears
 * the cached column list so the new order is shown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Focus;
using Focus.Config;
using Focus.Factory;
using Focus.Web.UI.Pages;
using Focus.Common;
using Focus.Cache;

namespace Focus.Admin
{
    public class sortorder : AdminPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Focus.Control.DataGrid DataGrid1;
        protected Focus.Control.Button SaveTheme;

        #region 权限验证
        protected override void ShowPage()
        {
            // Allowed for the founder or for groups whose AdminSort is 1.
            if (!isfounder && usergroupinfo.AdminSort != 1)
            {//是否是管理员，
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (this.Page.IsPostBack == false)
            {
                BindData();
            }
        }

        public void BindData()
        {
            // A sortid of 0 selects the top level and gives the grid its top-level header instead
            // of a column name.
            int sortid = FNTRequest.GetInt("sortid", 0);
            if (sortid == 0)
            {
                DataGrid1.TableHeaderName = "项级栏目";
            }
            else
            {
                DataGrid1.TableHeaderName = Sorts.GetSortName(sortid);
            }
            DataGrid1.DataKeyField = "id";
            DataGrid1.DataSource = buildGridData(FNTRequest.GetInt("sortid", 0));
            DataGrid1.DataBind();
        }

        /// <summary>
        /// The stored displayorder is replaced with the row position, so the grid starts from 1, 2,
        /// 3 in the order the table returns. Names have double quotes swapped for single quotes
        /// before display.
        /// </summary>
        private DataTable buildGridData(int sortid)
        {
            DataTable dt = Sorts.GetSortTable(sortid);
            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                i++;
                row["parentidlist"] = row["parentidlist"].ToString().Trim();
                row["sortname"] = row["sortname"].ToString().Trim().Replace("\"", "'");
                row["displayorder"] = i;
            }
            return dt;
        }

        protected void SaveTheme_Click(object sender, System.EventArgs e)
        {
            // Starts at -1 and is incremented before use, so the row index is 0-based and stays
            // aligned with the key array order.
            int i = -1;
            bool flag = false;
            foreach (object keyid in DataGrid1.GetKeyIDArray())
            {
                i++;
                int id = int.Parse(keyid.ToString());
                string strorder = DataGrid1.GetControlValue(i, "displayorder").Trim();
                // A non-numeric order leaves that row unchanged and sets the flag so the user is
                // warned after saving. The other rows are still saved.
                if (!Utils.IsNumeric(strorder))
                {
                    flag = true;
                    continue;
                }

                Sorts.UpdateSortDisplayorder(id, int.Parse(strorder));
            }
            // Runs after all individual updates so the sub-column counts and order are
            // recalculated from the saved values.
            Sorts.SetSortSubSortCountAndDispalyorder();

            // Removes the cached column list so the next read picks up the new order.
            FocusCache.GetCacheService().RemoveObject("/Focus/SortList");

            if (flag)
                RegisterStartupScript("PAGE", "alert('某些记录取值不正确，未能被更新！');window.location.href='sortmanage.aspx';");
            else
                RegisterStartupScript("PAGE", "window.location.href='sortmanage.aspx';");
        }
    }
}
