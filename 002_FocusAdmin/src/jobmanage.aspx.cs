/*
 * Lists the jobs of one sort in a paged grid and deletes the jobs chosen on the page. ShowPage
 * blocks users whose groups do not manage the sort. Page_Load binds the grid once. DelRec_Click
 * validates the comma-separated ids and removes each job's attachments before the job rows, then
 * reloads the list for the same sort.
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
	/// jobmanage 的摘要说明。
	/// </summary>
	public class jobmanage : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Focus.Control.Button DelRec;
        protected Focus.Control.DataGrid DataGrid1;

		protected override void ShowPage()
		{
			if (!isfounder && !Utils.InArray(sortid.ToString(), usergroupinfo.AdminSorts))
			{
				AddMsgLine("对不起，您没有权限。");
				SetShowClose(false);
				ShowMessage(msgbox_text, 0);
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				BindData();
			}
		}

        public void BindData()
        {
            // Paging is done by the grid over the whole result, not by the query.
            this.DataGrid1.AllowCustomPaging = false;
			string mname = DatabaseProvider.GetInstance().GetSortName(FNTRequest.GetInt("sortid",0));
			this.DataGrid1.TableHeaderName = mname;
            // The header and data both use the sortid read from the query on each call.
            this.DataGrid1.BindData(DatabaseProvider.GetInstance().JobBindStr(FNTRequest.GetInt("sortid",0)));
        }

		protected void DataGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e) 
		{
			this.DataGrid1.LoadCurrentPageIndex(e.NewPageIndex); 
		}

		protected void DelRec_Click(object sender, System.EventArgs e)
		{
			if(CheckCookie())
			{
				// The "id" value comes from the request as a comma-separated list, e.g. "3,7,12".
				string jobid = FNTRequest.GetString("id");   
				if (jobid.Trim()=="")
				{
					Alert("您未选中任何选项");
					return;
				}
				if (!Utils.IsNumericArray(jobid.Split(',')))
				{
					Alert("信息ID不正确");
				}
				else if (CheckInfoSort("jobs", jobid, sortid))
				{
					string[] jobids=jobid.Split(',');				
					for(int i=0;i<jobids.Length;i++)
					{
						string id=jobids[i];
						if(id!="")
						{
							// Attachment ids are read while the job rows still exist; the rows
							// themselves are deleted in one call afterwards.
							string attid = Jobs.GetJobAttachments(int.Parse(id));
							if(attid!="")
							{
								Attachments.DeleteAttachment(attid);
							}
						}
					}
					// One call removes all listed jobs, passing the same id string that was
					// checked.
					DatabaseProvider.GetInstance().DeleteJobs(jobid);
					RegisterStartupScript("PAGE", "window.location.href='jobmanage.aspx?sortid="+FNTRequest.GetInt("sortid",0).ToString()+"';");
				}
			}
		}
   
		/// <summary>
		/// Maps a review state to an icon: "1" approved, "2" rejected, and any other value, null
		/// included, unreviewed.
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
	}
}
