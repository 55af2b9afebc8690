/*
 * Lists news comments in an admin grid and lets a permitted user delete them or set their review
 * status. ShowPage reads sortid from the query string and shows a no-permission message unless the
 * user is the founder, administers that sort, or has AdminComment equal to 1. BindData chooses the
 * grid's query and header from sortid and newsid. Each button handler validates the
 * comma-separated id list and repeats a permission check. It then applies its change and reloads
 * the page with the same sortid and newsid.
 */
namespace  Focus.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Focus.Config;
	using Focus.Data;
	using Focus.Common;
	using Focus.Factory;
	using Focus.Control;
	using Focus.Web.UI.Pages;
	using Button = Focus.Control.Button;
	using DataGrid = Focus.Control.DataGrid;

	//评论管理
	public class newscommentmanage : AdminPage
	{
		protected HtmlHead Head1;
		protected HtmlForm form1;
		/// <summary>
		/// Query value, 0 when absent; used in the access check, the grid query and the action
		/// handlers' permission check and redirect.
		/// </summary>
		public int sortid;
		protected Button DelRec;
		protected Button SetAvailable;
		protected Button SetUnAvailable;
		protected DataGrid DataGrid1;

		protected override void ShowPage()
		{
			
			sortid = FNTRequest.GetInt("sortid", 0);
			// Any one of the three conditions is enough to be let through.
			if(!isfounder && !Utils.InArray(sortid.ToString(),usergroupinfo.AdminSorts) && usergroupinfo.AdminComment!=1)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The grid is bound only on the first request; after a successful action the
			// registered location script reloads the page, which binds it again.
			if (!Page.IsPostBack) 
			{	
				BindData();
			}
		}

		public void BindData()
		{
			DataGrid1.AllowCustomPaging = false;
			string title ="";

			int newsid = FNTRequest.GetInt("newsid", 0);
			// A newsid without a sortid falls to the all-comments branch: newsid=5, sortid=0 lists
			// every comment.
			if(newsid != 0 && sortid != 0)
			{
				title = "栏目："+DatabaseProvider.GetInstance().GetSortName(sortid) +"，主题："+DatabaseProvider.GetInstance().GetNewsTitle(newsid)+"的评论";
				DataGrid1.TableHeaderName = title;
				DataGrid1.BindData(DatabaseProvider.GetInstance().NewsCommentBindStr(newsid));
			}
			else if(newsid == 0 && sortid != 0)
			{
				title = "栏目："+DatabaseProvider.GetInstance().GetSortName(sortid) +"的评论";
				DataGrid1.TableHeaderName = title;
				DataGrid1.BindData(DatabaseProvider.GetInstance().NewsCommentSortBindStr(sortid));
			}
			else
			{
				title = "全部评论";
				DataGrid1.TableHeaderName = title;
				DataGrid1.BindData(DatabaseProvider.GetInstance().NewsCommentBindStr());
			}
		}
		
		protected void DataGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
		}

		protected void DelRec_Click(object sender, EventArgs e)
		{
			if(CheckCookie())
			{
				// Holds the selected ids as a comma-separated list such as "3,7,12"; each part
				// must be numeric before anything changes.
				string id = FNTRequest.GetString("id");
				if(id.Trim() == "")
				{
					Alert("您未选中任何选项");
				}
					
				else if(!Utils.IsNumericArray(id.Split(',')))
				{
					Alert("信息ID不正确");
				}
				else if (usergroupinfo.AdminComment == 1 || CheckInfoSort("newscomments", id, sortid))
				{
					// Users with AdminComment 1 may act on any comment; others pass only if
					// CheckInfoSort accepts the ids for this sortid.
					NewsComments.DeleteNewsComment(id);
					RegisterStartupScript( "PAGE", Utils.Location( "newscommentmanage.aspx?sortid="+sortid+"&newsid="+FNTRequest.GetString("newsid") ) );
				}
			
			}

		}

		public string StateStr(string state)
		{
			string result;
			// Status "1" shows state2.gif (approved), "2" shows state1.gif (not approved), and any
			// other value, including null, shows state0.gif (unreviewed).
			if(state == "1")
				result = "<div align=center><img src=\"images/state2.gif\" alt=\"审核通过\" /></div>";
			else if (state == "2")
				result = "<div align=center><img src=\"images/state1.gif\" alt=\"审核未通过\" /></div>";
			else
				result = "<div align=center><img src=\"images/state0.gif\" alt=\"未审核\" /></div>";
			return result;
		}

		protected void SetAvailable_Click(object sender, EventArgs e)
		{
			if(CheckCookie())
			{
				string commentid = FNTRequest.GetString("id");
				if(commentid.Trim() == "")
				{
					Alert("您未选中任何选项");
				}
					
				else if(!Utils.IsNumericArray(commentid.Split(',')))
				{
					Alert("信息ID不正确");
				}
				else if (usergroupinfo.AdminComment == 1 || CheckInfoSort("newscomments", commentid, sortid))
				{
					// Status 1 is shown by StateStr as approved.
					DatabaseProvider.GetInstance().UpdateNewsCommnetStatus(commentid,1);
					RegisterStartupScript( "PAGE", Utils.Location( "newscommentmanage.aspx?sortid="+sortid+"&newsid="+FNTRequest.GetString("newsid") ) );
				}
			}

		}

		protected void SetUnAvailable_Click(object sender, EventArgs e)
		{
			if(CheckCookie())
			{
				string commentid = FNTRequest.GetString("id");
				if(commentid.Trim() == "")
				{
					Alert("您未选中任何选项");
				}
					
				else if(!Utils.IsNumericArray(commentid.Split(',')))
				{
					Alert("信息ID不正确");
				}
				else if (usergroupinfo.AdminComment == 1 || CheckInfoSort("newscomments", commentid, sortid))
				{
					// Status 0 is shown by StateStr as unreviewed, not with the status-2 icon.
					DatabaseProvider.GetInstance().UpdateNewsCommnetStatus(commentid,0);
					RegisterStartupScript( "PAGE", Utils.Location( "newscommentmanage.aspx?sortid="+sortid+"&newsid="+FNTRequest.GetString("newsid") ) );
				}
			}

		}
		
	}
}
