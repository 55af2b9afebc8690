/*
 * Shows the poll (vote) records of one category in a pageable, sortable grid. The category comes
 * from the "sortid" query value, which defaults to 0 when it is missing. Access needs founder
 * status or that category id in the group's AdminSorts list. Binding takes the grid title and the
 * poll query from the database provider for that same id.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Focus.Common;
using Focus.Data;
using Focus.Factory;

namespace Focus.Admin
{
	public class votemanage : Focus.Web.UI.Pages.AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Focus.Control.Button DelRec;
		protected Focus.Control.Button Copy;
		protected Focus.Control.Button Moveto;
		protected Focus.Control.Button Status;
		protected Focus.Control.DataGrid DataGrid1;
		public int sortid;

        #region 不自动生成的代码

        protected override void ShowPage()
		{
			// The category id is kept in a public field, so the page markup can also read it.
			sortid = FNTRequest.GetInt("sortid",0);
			
			// The membership test compares the id as a string against the group's AdminSorts list.
			if(!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
                ShowMessage(msgbox_text, (byte)0);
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
			DataGrid1.AllowCustomPaging = false;
			// The request value is read again here instead of the sortid field, so binding does
			// not depend on ShowPage having run first.
			DataGrid1.TableHeaderName = DatabaseProvider.GetInstance().GetSortName(FNTRequest.GetInt("sortid",0));
			DataGrid1.BindData(DatabaseProvider.GetInstance().GetPollSQL(FNTRequest.GetInt("sortid",0)));
		}

		protected void Sort_Grid(object sender, DataGridSortCommandEventArgs e)
        {
			//将排序表达式存储到DataGrid1.Sort属性中。
			DataGrid1.Sort = e.SortExpression.ToString();
		}

		protected void DataGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			// 设置当前页的索引
			DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
		}

		/// <summary>
		/// Maps state "1" to approved, "2" to rejected, and anything else (null included) to not
		/// yet reviewed.
		/// </summary>
		public string StateStr(string state)
		{
			if(state=="1")
			{
				return "<div align=center><img src=\"images/state2.gif\" alt=\"审核通过\" /></div>";
			}
			else if(state=="2")
			{
				return "<div align=center><img src=\"images/state1.gif\" alt=\"审核未通过\" /></div>";
			}
			else
			{
				return "<div align=center><img src=\"images/state0.gif\" alt=\"未审核\" /></div>";
			}
		}
        #endregion
    }
}
