/*
 * Shows one sortid's advertisement records in an editable grid and applies bulk actions to them.
 * ShowPage reads sortid from the request and shows a no-permission message unless the user is
 * founder or sortid is listed in the group's AdminSorts. On first load BindData fills the grid for
 * that sortid. Saving writes edited display order and title back row by row, and deleting removes
 * each record's attachments before the records. Move, copy and status only validate the selection
 * and redirect to shared pages with sorttype=6. Save and delete both clear the "/Focus/AdvsList"
 * cache entry.
 */
using System;
using System.Web;
using System.Data;
using Focus.Common;
using Focus.Data;
using Focus.Config;
using Focus.Factory;
using Focus.Entity;
using Focus.Control;
using Focus.Cache;
using System.Web.UI.WebControls;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
public class advsmanage : AdminPage
{
	protected System.Web.UI.HtmlControls.HtmlForm form1;
	protected Focus.Control.Button DelRec;
	protected Focus.Control.Button Copy;
	protected Focus.Control.Button Moveto;
	protected Focus.Control.Button Status;
	protected Focus.Control.DataGrid DataGrid1;
	protected Focus.Control.Button SaveFriend;	
	/// <summary>
	/// Defaults to 0 until ShowPage reads it; BindData, CheckInfoSort and every redirect URL use
	/// this value.
	/// </summary>
	public int sortid=0;
	
	protected override void ShowPage()
	{
		// A missing or non-numeric sortid yields 0, which then has to pass the same permission
		// check as any other value.
		sortid = FNTRequest.GetInt("sortid", 0);
		//是否有信息管理的权限
		if ( !isfounder && !Utils.InArray(sortid.ToString(),usergroupinfo.AdminSorts))
		{
			this.AddMsgLine("对不起，您没有权限。");
			this.SetShowClose(false);
			this.ShowMessage(msgbox_text);	
		}
			
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		if ( !this.Page.IsPostBack ) 
		{

			BindData();

		}

	}

	public void BindData()
	{
		this.DataGrid1.AllowCustomPaging = false;
		
		DataGrid1.TableHeaderName = DatabaseProvider.GetInstance().GetSortName(sortid);

		// Heading and rows both come from sortid, so a 0 left here binds whatever the provider
		// returns for sort 0.
		DataGrid1.BindData(DatabaseProvider.GetInstance().GetSortAdvs(sortid));
	}

