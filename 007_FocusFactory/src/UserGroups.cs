/*
 * Manages a tree of user groups linked by parentid, plus the permission flags each group carries.
 * Add, update and delete go to the database provider and then clear the "/Focus/UserGroupList" and
 * "/Focus/UserGroupTable" admin caches. Update and delete also recompute each group's layer and
 * node path, child count and display order. Walks through the subtree use the shared static
 * ChildNode string, which FindChildNode appends to, so each caller resets it to "0" before a walk.
 * GetUserGroupList and GetUserGroupTable fill those caches on first read and serve them until
 * reset.
 */
using System;
using System.Data;
using System.Text;
using Focus.Common;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
	/// <summary>
	/// 用户组权限管理
	/// </summary>
	public class UserGroups
	{
        /// <summary>
        /// Accumulator for FindChildNode, which appends ",id" for every node it visits; it is also
        /// that method's lock object.
        /// </summary>
        public static string ChildNode = "0";

		/// <summary>
		/// 添加用户组
		/// </summary>
		/// <param name="_usergroupinfo">实体状态的用户组信息</param>
		/// <returns>succeed: true; failed: false</returns>
		public static bool AddUserGroup(UserGroupInfo _usergroupinfo)
		{
			try
			{
				// Unlike update and delete, adding does not recompute layers, child counts or
				// display order; it only clears the caches.
				DatabaseProvider.GetInstance().AddUserGroup(_usergroupinfo);

				AdminCaches.ReSetCache("/Focus/UserGroupList");
				AdminCaches.ReSetCache("/Focus/UserGroupTable");

				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// 更新用户组
		/// </summary>
		/// <param name="_usergroupinfo">实体状态的用户组信息</param>
		/// <returns>succeed: true; failed:false</returns>
		public static bool UpdateUserGroup(UserGroupInfo _usergroupinfo)
		{
			// A group cannot be its own parent.
			if (_usergroupinfo.Groupid == _usergroupinfo.Parentid)
			{
				return false;
			}

			try
			{
				// A parentid of 0 means top level, so no cycle check is needed.
				if (_usergroupinfo.Parentid != 0)
				{
					ChildNode = "0";
					// FindChildNode returns "0" plus the group's subtree; for group 2 with child 5
					// it gives "0,2,5", so choosing 5 as the new parent is refused.
					if (Utils.InArray(_usergroupinfo.Parentid.ToString(), FindChildNode(_usergroupinfo.Groupid.ToString())))
					{
						return false;
					}
				}

				// Layers are recomputed before counts and display order, and both read the
				// database rather than the cache, which is cleared last.
				DatabaseProvider.GetInstance().UpdateUserGroup(_usergroupinfo);

				//更新数据缓存
				SetUserGrouplayer();
				SetUserGroupSubCountAndDispalyorder();
				AdminCaches.ReSetCache("/Focus/UserGroupList");
				AdminCaches.ReSetCache("/Focus/UserGroupTable");

				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// 删除用户组
		/// </summary>
		/// <param name="groupid">用户组编号</param>
		/// <returns>succeed: true; failed: false</returns>
		public static bool DeleteUserGroup(int groupid)
		{
			// 判断是否为系统内置或模板级用户组
			if (DatabaseProvider.GetInstance().IsSystemOrTemplateUserGroup(groupid))
			{
				// Groups the provider reports as system or template groups are never deleted.
				return false;
			}

			try
			{
				DatabaseProvider.GetInstance().DeleteUserGroupById(groupid);

				//更新数据缓存
				SetUserGrouplayer();
				SetUserGroupSubCountAndDispalyorder();
				AdminCaches.ReSetCache("/Focus/UserGroupList");
				AdminCaches.ReSetCache("/Focus/UserGroupTable");

				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// 设置用户组所属层级
		/// </summary>
		public static void SetUserGrouplayer()
		{
			// Reads the table directly from the database, not the cached copy.
			DataTable dt = DatabaseProvider.GetInstance().GetUserGroupTable();
			foreach (DataRow dr in dt.Rows)
			{
				int Layer = 0;
				string layertmp;
				string Nodepath = "";
				string parentid = dr["parentid"].ToString().Trim();
				
				if (parentid == "0")
				{
					// Top-level groups get layer 0 and node path "0".
					DatabaseProvider.GetInstance().SetUserGrouplayer(Layer, "0", int.Parse(dr["groupid"].ToString()));
				}
				else
				{
					// Each step asks the database for one parent; the loop ends only when a lookup
					// yields 0. Example: group 9 with parent 4, whose parent is 1, whose parent is
					// 0, ends with Layer 2 and node path "1,4".
					while (true)
					{
						layertmp = parentid;
						parentid = DatabaseProvider.GetInstance()
                            .GetUserGroupParentidById(int.Parse(parentid)).ToString();
						Layer++;
						
						if (parentid != "0")
						{
							Nodepath = layertmp + "," + Nodepath;
						}
						else
						{
							Nodepath = layertmp + "," + Nodepath;
							// Substring drops the trailing comma left by the concatenation.
							DatabaseProvider.GetInstance().SetUserGrouplayer(Layer, Nodepath.Substring(0, Nodepath.Length - 1)
                                , int.Parse(dr["groupid"].ToString()));
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// First stores each group's direct-child count, then numbers every group in depth-first
		/// order, root by root.
		/// </summary>
		public static void SetUserGroupSubCountAndDispalyorder()
		{
			DataTable dt = DatabaseProvider.GetInstance().GetUserGroupTable();
			
			foreach (DataRow dr in dt.Rows)
			{
				// DataTable.Select("parentid=5") returns group 5's direct children, so its length
				// is the child count.
				DatabaseProvider.GetInstance().UpdateSubUserGroupCount(
                    dt.Select("parentid=" + dr["groupid"].ToString()).Length, int.Parse(dr["groupid"].ToString()));
			}

			// With a single group, display order is left as it is.
			if (dt.Rows.Count == 1) return;

			int displayorder = 1;
			foreach (DataRow dr in dt.Select("parentid=0"))
			{
				if (dr["parentid"].ToString() == "0")
				{
					// Reset before each root so its walk does not include the previous root's ids.
					ChildNode = "0";
					
                    // For root 1, "0,1,3,4" becomes ",0,1,3,4", then "1,3,4" after removing ",0,".
                    // Parents precede children, and displayorder carries on across roots: if root
                    // 1 takes 1 to 3, the next root starts at 4.
                    string[] Node = ("," + FindChildNode(dr["groupid"].ToString())).Replace(",0,", "").Split(',');
                    foreach (string n in Node)
					{
                        DatabaseProvider.GetInstance().UpdateDisplayorderInUserGroupById(displayorder, int.Parse(n));
						displayorder++;
					}
				}
			}
		}

		/// <summary>
		/// 递归查询所有子类ID
		/// </summary>
		/// <param name="correntfid">起始的ID</param>
		/// <returns>child groups</returns>
		public static string FindChildNode(string correntfid)
		{
			// The lock is re-entrant for the same thread, so the recursive calls below do not
			// block.
			lock (ChildNode)
			{
				DataTable dt = DatabaseProvider.GetInstance().GetIdInUserGroupByParentid(int.Parse(correntfid));

				// Pre-order: a node's id is appended before any of its children.
				ChildNode = ChildNode + "," + correntfid;

				if (dt.Rows.Count > 0)
				{
					foreach (DataRow dr in dt.Rows)
					{
						FindChildNode(dr["groupid"].ToString());
					}

					dt.Dispose();
				}
				else
				{
					dt.Dispose();
				}

				// Returns everything accumulated, including anything left in ChildNode before the
				// call.
				return ChildNode;
			}
		}


		/// <summary>
		/// Builds one UserGroupInfo per row and caches the array until ReSetCache clears it. A flag
		/// value that short.Parse rejects throws, uncaught, and nothing is cached.
		/// </summary>
		public static UserGroupInfo[] GetUserGroupList()
		{
			UserGroupInfo[] usergrouparray = AdminCaches.GetCache("/Focus/UserGroupList") as UserGroupInfo[];

			if (usergrouparray == null)
			{
				DataTable dt;

				dt = DatabaseProvider.GetInstance().GetUserGroups();

				usergrouparray = new UserGroupInfo[dt.Rows.Count];

				int count = 0;
				foreach(DataRow dr in dt.Rows)
				{
					UserGroupInfo Usergroupinfo = new UserGroupInfo();

					Usergroupinfo.Groupid = int.Parse(dr["groupid"].ToString());
					Usergroupinfo.Parentid = int.Parse(dr["parentid"].ToString());
					Usergroupinfo.Layer = (int)short.Parse(dr["layer"].ToString());
					Usergroupinfo.Displayorder = int.Parse(dr["displayorder"].ToString());
					Usergroupinfo.Subgroupcount = int.Parse(dr["subgroupcount"].ToString());
					Usergroupinfo.Type = (int)short.Parse(dr["type"].ToString());
					Usergroupinfo.System = (int)short.Parse(dr["system"].ToString());
					Usergroupinfo.Groupname = dr["groupname"].ToString().Trim();
					Usergroupinfo.Properties = (int)short.Parse(dr["properties"].ToString());
					Usergroupinfo.Note = dr["note"].ToString().Trim();

					Usergroupinfo.AllowAdmin = (int)short.Parse(dr["allowadmin"].ToString());
					Usergroupinfo.Allowctrl = (int)short.Parse(dr["allowctrl"].ToString());

					Usergroupinfo.AdminAttach = (int)short.Parse(dr["adminattach"].ToString());
					Usergroupinfo.AdminLog = (int)short.Parse(dr["adminlog"].ToString());
					Usergroupinfo.AdminSort = (int)short.Parse(dr["adminsort"].ToString());
					Usergroupinfo.AdminGroup = (int)short.Parse(dr["admingroup"].ToString());
					Usergroupinfo.AdminUser = (int)short.Parse(dr["adminuser"].ToString());
					Usergroupinfo.AdminSorts = dr["adminsorts"].ToString();

					Usergroupinfo.AllowVisit = (int)short.Parse(dr["allowvisit"].ToString());
					Usergroupinfo.AllowLogin = (int)short.Parse(dr["allowlogin"].ToString());

					Usergroupinfo.AllowComment = (int)short.Parse(dr["allowcomment"].ToString());
					Usergroupinfo.AllowLiuyan = (int)short.Parse(dr["allowliuyan"].ToString());

					Usergroupinfo.AllowVote = (int)short.Parse(dr["allowvote"].ToString());
					Usergroupinfo.AllowPost = (int)short.Parse(dr["allowpost"].ToString());
					Usergroupinfo.AllowState = (int)short.Parse(dr["allowstate"].ToString());
					Usergroupinfo.AllowRec = (int)short.Parse(dr["allowrec"].ToString());
					Usergroupinfo.AllowTop = (int)short.Parse(dr["allowtop"].ToString());
					Usergroupinfo.AllowFocus = (int)short.Parse(dr["allowfocus"].ToString());
					Usergroupinfo.AllowNews = (int)short.Parse(dr["allownews"].ToString());
					Usergroupinfo.AllowImgnews = (int)short.Parse(dr["allowimgnews"].ToString());
					Usergroupinfo.AllowIndex = (int)short.Parse(dr["allowindex"].ToString());
                    Usergroupinfo.AdminComment = (int)short.Parse(dr["admincomment"].ToString());

					usergrouparray[count] = Usergroupinfo;
					count ++;
				}

				AdminCaches.AddCache("/Focus/UserGroupList", usergrouparray);
			}
			return usergrouparray;
		}

		/// <summary>
		/// 获取单个用户组信息
		/// </summary>
		/// <param name="groupid">用户组编号</param>
		/// <returns>用户组信息</returns>
		public static UserGroupInfo GetUserGroupInfo(int groupid)
		{
			UserGroupInfo[] usergroupinfoarray = GetUserGroupList();
			
			// Group 4 is served by position, as the array's fourth element, not by searching; ids
			// that match nothing fall back to the same element.
			if(groupid == 4)
				return usergroupinfoarray[3];

			int count = 0;
			foreach(UserGroupInfo usergroupinfo in usergroupinfoarray)
			{
				if(usergroupinfo.Groupid == groupid)
				{
					return usergroupinfoarray[count];
				}

				count ++;
			}
			return usergroupinfoarray[3];
		}


		public static DataTable GetUserGroupTable()
		{
			// Served from the admin cache until the add, update or delete methods reset it.
			DataTable dt = AdminCaches.GetCache("/Focus/UserGroupTable") as DataTable;

			if(dt == null)
			{
				dt = DatabaseProvider.GetInstance().GetUserGroupTable();
				AdminCaches.AddCache("/Focus/UserGroupTable",dt);
			}
			return dt;
		}

		/// <summary>
		/// 获取用户组树
		/// </summary>
		/// <returns>string</returns>
        public static string GetUserGroupTree()
		{
			return DatabaseProvider.GetInstance().GetUserGroupTree();
		}


		/// <summary>
		/// 获取与一组分类相关的所有父类ID
		/// </summary>
		/// <param name="allowsorts">类别列表</param>
		/// <returns>结果字串</returns>
		public static string GetAllowSorts(string allowsorts)
		{
			// Empty input, or input that Utils.IsNumericArray rejects, is returned unchanged.
			if(allowsorts.Trim() == "")	
				return allowsorts;
        
			if(!Utils.IsNumericArray(allowsorts.Split(',')))
				return allowsorts;

			StringBuilder ParentidList = new StringBuilder();

			foreach(string sid in allowsorts.Split(','))
			{
				if(sid !="")
				{
					// Every sort id's parent chain comes from Sorts.GetSortParentidList.
					string[] Parentid = Sorts.GetSortParentidList(Convert.ToInt32(sid)).Split(',');

					foreach(string pid in Parentid)
					{
						// A parent id is appended only if Utils.InArray does not find it in the
						// result so far. If GetSortParentidList(5) gives "1,2", then "5" becomes
						// "5,1,2".
						if(!Utils.InArray(pid, allowsorts+ParentidList.ToString().Trim()))
						{
							ParentidList.Append(",");
							ParentidList.Append(pid);
						}
					}
				}
			}


			return allowsorts+ParentidList.ToString().Trim();
		}
	}
}
