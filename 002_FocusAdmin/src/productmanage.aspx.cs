/*
 * Lists the products of one sort in a grid and handles bulk delete, move, copy and status actions
 * on the selected rows. ShowPage reads sortid from the query and admits founders or users whose
 * AdminSorts include that sort. BindData uses the same sortid to title and fill the grid. Each
 * action button reads the comma-separated id field and rejects an empty or non-numeric list. It
 * then either deletes the rows in place or redirects to a shared info page with sorttype=2.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Focus.Common;
using Focus.Data;
using Focus.Web.UI.Pages;
using Focus.Factory;

namespace Focus.Admin
{
	/// <summary>
	/// 商城管理页
	/// </summary>
	public class productmanage : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		
		protected Focus.Control.Button DelRec;
		protected Focus.Control.Button Copy;
		protected Focus.Control.Button Moveto;
		protected Focus.Control.Button Status;
		
		protected Focus.Control.DataGrid DataGrid1;


		/// <summary>
		/// Set in ShowPage, then used for binding, for the sort check on delete and in the redirect
		/// targets.
		/// </summary>
		public int sortid; 

		#region 页面初始化,Load
		protected override void ShowPage()
		{
			sortid = FNTRequest.GetInt("sortid",0);
			if (!isfounder&&!Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //判断是否第一次被加载
            if(!this.Page.IsPostBack)
            {
				BindData();
			}
		}
		#endregion

		#region 加载页面绑定数据
		///<summary>
		///用于绑定数据
		///</summary>
		public void BindData() 
		{
			//是否允许自定义分页
			this.DataGrid1.AllowCustomPaging = false;

			string sortname = DatabaseProvider.GetInstance().GetSortName(sortid);
			this.DataGrid1.TableHeaderName = sortname;

			this.DataGrid1.BindData(DatabaseProvider.GetInstance().ProductBindStr(sortid));
		}

		#region  DataGrid1_PageIndexChanged(DataGrid分页管理)//
		/// <summary>
		/// 分页管理
		/// </summary>
		protected void DataGrid_PageIndexChanged(object source , DataGridPageChangedEventArgs e)
		{
			this.DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
		}
		#endregion

		#endregion

		protected void DelRec_Click(object sender, System.EventArgs e)
		{
			if (CheckCookie())
			{
				string ids = FNTRequest.GetString("id");
				if(ids.Trim() == "")
				{
                    Alert("您未选中任何选项");
                }
                else if (!Utils.IsNumericArray(ids.Split(',')))
                {
                    Alert("信息ID不正确");
                }
                else if (CheckInfoSort("products", ids, sortid))
                {
					// Deletion runs only when CheckInfoSort passes for the id list and sortid.
					// Each product's attachments are removed first, one id at a time, and empty
					// entries such as the one after the trailing comma in "3,7," are skipped. All
					// product rows are then deleted in a single call.
					foreach(string id in ids.Split(','))
					{
						if(id != "")
						{
							string attachment = Products.GetProductAttachments(int.Parse(id));
							if(attachment!="")
								Attachments.DeleteAttachment(attachment);
						}
					}
					Products.DeleteProducts(ids); 
					// Reloads the list for the same sort after deleting.
					RegisterStartupScript("PAGE", Utils.Location("productmanage.aspx?sortid=" + sortid.ToString()));
				}
			}
		}

		/// <summary>
		/// Maps the state column to an icon: "1" approved, "2" rejected, and anything else,
		/// including empty, not yet reviewed.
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

		/// <summary>
		/// Returns the recommended icon only for "1"; any other value gives an empty string, so
		/// nothing is rendered.
		/// </summary>
		public string IndexStr(string firstindex)
		{
			if(firstindex=="1")
			{
				return "<img src=\"images/jian.gif\" alt=\"推荐项目\" align=\"absmiddle\" />";
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Move, Copy and Status share the same checks and pass the validated id list and sortid on
		/// to their own pages.
		/// </summary>
		protected void Moveto_Click(object sender, System.EventArgs e)
		{
			if (CheckCookie())
			{
				string ids = FNTRequest.GetString("id");
                if (ids.Trim() == "")
                {
                    Alert("您未选中任何选项");
                }
                else if (!Utils.IsNumericArray(ids.Split(',')))
                {
                    Alert("信息ID不正确");
                }
                else Response.Redirect("infomove.aspx?sorttype=2&sortid=" + sortid.ToString() + "&id=" + ids);
            }
		}

		protected void Copy_Click(object sender, System.EventArgs e)
		{
			if (CheckCookie())
			{
				string ids = FNTRequest.GetString("id");
                if (ids.Trim() == "")
                {
                    Alert("您未选中任何选项");
                }
                else if (!Utils.IsNumericArray(ids.Split(',')))
                {
                    Alert("信息ID不正确");
                }
                else Response.Redirect("infocopy.aspx?sorttype=2&sortid=" + sortid.ToString() + "&id=" + ids);
            }
		}

		protected void Status_Click(object sender, System.EventArgs e)
		{
			if (CheckCookie())
			{
				string ids = FNTRequest.GetString("id");
                if (ids.Trim() == "")
                {
                    Alert("您未选中任何选项");
                }
                else if (!Utils.IsNumericArray(ids.Split(',')))
                {
                    Alert("信息ID不正确");
                }
                else Response.Redirect("infostatus.aspx?sorttype=2&sortid=" + sortid.ToString() + "&id=" + ids);
            }
		}
	}
}
