/*
 * Lists orders, either all of them or one product's when a nonzero "pid" is given, and deletes
 * selected orders. ShowPage refuses access unless the user is founder or sortid is in the group's
 * AdminSorts. BindData chooses both the heading and the query from pid. Deletion reads
 * comma-separated ids from "id", checks them with CheckInfoSort against "orders", deletes them and
 * reloads with the same pid.
 */
using System;
using System.Web;
using System.Data;
using Focus.Common;
using Focus.Data;
using Focus.Control;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
public class ordermanage : AdminPage
{

  
	public int sortid=0;

	protected System.Web.UI.HtmlControls.HtmlHead Head1;

	protected System.Web.UI.HtmlControls.HtmlForm form1;

	protected Focus.Control.Button DelRec;

	protected Focus.Control.DataGrid DataGrid1;

	protected override void ShowPage()
	{
		sortid = FNTRequest.GetInt("sortid", 0);
		//是否有信息管理的权限
		if ( !isfounder && !Utils.InArray(sortid.ToString(),usergroupinfo.AdminSorts ))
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
		string pn="";

		int pid = FNTRequest.GetInt("pid", 0);


		// pid 0 (absent or non-numeric) selects the all-orders heading and the parameterless
		// OrderBindStr.
		if(pid!=0)
		{
			pn="订单："+DatabaseProvider.GetInstance().GetProductName(pid);

		   
			DataGrid1.TableHeaderName = pn;
	
			DataGrid1.BindData(DatabaseProvider.GetInstance().OrderBindStr(pid));
		}
		else
		{
			pn="全部订单";

		   
			DataGrid1.TableHeaderName = pn;
	
			DataGrid1.BindData(DatabaseProvider.GetInstance().OrderBindStr());

		}
	}

    protected void DataGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
	{
		this.DataGrid1.LoadCurrentPageIndex(e.NewPageIndex);
	}

	protected void DelRec_Click(object sender, System.EventArgs e)
	{
	    if ( this.CheckCookie() )
		{
			// Unlike the advertisement page, the selection is read from the "id" field.
			string selid = FNTRequest.GetString("id");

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

			if ( !CheckInfoSort("orders", selid, sortid) ) return;
			 // The result of DeleteOrder is not checked, so the reload below runs either way.
			 DatabaseProvider.GetInstance().DeleteOrder(selid);
				
			RegisterStartupScript("PAGE", "window.location.href='ordermanage.aspx?pid="+FNTRequest.GetInt("pid", 0).ToString()+"';");
		}
	}

	
	/// <summary>
	/// "1" and "2" get their own icons; any other value falls through to the third one.
	/// </summary>
	public string StateStr(string state)
	{
		if( state == "1" )
			return "<div align=center><img src=\"images/state2.gif\" alt=\"确认\" /></div>";
		else if(state == "2")
			return "<div align=center><img src=\"images/state1.gif\" alt=\"取消\" /></div>";
        else
            return "<div align=center><img src=\"images/state0.gif\" alt=\"预定\" /></div>";
	}


}
}
