/*
 * Form for adding a user group under a chosen parent, with permission checkboxes and a tree of
 * sorts the group may administer. Only the founder or a group with AdminGroup set to 1 may use it.
 * The first load fills the parent list, ticks six default permissions and builds the sort tree
 * with AddTree from a table kept in ViewState. On submit, SubmitAddChild works out the new group's
 * layer, ancestor list and display order from the parent. InsertSort then copies every control
 * into _usergroupinfo, saves it and sends the browser to the group list on success.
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
using Focus.Config;
using Focus.Factory;
using Focus.Entity;
using Focus.Data;
using Focus.Web.UI.Pages;
namespace Focus.Admin
{
    public class usergroupadd : AdminPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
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

        public UserGroupInfo _usergroupinfo = new UserGroupInfo();
        
        protected override void ShowPage()
        {
            if (!isfounder && usergroupinfo.AdminGroup != 1)
            {
                AddMsgLine("对不起，您没有权限。");
                SetShowClose(false); 
                ShowMessage(msgbox_text);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // These defaults, and the parent list, are set only on the first load so that a
            // postback keeps the boxes and the parent the user has changed.
            if (!Page.IsPostBack)
            {
                if (FNTRequest.GetString("groupid") != "")
                {
                    // A groupid in the query string is passed to the tree so that group is
                    // preselected as the parent; without one the tree is built with no selection.
                    // Both calls add a top-level entry.
                    this.parentid.BuildTree(global::Focus.Factory.UserGroups.GetUserGroupTree(), FNTRequest.GetString("groupid"), "├顶级目录");
                }
                else
                {
                    this.parentid.BuildTrees(global::Focus.Factory.UserGroups.GetUserGroupTree(), "├顶级目录");
                }
                allowvisit.Checked = true;
                allowlogin.Checked = true;
                allowcomment.Checked = true;
                allowliuyan.Checked = true;
                allowvote.Checked = true;
                allowpost.Checked = true;
                DataTable dt = Sorts.GetSortTable();
                // The sort table is kept in ViewState because AddTree reads it back to run further
                // selects while recursing.
                ViewState["dt"] = dt;
                AddTree(0, dt.Select("layer=0 AND [parentid]=0"),null);
            }
        }
		
        /// <summary>
        /// Calls the display-order update for the given position and returns the next position as a
        /// string; 7 gives "8", which becomes the new group's order.
        /// </summary>
        public string SetAfterDisplayOrder(int currentdisplayorder)
        {
            DatabaseProvider.GetInstance().UpdateUserGroupDisplayOrder(currentdisplayorder);

            return Convert.ToString(currentdisplayorder + 1);
        }

        /// <summary>
        /// Calls the sub-group count update for id; SubmitAddChild runs it on the parent after the
        /// child is inserted.
        /// </summary>
        public void SetSubCount(int id)
        {
            DatabaseProvider.GetInstance().UpdateSubUserGroupCount(id);
        }

        //父类别设置
        private void SubmitAddChild()
        {
            // Nothing is saved unless CheckCookie passes; an empty name raises an alert and sends
            // the browser back one page.
            if (CheckCookie())
            {
                if (GroupName.Text == "")
                {
                    RegisterStartupScript("alert", "<script type='text/javascript'>alert('用户组名称不能为空');history.back();</script>");
                }
                else
                {
                    if (parentid.SelectedValue != "0")
                    {
                        // The ancestor list is the parent's own list plus the parent's id, where
                        // "0" means no ancestors. Parent 5 with list "0" gives "5", and with list
                        // "1,3" gives "1,3,5".
                        DataRow drsort = DatabaseProvider.GetInstance().GetUserGroup(Utils.StrToInt(parentid.SelectedValue, 0));
                        string parentidlist = null;
                        if (drsort["parentidlist"].ToString().Trim() == "0")
                        {
                            parentidlist = drsort["groupid"].ToString();
                        }
                        else
                        {
                            parentidlist = drsort["parentidlist"].ToString().Trim() + "," + drsort["groupid"].ToString();
                        }

                        int displayorder = 0;
                        // The new group is placed after the parent's last child, or right after
                        // the parent when it has no children. For example, a parent at order 4
                        // whose children reach 9 gives 10, through SetAfterDisplayOrder, which
                        // runs before the insert.
                        DataTable dt = DatabaseProvider.GetInstance().GetUserGroupMaxDisplayOrder(Utils.StrToInt(parentid.SelectedValue, 0));//如果父节点下有子类，则取最后一个节点的Displayorder
                        if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString() != "")
                        {
                            displayorder = Convert.ToInt32(dt.Rows[0][0].ToString());
                        }
                        else
                        {
                            displayorder = Convert.ToInt32(drsort["displayorder"].ToString());
                        }
                        // The layer is one deeper than the parent's, and the parent's count is
                        // updated only after the insert.
                        InsertSort(drsort["groupid"].ToString(), Convert.ToString(Convert.ToInt32(drsort["layer"].ToString()) + 1), parentidlist, "0", SetAfterDisplayOrder(displayorder));
                        SetSubCount(Convert.ToInt32(drsort["groupid"].ToString()));
                    }
                    else
                    {
                        // A top-level group takes the current maximum display order unchanged,
                        // with parent, layer and ancestor list all "0". Neither the order update
                        // nor the count update runs here.
                        int displayorder = DatabaseProvider.GetInstance().GetUserGroupMaxDisplayOrder();
                        InsertSort("0", "0", "0", "0", displayorder.ToString());
                    }

                }
            }
        }

        /// <summary>
        /// Fills _usergroupinfo from the arguments and the form controls, then saves it. The string
        /// arguments go through Convert.ToInt32, so each must be numeric. Type and System are
        /// always 0, and each checkbox becomes 1 or 0.
        /// </summary>
        public void InsertSort(string parentid, string layer, string parentidlist, string subcount, string systemdisplayorder)
        {
            _usergroupinfo.Parentid = Convert.ToInt32(parentid);
            _usergroupinfo.Layer = Convert.ToInt32(layer);
            _usergroupinfo.Displayorder = Convert.ToInt32(systemdisplayorder);
            _usergroupinfo.Subgroupcount = Convert.ToInt32(subcount);
            _usergroupinfo.Type = 0;
            _usergroupinfo.System = 0;
            _usergroupinfo.Parentidlist = parentidlist;
            _usergroupinfo.Groupname = GroupName.Text.Trim();
            _usergroupinfo.Properties = Utils.StrToInt(properties.SelectedValue, 0);
            _usergroupinfo.Note = note.Text;
            _usergroupinfo.AllowAdmin = allowadmin.Checked ? 1 : 0;
            _usergroupinfo.Allowctrl = allowctrl.Checked ? 1 : 0;
            _usergroupinfo.AdminAttach = adminattach.Checked ? 1 : 0;
            _usergroupinfo.AdminLog = adminlog.Checked ? 1 : 0;
            _usergroupinfo.AdminSort = adminsort.Checked ? 1 : 0;
            _usergroupinfo.AdminGroup = admingroup.Checked ? 1 : 0;
            _usergroupinfo.AdminUser = adminuser.Checked ? 1 : 0;
            _usergroupinfo.AdminSorts = "";
            _usergroupinfo.AllowVisit = allowvisit.Checked ? 1 : 0;
            _usergroupinfo.AllowLogin = allowlogin.Checked ? 1 : 0;
            _usergroupinfo.AllowComment = allowcomment.Checked ? 1 : 0;
            _usergroupinfo.AllowLiuyan = allowliuyan.Checked ? 1 : 0;
            _usergroupinfo.AllowVote = allowvote.Checked ? 1 : 0;
            _usergroupinfo.AllowPost = allowpost.Checked ? 1 : 0;
            _usergroupinfo.AllowState = allowstate.Checked ? 1 : 0;
            _usergroupinfo.AllowRec = allowrec.Checked ? 1 : 0;
            _usergroupinfo.AllowTop = allowtop.Checked ? 1 : 0;
            _usergroupinfo.AllowFocus = allowfocus.Checked ? 1 : 0;
            _usergroupinfo.AllowNews = allownews.Checked ? 1 : 0;
            _usergroupinfo.AllowImgnews = allowimgnews.Checked ? 1 : 0;
            _usergroupinfo.AllowIndex = allowindex.Checked ? 1 : 0;
            _usergroupinfo.AdminComment = admincomment.Checked ? 1 : 0;
            // Checked sort nodes are joined with commas, so nodes 3, 8 and 12 give "3,8,12". The
            // result is then passed through UserGroups.GetAllowSorts before saving.
            foreach (TreeNode tn in TreeView1.CheckedNodes)
            {
                _usergroupinfo.AdminSorts += _usergroupinfo.AdminSorts == "" ? tn.Value : "," + tn.Value;
            }
            _usergroupinfo.AdminSorts = UserGroups.GetAllowSorts(_usergroupinfo.AdminSorts);
            if (UserGroups.AddUserGroup(_usergroupinfo))
            {
                if (config.Adminvistlog == 1)
                {
                    // The success entry uses the log overload without a state argument, unlike the
                    // failure entry below.
                    AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "添加用户组", "添加用户组:" + GroupName.Text);
                }
                base.RegisterStartupScript("PAGE", "window.location.href='usergroupmanage.aspx';");
            }
            else
            {
                if (config.Adminvistlog == 1)
                {
                    AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "添加用户组", "添加用户组:" + GroupName.Text, StateType.Failed);
                }
                Alert("添加失败，无法更新数据库。");
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            SubmitAddChild();
        }

        //绑定树形目录
        private void AddTree(int layer, DataRow[] drs, TreeNode parentNode)
        {
            // Adds one tree node for each row in drs, at the top level when layer is 0 or under
            // parentNode otherwise. For rows whose subsortcount is above 0, it recurses with the
            // rows one layer down that have this row as parent; row id 4 at layer 0 selects
            // "layer=1 AND parentid=4".
            DataTable dt = (DataTable)ViewState["dt"];
            // Top-level nodes get one of three icons by properties (1, 2 or other) and no link.
            // Deeper nodes get one of two icons and link to the row's managepage with its sortid
            // in the main frame. Every node shows a checkbox so it can be picked into AdminSorts.
            if (layer == 0)
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    TreeNode rootNode = new TreeNode();
                    if (Convert.ToInt32(drs[i]["properties"].ToString()) == 1)
                    {
                        rootNode.ImageUrl = "images/folders.gif";
                    }
                    else if (Convert.ToInt32(drs[i]["properties"].ToString()) == 2)
                    {
                        rootNode.ImageUrl = "images/website.gif";
                    }
                    else
                    {
                        rootNode.ImageUrl = "images/folder.gif";
                    }
                    rootNode.Text = drs[i]["sortname"].ToString();
                    rootNode.Value = drs[i]["id"].ToString();
                    rootNode.ShowCheckBox = true;
                    TreeView1.Nodes.Add(rootNode);
                    if (Convert.ToInt32(drs[i]["subsortcount"].ToString()) > 0)
                    {
                        int _layer = Convert.ToInt32(drs[i]["layer"].ToString());
                        string select = "layer=" + (++_layer) + " AND parentid=" + drs[i]["id"].ToString();
                        AddTree(_layer, dt.Select(select), rootNode);
                    }
                }
            }
            else
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    TreeNode childNode = new TreeNode();
                    if (Convert.ToInt32(drs[i]["properties"].ToString()) == 1)
                    {
                        childNode.ImageUrl = "images/folders.gif";
                    }
                    else
                    {
                        childNode.ImageUrl = "images/folder.gif";
                    }
                    childNode.Text = drs[i]["sortname"].ToString();
                    childNode.Value = drs[i]["id"].ToString();
                    childNode.NavigateUrl = drs[i]["managepage"].ToString() + "?sortid=" + drs[i]["id"].ToString();
                    childNode.Target = "main";
                    childNode.ShowCheckBox = true;
                    parentNode.ChildNodes.Add(childNode);
                    if (Convert.ToInt32(drs[i]["subsortcount"].ToString()) > 0)
                    {
                        int _layer = Convert.ToInt32(drs[i]["layer"].ToString());
                        string select = "layer=" + (++_layer) + " AND parentid=" + drs[i]["id"].ToString();
                        AddTree(_layer, dt.Select(select), childNode);
                    }
                }
            }
        }
    }
}
