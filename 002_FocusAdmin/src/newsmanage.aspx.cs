/*
 * Lists the news of one sort in an admin grid and runs batch actions on the items ticked in it.
 * ShowPage reads sortid and refuses users whose group lacks that sort. BindData fills the grid on
 * first load: founders and groups with AllowState 1 see every item, other users only the list
 * built with their userid. Each button reads a comma-separated id list from the request and checks
 * it. Delete removes attachments and then the news, while move, copy and status send the ids on to
 * other pages. StateStr, ImgNewsStr and IndexStr return HTML for grid columns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Entity;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Cache;
using Focus.Web.UI;
using Focus.Web.UI.WebControls;
using Focus.Control;

namespace Focus.Admin
{
	public class newsmanage : Focus.Web.UI.Pages.AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Focus.Control.Button DelRec;
		protected Focus.Control.Button Copy;
		protected Focus.Control.Button Moveto;
		protected Focus.Control.Button Status;
		protected Focus.Control.DataGrid DataGrid1;
		public int sortid;

		protected override  void ShowPage()
		{
			sortid = FNTRequest.GetInt("sortid", 0);
			if (!isfounder && (!Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts)) )
			{
			  	this.AddMsgLine("对不起，您没有权限。");
				this.SetShowClose(false);
		       	this.ShowMessage(msgbox_text);
				return;
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (! this.Page.IsPostBack)
			{
				// Only AllowState 0 disables the status button here, whereas the reply page
				// disables review for anything other than 1.
				if ((! isfounder) && usergroupinfo.AllowState==0)
				{
					Status.Enabled = false;
				}
				BindData();
			}
		}

		public void BindData()
		{
			DataGrid1.AllowCustomPaging = false;
			string strSortName = DatabaseProvider.GetInstance().GetSortName(sortid);
			DataGrid1.TableHeaderName = strSortName;
			// Users outside these groups get the query built with their own userid.
			if (isfounder || (usergroupinfo.AllowState==1) )
				DataGrid1.BindData(DatabaseProvider.GetInstance().NewsBindStr(sortid));
			else
				DataGrid1.BindData(DatabaseProvider.GetInstance().NewsBindStr(sortid, userid));
		}   

		protected void DataGrid_PageIndexChanged(Object source, DataGridPageChangedEventArgs e)
		{
			DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
		}

		protected void DelRec_Click(object sender, EventArgs e)
		{
			if (CheckCookie())
			{
				// The "id" value holds the ticked rows as a comma-separated list such as "3,7,12".
				string	strId = FNTRequest.GetString("id") ;

				if (strId.Trim()=="")
					Alert("您未选中任何选项");
				else
				{
					// Deletion goes ahead only if every piece is numeric and CheckInfoSort accepts
					// the ids for the "news" table and this sortid.
					if (!Utils.IsNumericArray(strId.Split(',')))
						Alert("信息ID不正确");
					else if (CheckInfoSort("news", strId, sortid))
					{
						//执行删除附件操作
						string []s=strId.Split(',');
						string tmps;
						string attid;
						foreach(string str in s)
						{
							tmps=str;
							// Empty pieces are skipped so int.Parse only sees filled entries.
							if (tmps!="")
							{
								// Attachment ids are looked up per news id before DeleteNews
								// removes the rows.
								attid= global::Focus.Factory.NewsFactory.GetNewsAttachments(int.Parse(tmps));
								if (attid!="") global::Focus.Factory.Attachments.DeleteAttachment(attid);
							}
						}
						global::Focus.Factory.NewsFactory.DeleteNews(strId);  

						// Reloads the list for the same sort after deleting.
						RegisterStartupScript( "PAGE", Utils.Location("newsmanage.aspx?sortid="+ sortid )); 
					}
				}
			}
		}

		public  string StateStr(string state,string auditer,string auditdatetime)
		{
			// "1" gives the passed icon and "2" the failed one, each with the auditor and time in
			// the tooltip split by &#13 line breaks; any other value, "0" included, shows the
			// unaudited icon.
			if( state=="1" )
				return "<div align=center><img src=\"images/state2.gif\" alt=\"审核通过&#13审核者："+auditer.Trim()+"&#13审核时间："+auditdatetime+"\" /></div>";
			else if( state=="2" )
				return "<div align=center><img src=\"images/state1.gif\" alt=\"审核未通过&#13审核者："+auditer.Trim()+"&#13审核时间："+auditdatetime+"\" /></div>";
			else
				return "<div align=center><img src=\"images/state0.gif\" alt=\"未审核\" /></div>";
		}

		public  string ImgNewsStr(string imagenew)
		{
			// Returns the picture-news icon only for "1"; any other value gives an empty cell.
			if( imagenew=="1" )
				return "<img src=\"images/img.gif\" alt=\"图片新闻\" align=\"absmiddle\" />";
			else
				return "";
		}

		public  string IndexStr(string firstindex)
		{
			if( firstindex=="1" )
				return "<img src=\"images/jian.gif\" alt=\"推荐新闻\" align=\"absmiddle\" />";
			else
				return "";
		}

		protected void Moveto_Click(object sender, EventArgs e)
		{
			if (CheckCookie())
			{
				string	strId = FNTRequest.GetString("id") ;
				if (strId.Trim()=="")
					Alert("您未选中任何选项");
				else
				{
					// sorttype=1 is sent with the ids to the move, copy and status pages.
					if (!Utils.IsNumericArray(strId.Split(',')))
						Alert("信息ID不正确");
					else
						Response.Redirect("infomove.aspx?sorttype=1&sortid="+sortid+"&id="+strId);
				}
			}
		}
		protected void Copy_Click(object sender, EventArgs e)
		{
			if (CheckCookie())
			{
				string	strId = FNTRequest.GetString("id") ;
				if (strId.Trim()=="")
					Alert("您未选中任何选项");
				else
				{
					if (!Utils.IsNumericArray(strId.Split(',')))
						Alert("信息ID不正确");
					else
						Response.Redirect("infocopy.aspx?sorttype=1&sortid="+sortid+"&id="+strId);
				}
			}
		}
		protected void Status_Click(object sender, EventArgs e)
		{
			if (CheckCookie())
			{
				string	strId = FNTRequest.GetString("id") ;
				if (strId.Trim()=="")
					Alert("您未选中任何选项");
				else
				{
					if (!Utils.IsNumericArray(strId.Split(',')))
						Alert("信息ID不正确");
					else
						Response.Redirect("infostatus.aspx?sorttype=1&sortid="+sortid+"&id="+strId);
				}
			}
		}
	}
}
