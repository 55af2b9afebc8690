/*
 * Manages the site's column (sort) tree. Page_Load first handles a delete request from the query
 * string, refusing system sorts. On the first load it reads the sort table, keeps it in ViewState
 * and builds TreeView1 from the top-level rows by recursing through AddTree. ShowPage shows a
 * no-permission message unless the user is the founder or their group has AdminSort set to 1.
 */
using System;
using System.Web;
using System.Data;
using Focus.Common;
using Focus.Factory;
using Focus.Web;
using Focus.Config;
using Focus.Control;
using Focus.Cache;
using System.Web.UI.WebControls;
using Focus.Web.UI.Pages;

namespace Focus.Admin
{
public class sortmanage : AdminPage
{
	protected System.Web.UI.HtmlControls.HtmlForm form1;
	protected System.Web.UI.WebControls.TreeView TreeView1;

	protected override void ShowPage()
	{
	    pagetitle="栏目管理  - Powered by www.sitecms.example";
		// Without permission a message box is shown with no close button.
		if ( !isfounder && usergroupinfo.AdminSort != 1)
		{
			this.AddMsgLine("对不起，您没有权限。");
			this.SetShowClose(false);
			this.ShowMessage(msgbox_text);	
		}
	}
	protected void Page_Load(object sender, System.EventArgs e)
	{
		string act=FNTRequest.GetString("action").ToLower(); 
		// The delete links built in AddTree use action=DELECT; lowercasing the action lets it
		// match here.
		if(act=="delect")
		{
			if(!Sorts.IsSystemSort(FNTRequest.GetInt("id", 0)))
			{
			  if(Sorts.DeleteSort(FNTRequest.GetInt("id", 0)))
			  {
				 // On success a startup script reloads sortmanage.aspx, so the query string no
				 // longer carries the delete action.
				 RegisterStartupScript("PAGE", Utils.Location("sortmanage.aspx"));
			  }
			  else
			  {
                  Alert("操作失败");
			  }
			}
			else
			{
                Alert("只读栏目不能删除，如果要删除请先去除只读属性。");
			}
		}

		if(!this.Page.IsPostBack)
		{		
			DataTable dt=Sorts.GetSortTable();

			// Stored so that every recursive AddTree call filters the same table.
			ViewState["dt"]=dt;
			// Root sorts are those at layer 0 whose parentid is 0.
			AddTree(0, dt.Select("layer=0 AND [parentid]=0"),null);
		}
	}

