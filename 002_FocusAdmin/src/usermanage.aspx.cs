/*
 * Lists users in a custom-paged grid for founders and groups with AdminUser set to 1, and lets
 * them filter, delete selected users or pass selected ids to setbuy.aspx. The active filter lives
 * in ViewState["condition"]. It is set either on first load from the condition query value or by
 * Search_Click from the form. buildGridData and GetRecordCount both read it, so rows and total
 * stay on the same filter. Every rebinding goes through BindData.
 */
namespace  Focus.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Focus.Config;
	using Focus.Factory;
	using Focus.Data;
	using Focus.Common;
	using Focus.Entity;
	using Focus.Control;
	using Focus.Web.UI.Pages;
	using Button = Focus.Control.Button;
	using TextBox = Focus.Control.TextBox;
	using Calendar = Focus.Control.Calendar;
	using DataGrid = Focus.Control.DataGrid;

	//用户管理
	public class usermanage : AdminPage
	{
		protected HtmlHead Head1;
		protected HtmlForm form1;
		protected Panel searchtable;
		protected TextBox Username;
		protected DropDownTreeList UserGroup;
		protected TextBox Realname;
		protected HtmlInputCheckBox islike;
		protected Calendar joindateStart;
		protected Calendar joindateEnd;
		protected HtmlInputCheckBox ispostdatetime;
		protected Button Search;
		protected Button ResetSearchTable;
		protected Button DelRec;
		protected DataGrid DataGrid1;
		protected override void ShowPage()
		{
			
			if(!isfounder && usergroupinfo.AdminUser!=1)
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text,0);
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack) 
			{	
				// Defaults the join-date range to the last 30 days.
				joindateStart.SelectedDate  = DateTime.Now.AddDays(-30);
				joindateEnd.SelectedDate  = DateTime.Now;
				if (ViewState["condition"] != null)
				{
					searchtable.Visible = false;
					ResetSearchTable.Visible = true;
				}
				else 
				{
					if (FNTRequest.GetString("condition")!= "")					
					{	
						// Unescapes the query value: "~^" becomes an apostrophe and "~$" a percent
						// sign, so "name like ~$ab~$" turns into "name like %ab%".
						ViewState["condition"] = FNTRequest.GetString("condition").Replace("~^","'").Replace("~$","%");
						searchtable.Visible = false;
						ResetSearchTable.Visible = true;	
					}						
				}
				BindData();	
			}
			// Runs on every request, postbacks included, so the group tree is rebuilt each time.
			UserGroup.BuildTree(global::Focus.Factory.UserGroups.GetUserGroupTree());			
		}		

		public void BindData()
		{
			DataGrid1.TableHeaderName = "用户列表";							
			DataGrid1.DataKeyField="uid";
			DataGrid1.AllowSorting =false;
			// With custom paging the data source holds one page only, and VirtualItemCount
			// supplies the total so the grid can draw its pager.
			DataGrid1.AllowCustomPaging = true;
			DataGrid1.VirtualItemCount = GetRecordCount();
			DataGrid1.DataSource = buildGridData() ;
			DataGrid1.DataBind();
		}

		private DataTable buildGridData()
		{			
			DataTable dt = new DataTable();
			if (ViewState["condition"] == null)
			{
				// CurrentPageIndex counts from 0 while UserList takes a 1-based page, so index 0
				// requests page 1.
				dt = UserList(DataGrid1.PageSize,(DataGrid1.CurrentPageIndex+1));				
			}
			else 
			{
				dt = UserList(DataGrid1.PageSize,DataGrid1.CurrentPageIndex+1,ViewState["condition"].ToString());
			}
			return dt;
		}

		protected void DataGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			DataGrid1.CurrentPageIndex = e.NewPageIndex;
			BindData();			
		}	
		

		public DataTable UserList(int pagesize,int currentpage)
		{
			return Users.GetUserList(pagesize,currentpage);
		}

		public DataTable UserList(int pagesize,int currentpage,string condition)
		{
			return Users.GetUserList(pagesize,currentpage,condition);
		}


		private int GetRecordCount()
		{
			if (ViewState["condition"] == null)
			{
				return RecordCount();
			}
			else 
			{
				return RecordCount(ViewState["condition"].ToString());
			}
		}
		public int RecordCount()
		{
			return Users.GetUserRecordCount();
		}

		public int RecordCount(string condition)
		{
			return Users.GetUserRecordCount(condition);
		}

		protected void ResetSearchTable_Click(object sender, EventArgs e)
		{
			Response.Redirect("usermanage.aspx");
		}

		protected void Search_Click(object sender, EventArgs e)
		{
			if(CheckCookie())
			{
				bool islike = this.islike.Checked;
				bool ispostdatetime = this.ispostdatetime.Checked;
				string username = Username.Text;
				string realname = Realname.Text;
				string groupid = UserGroup.SelectedValue;
				string logdatebegin = joindateStart.SelectedDate.ToString() ;
				// The end bound is pushed one day past the chosen date before the condition is
				// built.
				string logdateend = joindateEnd.SelectedDate.AddDays(1).ToString() ;
				string condition = Users.UserGridSearchCondition(islike,ispostdatetime,username,realname,groupid,logdatebegin,logdateend);
				ViewState["condition"] = condition;
				searchtable.Visible = false;
				ResetSearchTable.Visible = true;
				// Back to the first page, since the filtered result may have fewer pages than the
				// current index.
				DataGrid1.CurrentPageIndex = 0;
				BindData();
			}
		}

		protected void DelRec_Click(object sender, EventArgs e)
		{
			if(CheckCookie())
			{
				string uids = FNTRequest.GetString("uid");
				if(uids.Trim() == "")
				{
					Alert("您未选中任何选项");
				}
				else if(!Utils.IsNumericArray(uids.Split(',')))
				{
					Alert("用户ID不正确");
				}
				else
				{
					foreach(string s in uids.Split(','))
					{
						if(s != "")
						{
							// An id is deleted only if CheckSponser allows it and it is greater
							// than 1, so uid 1 and lower are never removed.
							if(CheckSponser(Convert.ToInt32(s)))
							{
								if(Convert.ToInt32(s) > 1)
								{
									DatabaseProvider.GetInstance().DeleteUsers(Convert.ToInt32(s));
								}
							}
						}
					}
					if(config.Adminvistlog == 1)
					{
						// The log records the whole uids string, including ids that the checks
						// above skipped.
						AdminVistLogs.InsertLog(userid,username,usergroupid,grouptitle,ip,"删除用户","批量删除用户ID:"+uids);
					}
					RegisterStartupScript( "PAGE", Utils.Location( "usermanage.aspx" ) );
				}
			}
		}


		public void GoToPagerButton_Click(Object sender, EventArgs e)
		{
			BindData();
		}

		/// <summary>
		/// Returns false only when uid is the founder's id and the signed-in user is someone else,
		/// so only the founder can delete the founder account.
		/// </summary>
		private bool CheckSponser(int uid)
		{
			if(BaseConfigs.GetBaseConfig().Founderuid == uid 
				&& BaseConfigs.GetBaseConfig().Founderuid != userid)
				return false;
			else
				return true;
		}

		protected void Status_Click(object sender, EventArgs e)
		{
			if(CheckCookie())
			{
				string uids = FNTRequest.GetString("uid");
				if(uids.Trim() == "")
				{
					Alert("您未选中任何选项");
				}
				else if(!Utils.IsNumericArray(uids.Split(',')))
				{
					Alert("用户ID不正确");
				}
				else
					Response.Redirect("setbuy.aspx?id="+uids);
			}
		}			
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// Wires the grid's go-to-page button to GoToPagerButton_Click before the base OnInit
			// runs.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.DataGrid1.GoToPagerButton.Click += new System.EventHandler(this.GoToPagerButton_Click);
		}
		#endregion
	}
}
