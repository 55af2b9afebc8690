/*
 * Edits one user group's name, parent, type, note, permission flags and the set of categories it
 * may manage. On the first request Page_Load reads groupid, loads the group and sets each checkbox
 * from its 1/0 flag. It stores the category table in ViewState["dt"] and has AddTree build a
 * checkable tree from it, pre-checking the ids in the group's AdminSorts. Button1_Click copies
 * every control back into _usergroupinfo, joins the checked node values into a comma list, passes
 * it through UserGroups.GetAllowSorts, takes Groupid from the query string and calls
 * UpdateUserGroup. ViewState["dt"] must be set before AddTree runs, since AddTree reads child rows
 * only from there.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Focus.Config;
using Focus.Web.UI.Pages;
using Focus.Common;
using Focus.Factory;
using Focus.Entity;
using Focus.Control;
using YYControls;


namespace Focus.Admin
{
	public class usergroupedit : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Focus.Control.DropDownTreeList parentid;
		protected Focus.Control.TextBox GroupName;
		protected Focus.Control.RadioButtonList properties;
		protected Focus.Control.TextBox note;
		protected System.Web.UI.WebControls.CheckBox allowadmin;
		protected System.Web.UI.WebControls.CheckBox allowctrl;
		protected System.Web.UI.WebControls.CheckBox adminattach;
		protected System.Web.UI.WebControls.CheckBox adminlog;
		protected System.Web.UI.WebControls.CheckBox adminsort;
		protected System.Web.UI.WebControls.CheckBox admingroup;
		protected System.Web.UI.WebControls.CheckBox adminuser;
		protected System.Web.UI.WebControls.CheckBox allowvisit;
		protected System.Web.UI.WebControls.CheckBox allowlogin;
		protected System.Web.UI.WebControls.CheckBox allowcomment;
		protected System.Web.UI.WebControls.CheckBox allowliuyan;
		protected System.Web.UI.WebControls.CheckBox allowvote;
		protected System.Web.UI.WebControls.CheckBox allowpost;
		protected System.Web.UI.WebControls.CheckBox allowstate;
		protected System.Web.UI.WebControls.CheckBox allowrec;
		protected System.Web.UI.WebControls.CheckBox allowtop;
		protected System.Web.UI.WebControls.CheckBox allowfocus;
		protected System.Web.UI.WebControls.CheckBox allownews;
		protected System.Web.UI.WebControls.CheckBox allowimgnews;
		protected System.Web.UI.WebControls.CheckBox allowindex;
		protected System.Web.UI.WebControls.CheckBox admincomment;
		protected YYControls.SmartTreeView TreeView1;
		protected Focus.Control.Button Button1;

		/// <summary>
		/// A new instance per request. On postback Button1_Click fills this fresh object, so any
		/// property it does not assign keeps the value a new UserGroupInfo has.
		/// </summary>
		public UserGroupInfo _usergroupinfo=new UserGroupInfo();
        //页面初始化
        protected override void ShowPage()
        {
            // Allowed for founders, or for groups whose AdminGroup is exactly 1.
            if (!isfounder && usergroupinfo.AdminGroup != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, Next.LastPage);
            }
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
                // With no groupid, or one that is not positive, the form stays empty and no
                // category tree or parent list is bound.
                if (FNTRequest.GetString("groupid") == "")
				{
					return;
				}
				else
				{
                    int gi = FNTRequest.GetInt("groupid", 0);
					if(gi > 0)
					{
                        _usergroupinfo = UserGroups.GetUserGroupInfo(gi);
					}
					else
					{
						return;
					}
				}
				//获取信息显示到页面填充
				GroupName.Text		= _usergroupinfo.Groupname;
				properties.SelectedValue= _usergroupinfo.Properties.ToString();
				note.Text			= _usergroupinfo.Note;
				
				// Only a stored 1 checks a box; 0, 2 or any other value leaves it clear.
				// Button1_Click writes back only 1 or 0.
				allowadmin.Checked   = _usergroupinfo.AllowAdmin==1?true:false;
				allowctrl.Checked	 = _usergroupinfo.Allowctrl==1?true:false;
				adminattach.Checked	 = _usergroupinfo.AdminAttach==1?true:false;
				adminlog.Checked	 = _usergroupinfo.AdminLog==1?true:false;
				adminsort.Checked    = _usergroupinfo.AdminSort==1?true:false;
				admingroup.Checked	 = _usergroupinfo.AdminGroup==1?true:false;
				adminuser.Checked	 = _usergroupinfo.AdminUser==1?true:false;
				allowvisit.Checked	 = _usergroupinfo.AllowVisit==1?true:false;
				allowlogin.Checked	 = _usergroupinfo.AllowLogin==1?true:false;
				allowcomment.Checked = _usergroupinfo.AllowComment==1?true:false;
				allowliuyan.Checked	 = _usergroupinfo.AllowLiuyan==1?true:false;
				allowvote.Checked	 = _usergroupinfo.AllowVote==1?true:false;
				allowpost.Checked	 = _usergroupinfo.AllowPost==1?true:false;
				allowstate.Checked	 = _usergroupinfo.AllowState==1?true:false;
				allowrec.Checked	 = _usergroupinfo.AllowRec==1?true:false;
				allowtop.Checked	 = _usergroupinfo.AllowTop==1?true:false;
				allowfocus.Checked	 = _usergroupinfo.AllowFocus==1?true:false;
				allownews.Checked	 = _usergroupinfo.AllowNews==1?true:false;
				allowimgnews.Checked = _usergroupinfo.AllowImgnews==1?true:false;
				allowindex.Checked	 = _usergroupinfo.AllowIndex==1?true:false;
				admincomment.Checked = _usergroupinfo.AdminComment==1?true:false;
				DataTable dt         = Sorts.GetSortTable();
				// Stored before AddTree is called, because each AddTree call, the recursive ones
				// included, reads the table back from ViewState.
				ViewState["dt"]      = dt;
				//绑定TreeView
                AddTree(0, dt.Select("layer=0 AND [parentid]=0"), null, _usergroupinfo.AdminSorts);
                // Built on the first load only, so that a postback keeps the parent the user picked.
                parentid.BuildTree(UserGroups.GetUserGroupTree(), _usergroupinfo.Parentid.ToString(), "├顶级目录");
			}
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			//填充类
			_usergroupinfo.Parentid		= Utils.StrToInt(parentid.SelectedValue,0);
			_usergroupinfo.Groupname	= GroupName.Text.Trim();
			_usergroupinfo.Properties   = Utils.StrToInt(properties.SelectedValue,0);
			_usergroupinfo.Note		    = note.Text;
			_usergroupinfo.AllowAdmin   = allowadmin.Checked?1:0;
			_usergroupinfo.Allowctrl    = allowctrl.Checked?1:0;
			_usergroupinfo.AdminAttach  = adminattach.Checked?1:0;
			_usergroupinfo.AdminLog		= adminlog.Checked?1:0;
			_usergroupinfo.AdminSort    = adminsort.Checked?1:0;
			_usergroupinfo.AdminGroup   = admingroup.Checked?1:0;
			_usergroupinfo.AdminUser	= adminuser.Checked?1:0;
			// Cleared first so the loop below builds the list from the tree alone.
			_usergroupinfo.AdminSorts   = "";
			_usergroupinfo.AllowVisit   = allowvisit.Checked?1:0;
			_usergroupinfo.AllowLogin   = allowlogin.Checked?1:0;
			_usergroupinfo.AllowComment = allowcomment.Checked?1:0;
			_usergroupinfo.AllowLiuyan  = allowliuyan.Checked?1:0;
			_usergroupinfo.AllowVote    = allowvote.Checked?1:0;
			_usergroupinfo.AllowPost    = allowpost.Checked?1:0;
			_usergroupinfo.AllowState   = allowstate.Checked?1:0;
			_usergroupinfo.AllowRec     = allowrec.Checked?1:0;
			_usergroupinfo.AllowTop     = allowtop.Checked?1:0;
			_usergroupinfo.AllowFocus   = allowfocus.Checked?1:0;
			_usergroupinfo.AllowNews    = allownews.Checked?1:0;
			_usergroupinfo.AllowImgnews = allowimgnews.Checked?1:0;
			_usergroupinfo.AllowIndex   = allowindex.Checked?1:0;
			_usergroupinfo.AdminComment = admincomment.Checked?1:0;
			foreach (TreeNode tn in TreeView1.CheckedNodes)
			{
				// The first checked node adds its id with no comma and later ones add ",id", so
				// checked nodes 3, 7 and 12 give "3,7,12". CheckedNodes covers checked nodes at
				// any depth.
				_usergroupinfo.AdminSorts += _usergroupinfo.AdminSorts==""?tn.Value:","+tn.Value;
			}
			_usergroupinfo.AdminSorts    = UserGroups.GetAllowSorts(_usergroupinfo.AdminSorts);
			// The id is read from the query string on this postback, with GetInt falling back to
			// 0.
			_usergroupinfo.Groupid		 = FNTRequest.GetInt("groupid", 0);
			//调用类的方法修改用户组
			if (UserGroups.UpdateUserGroup(_usergroupinfo))
			{
				// Both outcomes are logged when Adminvistlog is 1; the failure entry also passes
				// StateType.Private.
				if(config.Adminvistlog==1)        //记录管理日志
				{
					AdminVistLogs.InsertLog(userid,username,usergroupid,grouptitle,ip,"编辑用户组","编辑用户组:" + GroupName.Text);
				}
				RegisterStartupScript("PAGE", "window.location.href='usergroupmanage.aspx';");
			}
			else 
			{
				if(config.Adminvistlog==1)        //记录管理日志
				{
					AdminVistLogs.InsertLog(userid,username,usergroupid,grouptitle,ip,"编辑用户组","编辑用户组:" + GroupName.Text,StateType.Private);
				}
				// On failure the alert is shown, and the browser still returns to
				// usergroupmanage.aspx.
				RegisterStartupScript("", "<script>alert('操作失败。');window.location.href='usergroupmanage.aspx';</script>");
			}
		}
		//栏目数据绑定到TreeView树型控件上的递归函数
		private void AddTree(int layer,DataRow[] drs,TreeNode parentNode,string strflag)
		{
			// Precondition: ViewState["dt"] must already hold the category table, or the Select
			// calls for child rows fail on null.
			DataTable dt = (DataTable)this.ViewState["dt"];
			// Layer 0 adds top-level nodes straight into TreeView1. Deeper layers attach to
			// parentNode, get a link to their manage page and use only two icons.
			if(layer==0)
			{
				for(int i=0;i<drs.Length;i++)
				{
					TreeNode nd = new TreeNode();
					// Root icon by properties: 1 gives folders.gif, 2 gives website.gif, and
					// anything else gives folder.gif.
					if(Convert.ToInt32(drs[i]["properties"].ToString())==1)
					{
						nd.ImageUrl = "images/folders.gif";
					}
					else if(Convert.ToInt32(drs[i]["properties"].ToString())==2)
					{
						nd.ImageUrl = "images/website.gif";
					}
					else
					{
						nd.ImageUrl = "images/folder.gif";
					}
					nd.Text = drs[i]["sortname"].ToString();
					nd.Value = drs[i]["id"].ToString();
					nd.ShowCheckBox = true;
					// A node starts checked when Utils.InArray finds its id in strflag, which
					// holds the group's stored AdminSorts.
					if(Utils.InArray(drs[i]["id"].ToString(),strflag))
					{
						nd.Checked = true;
					}					
					TreeView1.Nodes.Add(nd);
					// Recursion happens only when subsortcount is above 0. For a node with id 5 at
					// layer 0 the filter is "layer=1 AND parentid=5".
					if(Convert.ToInt32(drs[i]["subsortcount"].ToString())>0)
					{                        
						int sublayer = Convert.ToInt32(drs[i]["layer"].ToString()) + 1;
						string sort = "layer="+sublayer+" AND parentid="+drs[i]["id"].ToString();    //读取子栏目
                        this.AddTree(sublayer, dt.Select(sort), nd, strflag);
					}
				}
			}
			else
			{
				for(int i=0;i<drs.Length;i++)
				{
					TreeNode nd = new TreeNode();
					// Below the root, properties 1 gives folders.gif, and every other value, 2
					// included, gives folder.gif.
					if(Convert.ToInt32(drs[i]["properties"].ToString())==1)
					{
						nd.ImageUrl = "images/folders.gif";
					}
					else
					{
						nd.ImageUrl = "images/folder.gif";
					}
					nd.Text = drs[i]["sortname"].ToString();
					nd.Value = drs[i]["id"].ToString();
					// Clicking a child node opens its managepage with sortid set to the node's id,
					// with target main.
					nd.NavigateUrl = drs[i]["managepage"].ToString()+"?sortid="+drs[i]["id"].ToString();
					nd.Target = "main";
					nd.ShowCheckBox = true;
					if(Utils.InArray(drs[i]["id"].ToString(),strflag))
					{
						nd.Checked = true;
					}		
					parentNode.ChildNodes.Add(nd);
					if(Convert.ToInt32(drs[i]["subsortcount"].ToString())>0)
					{
						int sublayer = Convert.ToInt32(drs[i]["layer"].ToString()) + 1;
						string sort = "layer="+sublayer+" AND parentid="+drs[i]["id"].ToString();    //读取子栏目
                        this.AddTree(sublayer, dt.Select(sort), nd, strflag);
					}
				}
			}
		}
	}
}
