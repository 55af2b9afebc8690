/*
 * Lists every category (栏目) in a grid and lets the user save new display orders for them. Access
 * needs founder status or a group with AdminSort set to 1. The save handler reads each row's key
 * and its display-order text cell by cell in the same order. It then has the factory recompute the
 * category ordering and child counts, drops the cached category list, and reloads the page.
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
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
	public class sortlist : Focus.Web.UI.Pages.AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Focus.Control.DataGrid DataGrid1;
		protected Focus.Control.Button SaveTheme;

        #region 不自动生成的代码
        protected override void ShowPage()
		{
			// A group-level AdminSort of 1 grants access here as well as founder status.
			if(!isfounder && usergroupinfo.AdminSort!=1)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
				return;
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				BindData();
			}
		}

		public void BindData()
		{
			DataGrid1.TableHeaderName = "栏目列表";
			// Keying on "id" is what lets GetKeyIDArray in the save handler return category ids in
			// row order.
			DataGrid1.DataKeyField = "id";
			DataGrid1.DataSource = buildGridData();
			DataGrid1.DataBind();
		}

		private DataTable buildGridData()
		{
			DataTable sortdt = global::Focus.Factory.Sorts.GetSortTable();

			foreach(DataRow dr in sortdt.Rows)
			{
				dr["parentidlist"] = dr["parentidlist"].ToString().Trim();

				// Turns double quotes in names into single quotes, so a name like A"B is shown as
				// A'B.
				dr["sortname"] = dr["sortname"].ToString().Trim().Replace("\"","'");
			}
			return sortdt;
		}

		protected void SaveTheme_Click(object sender, System.EventArgs e)
		{
			int RecIndex=0;
			bool IsValError=false;
			// RecIndex moves in step with the key array, so key n is matched with the displayorder
			// cell of row n.
			foreach (object KeyID in DataGrid1.GetKeyIDArray())
			{
				int id = int.Parse(KeyID.ToString());
				string displayorder = DataGrid1.GetControlValue(RecIndex,"displayorder").Trim();
				
				// A non-numeric row is skipped and flagged; the other rows are still saved.
				if(!Utils.IsNumeric(displayorder))
				{
					IsValError=true;
				}
				else
				{
					global::Focus.Factory.Sorts.UpdateSortDisplayorder(id,int.Parse(displayorder));
				}
				RecIndex++;
			}
			
			// The recompute runs even when some rows failed, so valid updates take effect; the
			// cache is then cleared so readers see the new order.
			global::Focus.Factory.Sorts.SetSortSubSortCountAndDispalyorder();	//刷新所有栏目排序

			global::Focus.Cache.FocusCache.GetCacheService().RemoveObject("/Focus/SortList");

			if(IsValError)
				RegisterStartupScript("PAGE","alert('某些记录取值不正确，未能被更新！');window.location.href='sortlist.aspx';");
			else
				RegisterStartupScript("PAGE","window.location.href='sortlist.aspx';");
		}


		/// <summary>
		/// Returns a centred tick image for "1" and a cross image for any other value, null
		/// included.
		/// </summary>
		public string SystemStr(string system)
		{
			if(system=="1")
			{
				return "<div align=center><img src=\"images/icn_ok.gif\" alt=\"是\" /></div>";
			}
			else
			{
				return "<div align=center><img src=\"images/remove.jpg\" alt=\"否\" /></div>";
			}
		}
        #endregion
    }
}
