/*
 * Builds the admin navigation tree from the sort table. Page_Load loads the table once, keeps it
 * in ViewState and starts AddTree with the top-level rows. AddTree adds one node per permitted row
 * and recurses into that row's children. A row is shown only if its id is in the user group's
 * AdminSorts or the group id is 2, and a hidden row hides its whole subtree. ShowPage sets the
 * title and records this page in the LeftUrl cookie.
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
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
	/// <summary>
	/// 管理页菜单
	/// </summary>
	public class leftmenu : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.TreeView TreeView1;


		#region 页面初始化,Load
		protected override void ShowPage()
		{
			pagetitle = "站点栏目";
			Logins.WriteCookie("LeftUrl",pagename);
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //判断是否第一次被加载
            if(!this.Page.IsPostBack)
            {
				DataTable dt = Sorts.GetSortTable();
				this.ViewState["dt"] = dt;
				AddTree(0,dt.Select("layer=0 AND [parentid]=0"),null);
			}
		}
		#endregion

		private void AddTree(int layer,DataRow[] drs,TreeNode parentNode)
		{
			// Reads the table stored by Page_Load, so every recursive call selects child rows from
			// the same data.
			DataTable dt=(DataTable)this.ViewState["dt"];
			if(layer==0)
			{
				for(int i=0;i<drs.Length;i++)
				{
					if(Utils.InArray(drs[i]["id"].ToString(), usergroupinfo.AdminSorts)||usergroupid==2)
					{
						TreeNode RootNode = new TreeNode();
						RootNode.Text = drs[i]["sortname"].ToString();
						// A properties value of 0 marks a plain link node that opens in the main
						// frame, preferring otherurl over managepage?sortid=id; any other value
						// gives a node whose link toggles its branch in the client tree.
						if(Convert.ToInt32(drs[i]["properties"].ToString()) == 0)
						{
							if (drs[i]["otherurl"].ToString().Trim() != "")
							{
								RootNode.NavigateUrl = drs[i]["otherurl"].ToString(); 
							}
							else
							{
								RootNode.NavigateUrl = drs[i]["managepage"].ToString() + "?sortid="+ drs[i]["id"].ToString();
							}
							RootNode.ImageUrl="images/folder.gif";
							RootNode.Target = "main";
						}
						else
						{
							// The toggle's last argument is "r" for the first root row, "l" for
							// the row whose index equals the parent's sort count minus one, and
							// "t" otherwise.
							string str="t";
							if(i==0)
							{
								str="r";
							}
							else if(i>0&&i==Sorts.GetSortCount(Convert.ToInt32(drs[i]["parentid"].ToString()))-1)
							{
								str="l";
							}
							// The client node index is displayorder minus one, so displayorder 3
							// yields TreeView1n2 and TreeView1n2Nodes.
							RootNode.NavigateUrl = "javascript:TreeView_ToggleNode(TreeView1_Data," + Convert.ToString(int.Parse(drs[i]["displayorder"].ToString())-1) + "" +
								",TreeView1n" + Convert.ToString(int.Parse(drs[i]["displayorder"].ToString())-1) + ",'" + str + "'," +
								"TreeView1n" + Convert.ToString(int.Parse(drs[i]["displayorder"].ToString())-1) + "Nodes)";
							RootNode.ImageUrl=(Convert.ToInt32(drs[i]["properties"].ToString()) == 2 ? "images/website.gif" : "images/folders.gif");
						}
						TreeView1.Nodes.Add(RootNode);
						if(Convert.ToInt32(drs[i]["subsortcount"].ToString())>0)
						{
							int tempLayer = Convert.ToInt32(drs[i]["layer"].ToString());
							// The increment inside the expression updates tempLayer before the
							// recursive call, so a row with id 5 at layer 1 selects "[layer]=2 AND
							// [parentid]=5".
							string a="[layer]="+(tempLayer=tempLayer+1)+" AND [parentid]="+drs[i]["id"].ToString();
							AddTree(tempLayer,dt.Select(a),RootNode);
						}
					}
				}
			}
			else
			{
				// Child rows follow the same rules as root rows, except that they are added under
				// parentNode, never get the "r" marker and always use the folders icon.
				for(int j=0;j<drs.Length;j++)
				{
					if(Utils.InArray(drs[j]["id"].ToString(), usergroupinfo.AdminSorts)||usergroupid==2)
					{
						TreeNode RootNode = new TreeNode();
						RootNode.Text = drs[j]["sortname"].ToString();
						if(Convert.ToInt32(drs[j]["properties"].ToString()) == 0)
						{
							RootNode.ImageUrl="images/folder.gif";
							if (drs[j]["otherurl"].ToString().Trim() != "")
							{
								RootNode.NavigateUrl = drs[j]["otherurl"].ToString(); 
							}
							else
							{
								RootNode.NavigateUrl = drs[j]["managepage"].ToString() + "?sortid="+ drs[j]["id"].ToString();
							}
							RootNode.Target = "main";
						}
						else
						{
							string str="t";
							if(j>0&&j==Sorts.GetSortCount(Convert.ToInt32(drs[j]["parentid"].ToString()))-1)
							{
								str="l";
							}
							RootNode.NavigateUrl = "javascript:TreeView_ToggleNode(TreeView1_Data," + Convert.ToString(int.Parse(drs[j]["displayorder"].ToString())-1) + "" +
								",TreeView1n" + Convert.ToString(int.Parse(drs[j]["displayorder"].ToString())-1) + ",'" + str + "'," +
								"TreeView1n" + Convert.ToString(int.Parse(drs[j]["displayorder"].ToString())-1) + "Nodes)";
							RootNode.ImageUrl="images/folders.gif";
						}
						parentNode.ChildNodes.Add(RootNode);
						if(Convert.ToInt32(drs[j]["subsortcount"].ToString())>0)
						{
							int tempLayer = Convert.ToInt32(drs[j]["layer"].ToString());
							string a="[layer]="+(tempLayer=tempLayer+1)+" AND [parentid]="+drs[j]["id"].ToString();
							AddTree(tempLayer,dt.Select(a),RootNode);
						}
					}
				}
			}
		}
	}
}