	/// <summary>
	/// Adds one tree node per row, then recurses into a row's children only when its subsortcount
	/// is above 0. Layer 0 nodes go straight into TreeView1 and pick one of three icons from
	/// properties (1, 2 or any other value). Deeper nodes go under parentNode and pick one of two
	/// icons (properties 0 or any other value).
	/// </summary>
	private void AddTree(int layer,DataRow[] drs,TreeNode parentNode)
	{
		DataTable dt=(DataTable)ViewState["dt"];
		if(layer==0)
		{
			for(int i=0;i<drs.Length;i++)
			{
				TreeNode node=new TreeNode();
				// Node text is raw HTML: the name and ID followed by links to add a child sort,
				// edit, order, manage info types, and delete. Before the delete link is followed,
				// ConfirmDel is run and its result returned.
				node.Text=drs[i]["sortname"].ToString()+"(ID:"+drs[i]["id"].ToString()+")"+"&nbsp;&nbsp;&nbsp;&nbsp;<A href=\"sortadd.aspx?id="+drs[i]["id"].ToString()+"&typeid="+drs[i]["typeid"].ToString()+"\" target=\"_self\"><IMG height=16 src=\"Images/add.gif\" width=16 align=absMiddle border=0 >新建</A>&nbsp;&nbsp;<A href=\"sortedit.aspx?id="+drs[i]["id"].ToString()+"\" target=\"_self\"><IMG height=12 src=\"Images/L_EDIT.gif\" width=15 align=absMiddle border=0 >编辑</A>&nbsp;&nbsp;<A href=\"sortorder.aspx?sortid="+drs[i]["id"].ToString()+"\" target=\"_self\"><IMG height=14 src=\"Images/pi.gif\" width=16 align=absMiddle border=0 >排序</A>&nbsp;&nbsp;<A href=\"infotypemanage.aspx?sortid="+drs[i]["id"].ToString()+"\" target=\"_self\"><IMG height=11 src=\"Images/order_stat5.gif\" width=15 align=absMiddle border=0 >分类</A>&nbsp;&nbsp;<A onClick=\"return ConfirmDel();\" href=\"?action=DELECT&id="+drs[i]["id"].ToString()+"\" target=\"_self\"><IMG height=12 src=\"Images/dell.gif\" width=11 align=absMiddle border=0 >删除</A>";
                node.NavigateUrl="sortedit.aspx?id="+drs[i]["id"].ToString();
			    if(System.Convert.ToInt32(drs[i]["properties"].ToString())==1)
				{
				   node.ImageUrl="images/folders.gif";
				}
				else if(System.Convert.ToInt32(drs[i]["properties"].ToString())==2)
				{
				   node.ImageUrl="images/website.gif";
				}
				else
				{
				   node.ImageUrl="images/folder.gif";
				}
				TreeView1.Nodes.Add(node);
				
				if(System.Convert.ToInt32(drs[i]["subsortcount"].ToString())>0)
				{
					// The child filter uses the row's own layer plus one: a row with layer 0 and
					// id 5 gives "layer=1 AND parentid=5".
					layer=System.Convert.ToInt32(drs[i]["layer"].ToString());
					string s="layer="+(++layer)+" AND parentid="+drs[i]["id"].ToString();
					
					AddTree(layer,dt.Select(s),node);
				}

			}
		}
		else
		{
			for(int j=0;j<drs.Length;j++)
			{
				TreeNode node=new TreeNode();
				node.Text=drs[j]["sortname"].ToString()+"(ID:"+drs[j]["id"].ToString()+")"+"&nbsp;&nbsp;&nbsp;&nbsp;<A href=\"sortadd.aspx?id="+drs[j]["id"].ToString()+"&typeid="+drs[j]["typeid"].ToString()+"\" target=\"_self\"><IMG height=16 src=\"Images/add.gif\" width=16 align=absMiddle border=0 >新建</A>&nbsp;&nbsp;<A href=\"sortedit.aspx?id="+drs[j]["id"].ToString()+"\" target=\"_self\"><IMG height=12 src=\"Images/L_EDIT.gif\" width=15 align=absMiddle border=0 >编辑</A>&nbsp;&nbsp;<A href=\"sortorder.aspx?sortid="+drs[j]["id"].ToString()+"\" target=\"_self\"><IMG height=14 src=\"Images/pi.gif\" width=16 align=absMiddle border=0 >排序</A>&nbsp;&nbsp;<A href=\"infotypemanage.aspx?sortid="+drs[j]["id"].ToString()+"\" target=\"_self\"><IMG height=11 src=\"Images/order_stat5.gif\" width=15 align=absMiddle border=0 >分类</A>&nbsp;&nbsp;<A onClick=\"return ConfirmDel();\" href=\"?action=DELECT&id="+drs[j]["id"].ToString()+"\" target=\"_self\"><IMG height=12 src=\"Images/dell.gif\" width=11 align=absMiddle border=0 >删除</A>";
                node.NavigateUrl="sortedit.aspx?id="+drs[j]["id"].ToString();
			    if(System.Convert.ToInt32(drs[j]["properties"].ToString())==0)
				{
				   node.ImageUrl="images/folder.gif";
				}
				else 
				{
					node.ImageUrl="images/folders.gif";
				}
			    // parentNode is set here because layers above 0 are reached only through the
			    // recursive call, which passes the node just created.
			    parentNode.ChildNodes.Add(node);
				

				if(System.Convert.ToInt32(drs[j]["subsortcount"].ToString())>0)
				{
					layer=System.Convert.ToInt32(drs[j]["layer"].ToString());
					// Same child lookup as for roots, one level further down.
					string s="layer="+(++layer)+" AND parentid="+drs[j]["id"].ToString();
					
					AddTree(layer,dt.Select(s),node);
				}
			}
		}
	}
}
}
