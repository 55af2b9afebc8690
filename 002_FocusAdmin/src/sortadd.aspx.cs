/*
 * Adds a category from the admin panel. On the first request, Page_Load fills the storage-type
 * list, the default page size, the watermark box, the parent-category tree and a checkbox tree of
 * user groups built recursively by AddTree. Button1_Click runs SubmitAddChild, which checks the
 * cookie, the registration limit and the inputs. It then derives the new row's layer, ancestor id
 * list, breadcrumb path and display order from the chosen parent and hands them to InsertSort.
 * InsertSort stores an optional uploaded image as an attachment, fills a SortInfo, saves it with
 * Sorts.AddSort and binds the attachment to the new id.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using Focus.Web.UI.Pages;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Focus.Web.UI.HtmlControls;
using Focus.Control;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Factory;
using Focus.Entity;

namespace Focus.Admin
{
	public class sortadd : AdminPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected Focus.Control.DropDownTreeList parentid;
		protected Focus.Control.DropDownList sorttype;
		protected Focus.Control.TextBox sortname;
		protected Focus.Control.RadioButtonList properties;
		protected Focus.Control.TextBox otherurl;
		protected Focus.Control.TextBox navurl;
		protected Focus.Control.TextBox m_pagesize;
		protected Focus.Control.TextBox img;
		protected System.Web.UI.WebControls.CheckBox allowupload;
		protected System.Web.UI.WebControls.FileUpload uploadfile;
		protected System.Web.UI.WebControls.CheckBox decomposition;
		protected System.Web.UI.WebControls.CheckBox system;
		protected System.Web.UI.WebControls.CheckBox hidden;
		protected System.Web.UI.WebControls.CheckBox disablewatermark;
		protected System.Web.UI.WebControls.CheckBox allowcomment;
		protected YYControls.SmartTreeView TreeView1;
		protected Focus.Control.Button Button1;

		override protected void ShowPage()
		{
			if (!isfounder)
			{
				// Non-founders pass only when their group's AdminSort is 1.
				if (usergroupinfo.AdminSort != 1)
				{
					AddMsgLine("对不起，您没有权限。");
					SetShowClose(false);
					ShowMessage(msgbox_text, 0);
				}
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				if (FNTRequest.GetString("typeid") != "")
				{
					// A typeid in the query string preselects that storage type.
					sorttype.AddTableData(DatabaseProvider.GetInstance().GetSortTypeListStr(),FNTRequest.GetString("typeid"));
				}
				else
				{
					sorttype.AddTableData(DatabaseProvider.GetInstance().GetSortTypeListStr());
				}
				m_pagesize.Text=config.Pagesize.ToString();
				DataTable dt = UserGroups.GetUserGroupTable();
				// AddTree reads the group table back from ViewState, so the table must be stored
				// before the first call.
				this.ViewState["dt"] = dt;
				// Recursion starts from the top-level groups, those with layer 0 and parent 0.
				AddTree(0,dt.Select("layer=0 AND [parentid]=0"),null);
				allowupload.Attributes.Add("onclick","showdiv();");
				// The watermark box starts checked when config.Allowwatermark is 1.
				disablewatermark.Checked=config.Allowwatermark==1?true:false;
			}
			// The parent tree is built on first load only, so that a postback keeps the parent
			// chosen in the list. When an id is given, that category is preselected.
			if (!Page.IsPostBack && FNTRequest.GetString("id") != "")
			{
				parentid.BuildTree(Sorts.GetSortTree(),FNTRequest.GetString("id"),"├根目录");
			}
			else if (!Page.IsPostBack)
			{
				parentid.BuildTrees(Sorts.GetSortTree(),"├根目录");
			}
		}

		#region SetAfterDisplayOrder
		/// <summary>
		/// Example: if the largest sibling display order is 7, the update runs with 7 and the new
		/// child is given "8".
		/// </summary>
		public string SetAfterDisplayOrder(int currentdisplayorder)
		{
			//更新同级栏目的显示顺序
			DatabaseProvider.GetInstance().UpdateSortDisplayOrder(currentdisplayorder);
            return Convert.ToString(currentdisplayorder+1);
		}
		#endregion

		#region SetSubSortCount
		public void SetSubSortCount(int id)
		{
			//更新栏目的子栏目数
			DatabaseProvider.GetInstance().UpdateSubSortCount(id);
		}
		#endregion

		#region 提交添加子栏目
		private void SubmitAddChild()
		{
			if (!CheckCookie())
			{
				return;
			}
			// While unregistered, a new category is refused once there are already 20.
			if (!isregister)
			{
				if (Sorts.GetSortCount()>=20)
				{
					Alert("对不起，软件未注册只能添加20个栏目，如果要继续无限制的使用请您注册软件。");
					return;
				}
			}

			// A posted storage type of "0" means none was chosen.
			if (FNTRequest.GetString("sorttype") == "0")
			{
				Alert("请选择栏目存储类型。");
				return;
			}
			// An empty name only alerts; nothing is inserted because the rest of the work sits in
			// the else branch.
			if (sortname.Text.Trim()=="")
			{
				Alert("栏目名称不能为空。");
			}                                
			else
			{
				// A properties value of 2 is allowed only with the root ("0") as parent.
				if (Utils.StrToInt(properties.SelectedValue,0)==2)
				{
					if (parentid.SelectedValue!="0")
					{
						Alert("新建站点必须选择在根目录下。");
						return;
					}

				}


				if (parentid.SelectedValue != "0")
				{
					//获取该栏目的子子栏目的显示，取得最大显示
					DataRow drSort = DatabaseProvider.GetInstance().GetSort(Utils.StrToInt(parentid.SelectedValue,0));
					// The ancestor list extends the parent's own list: parent 12 with list "0,3"
					// gives "0,3,12".
					string parentidlist = drSort["parentidlist"].ToString().Trim() + "," + drSort["id"].ToString();
					string pathlist = "";
					// The breadcrumb appends a link to the parent after the parent's own path,
					// joined with " >> ". Properties 1 links to sortlist-{id}.{Extname}; other
					// kinds link to the type's list-page file name followed by -{id}.{Extname}.
					if(int.Parse(drSort["properties"].ToString())==1)
					{
						pathlist = drSort["pathlist"].ToString() == "" ? "<a href=\"sortlist-" + drSort["id"].ToString() + "." + config.Extname + "\">" + drSort["sortname"].ToString() + "</a>" : drSort["pathlist"].ToString() + " >> <a href=\"sortlist-" + drSort["id"].ToString() + "." + config.Extname + "\">" + drSort["sortname"].ToString() + "</a>";
					}
					else
					{
						pathlist = drSort["pathlist"].ToString() == "" ? "<a href=\""+System.IO.Path.GetFileNameWithoutExtension(global::Focus.Factory.Sorts.GetSortTypeListPage(int.Parse(drSort["typeid"].ToString())))  + "-" + drSort["id"].ToString() + "." + config.Extname + "\">" + drSort["sortname"].ToString() + "</a>" : drSort["pathlist"].ToString() + " >> <a href=\"" +System.IO.Path.GetFileNameWithoutExtension(global::Focus.Factory.Sorts.GetSortTypeListPage(int.Parse(drSort["typeid"].ToString()))) + "-"  + drSort["id"].ToString() + "." + config.Extname + "\">" + drSort["sortname"].ToString() + "</a>";
					}
					int systemdisplayorder = 0;
					//取得最大的显示位置
					DataTable dt = DatabaseProvider.GetInstance().GetSortMaxDisplayOrder(Utils.StrToInt(parentid.SelectedValue,0));
					// A parent with no children yields no value, so the new child is placed after
					// the parent's own display order instead.
					if (dt.Rows.Count>0 && dt.Rows[0][0].ToString()!="")
					{
						systemdisplayorder = System.Convert.ToInt32(dt.Rows[0][0].ToString());
					}
					else
					{
						systemdisplayorder = System.Convert.ToInt32(drSort["displayorder"].ToString()); 
					}
					// The new row starts with a subsortcount of "0", and the parent's count is
					// updated only after the insert.
					InsertSort(drSort["id"].ToString(), System.Convert.ToString(System.Convert.ToInt32(drSort["layer"].ToString()) + 1),parentidlist,"0",SetAfterDisplayOrder(systemdisplayorder),pathlist);
					//更新栏目的子栏目数
					SetSubSortCount(System.Convert.ToInt32(drSort["id"].ToString()));
				}
				else
				{
					//取得最大的显示位置
					int maxdisplayorder=DatabaseProvider.GetInstance().GetSortMaxDisplayOrder();
					
					// A root category gets layer 0, parent 0, ancestor list "0", an empty path and
					// the maximum order exactly as returned, with no +1.
					InsertSort("0","0","0","0",maxdisplayorder.ToString(),"");
				}

			}
		}
		#endregion
		#region InsertSort
		/// <summary>
		/// All numeric arguments arrive as strings and are converted with Convert.ToInt32, so
		/// non-numeric text throws.
		/// </summary>
		public void InsertSort(string parentid,string layer,string parentidlist,string subsortcount,string systemdisplayorder,string pathlist)
		{
			string Img;
			int Attachment = 0;
			Img = img.Text;
			string Type="image";
            //取得上传资源类型
            StringBuilder sbTemp = new StringBuilder();
            if (Type != "")
            {
                sbTemp.Append("[type]='");
                sbTemp.Append(Type);
                sbTemp.Append("'");
            }

            //获取当前设置允许上传的扩展名 过滤掉asp
            string Allowext = Attachments.GetAllowExt(sbTemp.ToString()).Replace("asp", "");

            int uploadid;
            // When a file is posted in the "uploadfile" field, the first saved attachment replaces
            // the image path typed in the img box, with backslashes turned into slashes under
            // upload/.
            if (Attachments.IsPostFile())
            {
               string attachmenttype = Attachments.GetAttachmentTypeArray(sbTemp.ToString());


                uploadid = 0;
                AttachmentInfo[] _attachs = Attachments.SaveRequestFiles(userid, attachmenttype, uploadid, config, "uploadfile");
                if (_attachs != null)
                {
                    int[] attachmentId = Attachments.CreateAttachments(_attachs);

                    Attachment = attachmentId[0];

                    Img = "upload/" + _attachs[0].Filename.Replace("\\", "/");
                   
                }
            }
			SortInfo sortinfo = new SortInfo();

			sortinfo.Typeid =  System.Convert.ToInt32( FNTRequest.GetString("sorttype"));
			sortinfo.Sortname = sortname.Text.Trim();
			// Here parentid is the string parameter, which hides the page's parentid dropdown
			// field.
			sortinfo.Parentid = System.Convert.ToInt32(parentid);
			sortinfo.Parentidlist = parentidlist;
			sortinfo.Pathlist = pathlist;
			sortinfo.Layer = System.Convert.ToInt32(layer);
			sortinfo.Subsortcount = System.Convert.ToInt32(subsortcount);
			sortinfo.Displayorder = System.Convert.ToInt32(systemdisplayorder);
			sortinfo.Otherurl = otherurl.Text;
			sortinfo.Navurl = navurl.Text;
			// A non-numeric page size falls back to config.Pagesize.
			sortinfo.Pagesize = Utils.StrToInt(m_pagesize.Text,config.Pagesize);
			sortinfo.Img = Img;
			sortinfo.Disablewatermark = disablewatermark.Checked?1:0; 
			sortinfo.System = system.Checked?1:0;
			sortinfo.Properties= Utils.StrToInt(properties.SelectedValue,0);
			// An attachment id of zero means no upload and is stored as an empty string.
			sortinfo.Attachments = Attachment==0?"":Attachment.ToString();
			sortinfo.Hidden = hidden.Checked?1:0;
            sortinfo.Decomposition = decomposition.Checked ? 1 : 0;
			sortinfo.Allowcomment = allowcomment.Checked?1:0;
			sortinfo.Postdatetime = Utils.GetDateTime();
			sortinfo.Updatetime = Utils.GetDateTime();
			string grouplist="";	
			// Checked group ids are joined with commas, for example "1,4,7"; when none are
			// checked, the result is an empty string.
			TreeNodeCollection tnc = TreeView1.CheckedNodes;
			foreach (TreeNode tn in tnc) 
			{
				grouplist += grouplist==""?tn.Value:","+tn.Value;
			}
			sortinfo.Groupflag = grouplist;
			int retval = Sorts.AddSort(sortinfo);
			// A positive return is taken as the new category's id and is used to bind the uploaded
			// image to it.
			if(retval > 0)
			{//绑定资源到新添加的栏目
                if (Attachment > 0)
                {
                    Attachments.UpdateAttachment(Attachment.ToString(), 0, retval, sortinfo.Typeid);
                }
				if (config.Adminvistlog == 1)
				{
					AdminVistLogs.InsertLog(userid, username, usergroupid, grouptitle, ip, "添加新栏目", "名称为: " + sortname.Text.Trim());
				}
				RegisterStartupScript("PAGE", Utils.Location("sortmanage.aspx"));
			}
			else
			{
				Alert("无法更新数据库,请检查输入是否正确");
			}
		}
		#endregion

		#region 递归子版块
		/// <summary>
		/// Adds the given group rows as tree nodes. Rows at layer 0 go to the tree root with the
		/// folder icon; deeper rows go under parentNode with the users icon. A row whose
		/// subgroupcount is above 0 recurses into the rows one layer deeper that have it as parent;
		/// for example, group 2 at layer 0 selects "layer=1 AND parentid=2".
		/// </summary>
		protected void AddTree(int layer, DataRow[] drs,TreeNode parentNode)
		{
			DataTable dt = (DataTable)this.ViewState["dt"];
			if (layer == 0)
			{
				for (int i = 0; i < drs.Length; i++)
				{
					TreeNode tn = new TreeNode();
					tn.ImageUrl = "images/folders.gif";
					tn.Text = drs[i]["groupname"].ToString();
					tn.Value = drs[i]["groupid"].ToString();
					tn.ShowCheckBox = true;
					TreeView1.Nodes.Add(tn);
					if (Convert.ToInt32(drs[i]["subgroupcount"].ToString()) > 0)
					{
						int NextLayer = Convert.ToInt32(drs[i]["layer"].ToString());
						AddTree(++NextLayer, dt.Select("layer=" + NextLayer + " AND parentid=" + drs[i]["groupid"].ToString()), tn);
					}
				}
			}
			else
			{
				for (int i = 0; i < drs.Length; i++)
				{
					TreeNode tn = new TreeNode();
					tn.ImageUrl = "images/users.gif";
					tn.Text = drs[i]["groupname"].ToString();
					tn.Value = drs[i]["groupid"].ToString();
					tn.ShowCheckBox = true;
					parentNode.ChildNodes.Add(tn);
					if (Convert.ToInt32(drs[i]["subgroupcount"].ToString()) > 0)
					{
						int NextLayer = Convert.ToInt32(drs[i]["layer"].ToString());
						AddTree(++NextLayer,dt.Select("layer=" + NextLayer + " AND parentid=" + drs[i]["groupid"].ToString()), tn);
					}
				}	
			}
		}	
		#endregion
 
		protected void Button1_Click(object sender, System.EventArgs e)
		{
			SubmitAddChild();		
		}
	}
}
