using System;
using System.Data;
using System.Web.UI.WebControls;
using Focus.Common;
using Focus.Data;
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
	/// <summary>
	/// Admin page that edits a content category. The fields, the permission check and the group
	/// tree are those of sortadd; saving goes through Sorts.UpdateSort, which also moves the
	/// category when its parent changes.
	/// </summary>
	public class sortedit : sortadd
	{
		protected new void Page_Load(object sender, System.EventArgs e)
		{
			// The form is filled from the stored category on first load only, so that a postback
			// keeps what was typed.
			if (!Page.IsPostBack)
			{
				SortInfo sortinfo = Sorts.GetSortInfo(FNTRequest.GetInt("id", 0));
				sorttype.AddTableData(DatabaseProvider.GetInstance().GetSortTypeListStr(), sortinfo.Typeid.ToString());
				parentid.BuildTree(Sorts.GetSortTree(), sortinfo.Parentid.ToString(), "├根目录");
				sortname.Text = sortinfo.Sortname;
				properties.SelectedValue = sortinfo.Properties.ToString();
				otherurl.Text = sortinfo.Otherurl;
				navurl.Text = sortinfo.Navurl;
				m_pagesize.Text = sortinfo.Pagesize.ToString();
				img.Text = sortinfo.Img;
				decomposition.Checked = sortinfo.Decomposition == 1;
				system.Checked = sortinfo.System == 1;
				hidden.Checked = sortinfo.Hidden == 1;
				disablewatermark.Checked = sortinfo.Disablewatermark == 1;
				allowcomment.Checked = sortinfo.Allowcomment == 1;
				DataTable dt = UserGroups.GetUserGroupTable();
				this.ViewState["dt"] = dt;
				AddTree(0, dt.Select("layer=0 AND [parentid]=0"), null);
				CheckGroups(TreeView1.Nodes, sortinfo.Groupflag);
				allowupload.Attributes.Add("onclick", "showdiv();");
			}
		}

		#region CheckGroups
		/// <summary>
		/// Ticks the group nodes, at every depth, whose id is in the comma-separated groupflag.
		/// </summary>
		private void CheckGroups(TreeNodeCollection nodes, string groupflag)
		{
			foreach (TreeNode tn in nodes)
			{
				tn.Checked = Utils.InArray(tn.Value, groupflag);
				CheckGroups(tn.ChildNodes, groupflag);
			}
		}
		#endregion

		#region 提交修改栏目
		protected new void Button1_Click(object sender, System.EventArgs e)
		{
			if (!CheckCookie())
			{
				return;
			}
			// The same checks as sortadd: a storage type, a name, and a new site only at the root.
			if (FNTRequest.GetString("sorttype") == "0")
			{
				Alert("请选择栏目存储类型。");
				return;
			}
			if (sortname.Text.Trim() == "")
			{
				Alert("栏目名称不能为空。");
				return;
			}
			if (Utils.StrToInt(properties.SelectedValue, 0) == 2 && parentid.SelectedValue != "0")
			{
				Alert("新建站点必须选择在根目录下。");
				return;
			}

			// Fields the form does not show (attachments, post time) keep their stored values.
			SortInfo sortinfo = Sorts.GetSortInfo(FNTRequest.GetInt("id", 0));
			sortinfo.Typeid = System.Convert.ToInt32(FNTRequest.GetString("sorttype"));
			sortinfo.Img = img.Text;
			// An uploaded file is saved and bound to this category as in sortadd, and replaces
			// the typed image path.
			if (Attachments.IsPostFile())
			{
				AttachmentInfo[] _attachs = Attachments.SaveRequestFiles(userid, Attachments.GetAttachmentTypeArray("[type]='image'"), 0, config, "uploadfile");
				if (_attachs != null)
				{
					int Attachment = Attachments.CreateAttachments(_attachs)[0];
					if (Attachment > 0)
					{
						Attachments.UpdateAttachment(Attachment.ToString(), 0, sortinfo.Id, sortinfo.Typeid);
						sortinfo.Attachments = Attachment.ToString();
					}
					sortinfo.Img = "upload/" + _attachs[0].Filename.Replace("\\", "/");
				}
			}
			sortinfo.Sortname = sortname.Text.Trim();
			sortinfo.Parentid = Utils.StrToInt(parentid.SelectedValue, 0);
			sortinfo.Otherurl = otherurl.Text;
			sortinfo.Navurl = navurl.Text;
			sortinfo.Pagesize = Utils.StrToInt(m_pagesize.Text, config.Pagesize);
			sortinfo.Disablewatermark = disablewatermark.Checked ? 1 : 0;
			sortinfo.System = system.Checked ? 1 : 0;
			sortinfo.Properties = Utils.StrToInt(properties.SelectedValue, 0);
			sortinfo.Hidden = hidden.Checked ? 1 : 0;
			sortinfo.Decomposition = decomposition.Checked ? 1 : 0;
			sortinfo.Allowcomment = allowcomment.Checked ? 1 : 0;
			sortinfo.Updatetime = Utils.GetDateTime();
			string grouplist = "";
			foreach (TreeNode tn in TreeView1.CheckedNodes)
			{
				grouplist += grouplist == "" ? tn.Value : "," + tn.Value;
			}
			sortinfo.Groupflag = grouplist;
			if (Sorts.UpdateSort(sortinfo))
			{
				if (config.Adminvistlog == 1)
				{
					AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "编辑栏目", "名称为: " + sortinfo.Sortname);
				}
				RegisterStartupScript("PAGE", Utils.Location("sortmanage.aspx"));
			}
			else
			{
				Alert("无法更新数据库,请检查输入是否正确");
			}
		}
		#endregion
	}
}
