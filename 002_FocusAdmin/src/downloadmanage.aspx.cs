/*
 * Admin page that lists the downloads of one column, picked by the "sortid" query value, in a grid
 * and acts on the rows the user has checked. ShowPage stops users who may not administer that
 * column. The grid is bound only on the first load, with the column name as its header. All four
 * buttons read a comma-separated id list from the "id" request field and refuse it if it is empty
 * or not all numeric. Delete removes each item's attachments and then the items, then reloads this
 * page; move, copy and status hand the list to shared pages with sorttype 9.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Web.UI.Pages;
using Focus.Data;
using Focus.Factory;
using System.Data.SqlClient;
namespace Focus.Admin
{
	/// <summary>
	/// Downloadmanage 的摘要说明。
	/// </summary>
	public class downloadmanage : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Focus.Control.Button DelRec;
		protected Focus.Control.Button Copy;
		protected Focus.Control.Button Moveto;
		protected Focus.Control.Button Status;
		protected Focus.Control.DataGrid DataGrid1;

        /// <summary>
        /// Column id taken from the query string by ShowPage and used by DelRec_Click when it
        /// checks that the selected ids belong to this column.
        /// </summary>
        public int sortid;

        protected override void ShowPage()
        {
            sortid = FNTRequest.GetInt("sortid", 0);
            // Founders skip the check; anyone else needs the column id, as a string, to be in
            // their group's AdminSorts list.
            if (!this.isfounder && !Utils.InArray(sortid.ToString(), this.usergroupinfo.AdminSorts))
            {
                this.AddMsgLine("对不起，您没有权限。");
                this.SetShowClose(false);
                ShowMessage(msgbox_text, 0);
                return;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!Page.IsPostBack)
            {
                BindData();
            }
		}

		public void BindData()
		{
            // The grid pages through the whole result itself instead of the query returning one
            // page at a time.
            DataGrid1.AllowCustomPaging = false;
			string sortname=DatabaseProvider.GetInstance().GetSortName(FNTRequest.GetInt("sortid",0));
			DataGrid1.TableHeaderName= sortname;
			DataGrid1.BindData(DatabaseProvider.GetInstance().DownLoadBindStr(FNTRequest.GetString("sortid")));
		}
		
		protected void DataGrid_PageIndexChanged(Object source,DataGridPageChangedEventArgs e)
		{
            DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
		}

		protected void DelRec_Click(object sender, System.EventArgs e)
		{
            // Any button action is abandoned when CheckCookie fails.
            if (!base.CheckCookie()) return;
            string ids =FNTRequest.GetString("id");
            if (ids.Trim()=="")
			{
				Alert("您未选中任何选项");
				return;
			}
            if (!Utils.IsNumericArray(ids.Split(new char[]{','})))
			{
				Alert("信息ID不正确");
				return;
			}
            // Deletion stops here unless CheckInfoSort accepts these ids for the downloads table
            // and this column.
            if (!CheckInfoSort("downloads", ids, sortid)) return;

            string[] _ids =ids.Split(new char[]{','});
			foreach (string id in _ids)
			{
                // Skips empty entries, for example from "3,,5" or a trailing comma, so that
                // int.Parse is never handed an empty string.
                if (id!="")
				{
				// Attachments are looked up per item before the download rows are deleted; an
				// empty result means the item has none.
				string aids=DownLoads.GetDownLoadAttachments(int.Parse(id));
				if (aids!="")
				{
					Attachments.DeleteAttachment(aids);
				}
				}
			}
			// The whole id list is deleted in one call once every attachment has been handled.
			DownLoads.DeleteDownLoad(ids);
			// Reloads the list for the same column through a startup script.
			RegisterStartupScript("PAGE", Utils.Location("downloadmanage.aspx?sortid=" + FNTRequest.GetString("sortid")));
		}

        /// <summary>
        /// Turns an audit state into centred image HTML for the grid: "1" is approved, "2" is
        /// rejected, and any other value, such as "0", is shown as not yet reviewed.
        /// </summary>
        public string StateStr(string state)
        {
            if (state == "1")
                return "<div align=center><img src=\"images/state2.gif\" alt=\"审核通过\" /></div>";
            if (state == "2")
                return "<div align=center><img src=\"images/state1.gif\" alt=\"审核未通过\" /></div>";
            else
                return "<div align=center><img src=\"images/state0.gif\" alt=\"未审核\" /></div>";
        }

        protected void Moveto_Click(object sender, System.EventArgs e)
        {
            if (!CheckCookie()) return;
            string ids =FNTRequest.GetString("id");
            if (ids.Trim()=="")
            {
                Alert("您未选中任何选项");
                return;
            }
                if (!Utils.IsNumericArray(ids.Split(new char[]{','})))
                {
                    Alert("信息ID不正确");
                    return;
                }
                // Sorttype 9 is the case that infomove's switch sends to the downloads table.
                Response.Redirect("infomove.aspx?sorttype=9&sortid=" + FNTRequest.GetString("sortid") + "&id=" + ids);
        }

        protected void Copy_Click(object sender, System.EventArgs e)
        {
            if (!CheckCookie()) return;
            string ids =FNTRequest.GetString("id");
            if (ids.Trim()=="")
            {
                Alert("您未选中任何选项");
                return;
            }
                if (!Utils.IsNumericArray(ids.Split(new char[]{','})))
                {
                    Alert("信息ID不正确");
                    return;
                }
                Response.Redirect("infocopy.aspx?sorttype=9&sortid=" + FNTRequest.GetString("sortid") + "&id=" + ids);
        }

        protected void Status_Click(object sender, System.EventArgs e)
        {
            if (!CheckCookie()) return;
            string ids =FNTRequest.GetString("id");
            if (ids.Trim()=="")
            {
                Alert("您未选中任何选项");
                return;
            }
                if (!Utils.IsNumericArray(ids.Split(new char[]{','})))
                {
                    Alert("信息ID不正确");
                    return;
                }
                Response.Redirect("infostatus.aspx?sorttype=9&sortid=" + FNTRequest.GetString("sortid") + "&id=" + ids);
        }
	}
}
