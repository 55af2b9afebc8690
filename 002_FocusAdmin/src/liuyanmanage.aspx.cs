/*
 * Lists the guestbook messages of one sort in a paged grid and deletes selected ones. ShowPage
 * reads the sort and blocks users whose groups do not manage it. Page_Load binds the grid once,
 * using that sort for the header and query. DelRec_Click deletes only when the comma-separated ids
 * are non-empty, numeric and pass the sort check, and reloads the list in every case.
 */
using System;
using System.Data;
using Focus.Common;
using Focus.Entity;
using Focus.Data;
using Focus.Factory;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// liuyanmanage 的摘要说明。
	/// </summary>
	public class liuyanmanage : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.DataGrid DataGrid1;

        public int sortid = 0;

		#region 显示页面
		protected override void ShowPage()
		{
			sortid = FNTRequest.GetInt("sortid", 0);
			if(!this.isfounder && !Utils.InArray(sortid.ToString(),this.usergroupinfo.AdminSorts))
			{
				AddMsgLine("对不起，您没有权限。");
				this.SetShowClose(false);
				this.ShowMessage(this.msgbox_text, 0);
			}				
		}
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				BindData();
			}
		}

        public void BindData()
        {
            this.DataGrid1.AllowCustomPaging = false;
            string mname = DatabaseProvider.GetInstance().GetSortName(sortid);
            this.DataGrid1.TableHeaderName = mname;
            // The sort id is passed as text to build the message list query.
            this.DataGrid1.BindData(DatabaseProvider.GetInstance().LiuyanBindStr(sortid.ToString()));
        }

		protected void DataGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e) 
		{
			this.DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);          
		}

		protected void DelRec_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				string liuyanid=FNTRequest.GetString("id");
				// Invalid or empty selections are skipped without any alert, so the page simply
				// reloads.
				if(liuyanid.Trim()!="" && Utils.IsNumericArray(liuyanid.Split(',')) && CheckInfoSort("liuyans", liuyanid, sortid))
				{
					DatabaseProvider.GetInstance().DeleteLiuyan(liuyanid);
				}
				// The redirect runs whether or not anything was deleted.
				RegisterStartupScript("PAGE", "window.location.href='liuyanmanage.aspx?sortid="+sortid.ToString()+"';");
			}
		}
   
		/// <summary>
		/// Maps a state to an icon: "1" and "2" get their own images, and any other value gets the
		/// default one.
		/// </summary>
		public string BoolStr(string state)
		{
			if(state=="1")
			{
				return "<div align=center><img src=images/state2.gif /></div>";
			}
			else if(state=="2")
			{
				return "<div align=center><img src=images/state1.gif /></div>";
			}
			else
			{
				return "<div align=center><img src=images/state0.gif /></div>"; 
			}
		}
	}
}