	protected void Sort_Grid(Object sender, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
	{
		this.DataGrid1.Sort = e.SortExpression.ToString();
	}

    protected void DataGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
	{
		this.DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
	}


	protected void SaveFriend_Click(object sender, System.EventArgs e)
	{
        int nIndex = 0;
		bool isnullinfo = false;
        // Keys and rows are matched by position: nIndex counts the rows, so the n-th key goes with
        // the n-th row's displayorder and title boxes.
        foreach (object keyID in DataGrid1.GetKeyIDArray())
		{
			// int.Parse throws if a key is not numeric; the key is passed as the first argument of
			// UpdateAdvs.
			int showorder = int.Parse(keyID.ToString());

			int displayorder;
			bool ovok = int.TryParse(DataGrid1.GetControlValue(nIndex, "displayorder"), out displayorder);

			string title = DataGrid1.GetControlValue(nIndex, "title").Trim();

			// A bad row is skipped, not the whole save. For example, a displayorder of "abc" fails
			// TryParse, so that row is not written and the flag is set, but later rows are still
			// updated.
			if(title=="" || !ovok)
				isnullinfo = true;
			else
			{
				DatabaseProvider.GetInstance().UpdateAdvs(showorder, displayorder, title);
			}
			nIndex ++;
		}

		// The cache is cleared after the loop even when no row was written.
		FocusCache.GetCacheService().RemoveObject("/Focus/AdvsList");
   
		// Both branches reload the page with the same sortid; the alert comes first only if any
		// row was skipped.
		if(isnullinfo==true)
			RegisterStartupScript("PAGE", "alert('某些信息不完整，未能更新！');" + Utils.Location("advsmanage.aspx?sortid="+sortid));
		else 
			RegisterStartupScript("PAGE", Utils.Location("advsmanage.aspx?sortid="+sortid));

	}

	
	/// <summary>
	/// Only data rows are styled. The boxes are found by cell position (2 for display order, 4 for
	/// title), so moving a grid column breaks the TextBox cast.
	/// </summary>
	private void DataGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
	{
		if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))  
		{			   
			System.Web.UI.WebControls.TextBox displayorder = (System.Web.UI.WebControls.TextBox)e.Item.Cells[2].Controls[0];
			displayorder.Attributes.Add("maxlength", "6");
			displayorder.Width = Unit.Pixel(40);
	
			System.Web.UI.WebControls.TextBox title = (System.Web.UI.WebControls.TextBox)e.Item.Cells[4].Controls[0];
			title.Attributes.Add("maxlength", "100");
			title.Width = Unit.Pixel(80);
		}

	}

	private void DelRec_Click(object sender, System.EventArgs e)
	{
	    // Selected ids arrive as one comma-separated "selid" form value and are only acted on when
	    // CheckCookie passes.
	    if ( this.CheckCookie() )
		{
			string selid = FNTRequest.GetString("selid");

			if ( selid.Trim()=="" )
			{
				this.Alert("您未选中任何选项");
				return;

			}
			if ( !Utils.IsNumericArray(selid.Split(',')) )
			{
				this.Alert("信息ID不正确");
				return;
			}

			// The ids must also pass CheckInfoSort against the "advertisements" table for this
			// sortid; if not, the method returns without deleting.
			if ( !CheckInfoSort("advertisements", selid, sortid) ) return;
			string[] myarray=selid.Split(',');
			string eachid;
			string delfiles;
			for(int i=0;i<myarray.Length;i++)
			{
				eachid=myarray[i];
				// Empty entries, such as one left by a trailing comma, are skipped; the attachment
				// lookup runs while the record still exists.
				if(eachid!="")
				{
					//删除附件
					delfiles=Advss.GetAdvsAttachments(int.Parse(eachid));
					if(delfiles!="")
					{					
						Attachments.DeleteAttachment(delfiles);
					}
				}

			}

			// The cache is cleared and the page reloaded only when DeleteAdvs reports success.
			if ( Advss.DeleteAdvs(selid) )
			{
				FocusCache.GetCacheService().RemoveObject("/Focus/AdvsList");

				RegisterStartupScript("PAGE", Utils.Location("advsmanage.aspx?sortid="+sortid));
			}
			else
			{
				this.Alert("删除失败，无法更新数据库。");
			}
		}
	}

	public string ShowParameters(string state)
	{

		// "files" gives the file label; any other value gives the code label.
		if(state == "files"  )
			return "文件";
        else
            return "代码";
	}

	public string StateAllowDatetime(string state)
	{
		if( state == "1" )
			return "是";
        else 
            return "否";
	}

	public string StateStr(string state)
	{
		// "1" and "2" get their own icons; any other value, including null, shows the third icon.
		if( state == "1" )
			return "<div align=center><img src=\"images/state2.gif\" alt=\"审核通过\" /></div>";
		else if(state == "2")
			return "<div align=center><img src=\"images/state1.gif\" alt=\"审核未通过\" /></div>";
        else
            return "<div align=center><img src=\"images/state0.gif\" alt=\"未审核\" /></div>";
	}

	protected void Moveto_Click(object sender, System.EventArgs e)
	{
	    if ( this.CheckCookie() )
		{
			string selid = FNTRequest.GetString("selid");

			if ( selid.Trim()=="" )
			{
				this.Alert("您未选中任何选项");
				return;

			}
			if ( !Utils.IsNumericArray(selid.Split(',')) )
			{
				this.Alert("信息ID不正确");
				return;
			}

			// The validated id list is passed unchanged in the "id" query value.
			Response.Redirect("infomove.aspx?sorttype=6&sortid="+sortid.ToString()+"&id="+selid);
				

		}

	}

	protected void Copy_Click(object sender, System.EventArgs e)
	{
	    if ( this.CheckCookie() )
		{
			string selid = FNTRequest.GetString("selid");

			if ( selid.Trim()=="" )
			{
				this.Alert("您未选中任何选项");
				return;

			}
			if ( !Utils.IsNumericArray(selid.Split(',')) )
			{
				this.Alert("信息ID不正确");
				return;
			}

			Response.Redirect("infocopy.aspx?sorttype=6&sortid="+sortid.ToString()+"&id="+selid);
				

		}
	}
	protected void Status_Click(object sender, System.EventArgs e)
	{
	    if ( this.CheckCookie() )
		{
			string selid = FNTRequest.GetString("selid");

			if ( selid.Trim()=="" )
			{
				this.Alert("您未选中任何选项");
				return;

			}
			if ( !Utils.IsNumericArray(selid.Split(',')) )
			{
				this.Alert("信息ID不正确");
				return;
			}

			Response.Redirect("infostatus.aspx?sorttype=6&sortid="+sortid.ToString()+"&id="+selid);
				

		}
	}
	#region Web 窗体设计器生成的代码
	/// <summary>
	/// Handlers are wired in InitializeComponent before base.OnInit runs.
	/// </summary>
	override protected void OnInit(EventArgs e)
	{
		//
		// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
		//
		InitializeComponent();
		base.OnInit(e);
	}
		
	/// <summary>
	/// 设计器支持所需的方法 - 不要使用代码编辑器修改
	/// 此方法的内容。
	/// </summary>
	private void InitializeComponent()
	{    
		this.DelRec.Click += new System.EventHandler(this.DelRec_Click);
		this.Copy.Click += new System.EventHandler(this.Copy_Click);
		this.Moveto.Click += new System.EventHandler(this.Moveto_Click);
		this.Status.Click += new System.EventHandler(this.Status_Click);
		this.SaveFriend.Click += new System.EventHandler(this.SaveFriend_Click);
		this.DataGrid1.ItemDataBound += new DataGridItemEventHandler(this.DataGrid_ItemDataBound);
		this.Load += new System.EventHandler(this.Page_Load);
		this.DataGrid1.ColumnSpan=10;
	}
	#endregion
}
}
