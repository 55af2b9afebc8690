/*
 * Admin page that shows user groups as a tree and deletes a group when asked through a
 * query-string link. Page_Load handles a delete request first, on any request that carries
 * action=delect and passes CheckCookie. On the first GET it loads the group table into ViewState
 * and calls AddTree for the top-level rows. AddTree then recurses through each group's subgroups.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Focus.Web.UI.WebControls;
using Focus.Web.UI.Pages;
using Focus.Data;
using Focus.Common;
using Focus.Config;
using Focus.Factory;

namespace Focus.Admin
{
	public class usergroupmanage : AdminPage
	{
      
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected TreeView TreeView1;

		/// <summary>
		/// Only founders or groups with AdminGroup == 1 may use the page.
		/// </summary>
		protected override void ShowPage()
        {
            if (!isfounder && usergroupinfo.AdminGroup != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false);
                ShowMessage(msgbox_text, 0);
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The value is lowercased, so the "DELECT" in the tree's delete links matches
            // "delect".
            string action = FNTRequest.GetString("action").ToLower();

            if (action == "delect" && CheckCookie())
            {
                // A missing groupid becomes 0. When the delete returns false, the message shown
                // says that fixed system groups cannot be deleted.
                if (Factory.UserGroups.DeleteUserGroup(FNTRequest.GetInt("groupid", 0)))
                {
                    // After a successful delete the group list is fetched again before the page
                    // redirects to itself.
                    UserGroups.GetUserGroupList();
                    if (config.Adminvistlog == 1) { AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "删除用户组", "删除用户组ID:" + FNTRequest.GetInt("groupid", -1)); }
                    RegisterStartupScript("PAGE", Utils.Location("usergroupmanage.aspx"));
                }
                else
                {
                    Alert("系统固定用户组不能删除。");
                }
            }

            if(!Page.IsPostBack)
            {
                DataTable groupTable = UserGroups.GetUserGroupTable();
                // The table is stored in ViewState before AddTree runs, because AddTree reads it
                // from there to select each level of child rows.
                ViewState["dt"] = groupTable;
                AddTree(0, groupTable.Select("layer=0 AND [parentid]=0"), null);
            }

        }

        /// <summary>
        /// Only two cases exist: layer 0 adds nodes at the tree root and needs no parentNode, while
        /// any other layer adds children under parentNode, which must not be null. A row's children
        /// are those with layer one higher and parentid equal to its groupid. For group 3 at layer
        /// 0 the filter is "layer=1 AND parentid=3".
        /// </summary>
        private void AddTree(int layer, DataRow[] drs, TreeNode parentNode)
        {
            DataTable groupTable = (DataTable)this.ViewState["dt"];

            if (layer == 0)
            {  
                for (int i = 0; i < drs.Length; i++)
                {
                    
                    TreeNode tn = new TreeNode();
                    
                    // The node text is raw HTML with "new", "edit" and "delete" links for the
                    // group. The delete link asks ConfirmDel() and then reloads this page with
                    // action=DELECT.
                    tn.Text = drs[i]["groupname"].ToString()+"(ID:"+drs[i]["groupid"].ToString()+")&nbsp;&nbsp;&nbsp;&nbsp;<A href=\"usergroupadd.aspx?groupid="+drs[i]["groupid"].ToString()+"\" target=\"_self\"><IMG height=16 src=\"Images/add.gif\" width=16 align=absMiddle border=0 >新建</A>&nbsp;&nbsp;<A href=\"usergroupedit.aspx?groupid="+drs[i]["groupid"].ToString()+"\" target=\"_self\"><IMG height=12 src=\"Images/L_EDIT.gif\" width=15 align=absMiddle border=0 >编辑</A>&nbsp;&nbsp;<A onClick=\"return ConfirmDel();\" href=\"?action=DELECT&groupid="+drs[i]["groupid"].ToString()+"\" target=\"_self\"><IMG height=12 src=\"Images/dell.gif\" width=11 align=absMiddle border=0 >删除</A>";
                    tn.NavigateUrl = "usergroupedit.aspx?groupid=" + drs[i]["groupid"].ToString();
                    // A properties value of 0 gets the users icon and any other value gets the
                    // folders icon.
                    if(Convert.ToInt32(drs[i]["properties"].ToString())==0)
                    {
                        tn.ImageUrl = "images/users.gif";
                    }
                    else
                    {
                        tn.ImageUrl = "images/folders.gif";
                    }


                    TreeView1.Nodes.Add(tn);

                    // The method recurses only when subgroupcount is above zero, so leaf groups
                    // cost no extra Select.
                    if (Convert.ToInt32(drs[i]["subgroupcount"].ToString()) > 0)
                    {
                        int templayer = Convert.ToInt32(drs[i]["layer"].ToString());
                        string expression = "layer=" + (++templayer) + " AND parentid=" + drs[i]["groupid"].ToString();
                        AddTree(templayer, groupTable.Select(expression), tn);
                    }

                }
            }
            else
            {

                for (int i = 0; i < drs.Length; i++)
                {
                   
                    TreeNode tn = new TreeNode();
                    tn.Text = drs[i]["groupname"].ToString() + "(ID:" + drs[i]["groupid"].ToString() + ")&nbsp;&nbsp;&nbsp;&nbsp;<A href=\"usergroupadd.aspx?groupid=" + drs[i]["groupid"].ToString() + "\" target=\"_self\"><IMG height=16 src=\"Images/add.gif\" width=16 align=absMiddle border=0 >新建</A>&nbsp;&nbsp;<A href=\"usergroupedit.aspx?groupid=" + drs[i]["groupid"].ToString() + "\" target=\"_self\"><IMG height=12 src=\"Images/L_EDIT.gif\" width=15 align=absMiddle border=0 >编辑</A>&nbsp;&nbsp;<A onClick=\"return ConfirmDel();\" href=\"?action=DELECT&groupid=" + drs[i]["groupid"].ToString() + "\" target=\"_self\"><IMG height=12 src=\"Images/dell.gif\" width=11 align=absMiddle border=0 >删除</A>";
                    tn.NavigateUrl = "usergroupedit.aspx?groupid=" + drs[i]["groupid"].ToString();
                    if (Convert.ToInt32(drs[i]["properties"].ToString()) == 0)
                    {
                        tn.ImageUrl = "images/users.gif";
                    }
                    else
                    {
                        tn.ImageUrl = "images/folders.gif";
                    }

                    // This is the same node construction as the root branch, but the node is
                    // attached under the parent passed in.
                    parentNode.ChildNodes.Add(tn);
                    if (Convert.ToInt32(drs[i]["subgroupcount"].ToString()) > 0)
                    {
                        int templayer = Convert.ToInt32(drs[i]["layer"].ToString());
                        string expression = "layer=" + (++templayer) + " AND parentid=" + drs[i]["groupid"].ToString();
                        AddTree(templayer, groupTable.Select(expression), tn);
                    }

                }
            }
        }

    }
}
