/*
 * Inserts and updates rows of the prefixed usergroups table in SQL Server, keeping the group
 * tree's bookkeeping columns in step when a group moves. Each table name is built from
 * BaseConfigs.GetTablePrefix, and the column values of the insert and the final updates are passed
 * as DbHelper.MakeInParam parameters. AddUserGroup writes one row as given and touches no other
 * row, so the caller must already have set layer, displayorder, parentidlist and subgroupcount.
 * UpdateUserGroup first reads the stored row and then picks one of four branches, depending on
 * whether the new parent is zero and whether it differs from the stored one. Only the branches
 * that change the parent adjust subgroupcount on other rows, and only the move under a non-zero
 * parent shifts displayorder across the table.
 */
namespace  Focus.Data.SqlServer
{
	using System;
	using System.Data;
	using System.Data.Common;
	using Focus.DataBase;
	using Focus.Entity;
	using Focus.Config;
	using Focus.Common;

	/// <summary>
	/// 数据库操作类，包括备份及还原数据库操作
	/// </summary>
	public partial class DataProvider : IDataProvider
	{


		/// <summary>
		/// 添加信息
		/// </summary>
		/// <param name="_usergroupinfo">添加的用户组信息</param>
		public  void AddUserGroup(UserGroupInfo _usergroupinfo)
		{
			
			// One parameter for each inserted column, typed to match it: Int for parentid,
			// displayorder and subgroupcount, SmallInt for layer and the flag columns, and
			// NVarChar capped at 255, 50, 100 or 500 characters for the text columns. Each
			// parameter name must match a placeholder in the INSERT text below, or the command
			// fails.
			DbParameter[] Parms={
								   DbHelper.MakeInParam("@parentid",(DbType)SqlDbType.Int,4,_usergroupinfo.Parentid),
								   DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Layer),
								   DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,_usergroupinfo.Displayorder),
								   DbHelper.MakeInParam("@subgroupcount",(DbType)SqlDbType.Int,4,_usergroupinfo.Subgroupcount),
								   DbHelper.MakeInParam("@type",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Type),
								   DbHelper.MakeInParam("@system",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.System),
								   DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,255,_usergroupinfo.Parentidlist),
								   DbHelper.MakeInParam("@groupname",(DbType)SqlDbType.NVarChar,50,_usergroupinfo.Groupname),
								   DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Properties),
								   DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,100,_usergroupinfo.Note),
								   DbHelper.MakeInParam("@allowadmin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowAdmin),
								   DbHelper.MakeInParam("@allowctrl",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Allowctrl),
								   DbHelper.MakeInParam("@adminattach",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminAttach),
								   DbHelper.MakeInParam("@adminlog",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminLog),
								   DbHelper.MakeInParam("@adminsort",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminSort),
								   DbHelper.MakeInParam("@admingroup",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminGroup),
								   DbHelper.MakeInParam("@adminuser",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminUser),
								   DbHelper.MakeInParam("@adminsorts",(DbType)SqlDbType.NVarChar,500,_usergroupinfo.AdminSorts),
								   DbHelper.MakeInParam("@allowvisit",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVisit),
								   DbHelper.MakeInParam("@allowlogin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLogin),
								   DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowComment),
								   DbHelper.MakeInParam("@allowliuyan",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLiuyan),
								   DbHelper.MakeInParam("@allowvote",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVote),
								   DbHelper.MakeInParam("@allowstate",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowState),
								   DbHelper.MakeInParam("@allowrec",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowRec),
								   DbHelper.MakeInParam("@allowtop",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowTop),
								   DbHelper.MakeInParam("@allowfocus",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowFocus),
								   DbHelper.MakeInParam("@allownews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowNews),
								   DbHelper.MakeInParam("@allowimgnews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowImgnews),
								   DbHelper.MakeInParam("@allowindex",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowIndex),
								   DbHelper.MakeInParam("@admincomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminComment)
					};

			// groupid is not in the column list, so the database fills it. The method returns
			// nothing, so the caller does not learn the new id here. The parent's subgroupcount is
			// not incremented and no displayorder is shifted.
			string commandText=string.Format("INSERT INTO [{0}usergroups]([parentid],[layer],[displayorder],[subgroupcount],[type],[system],[parentidlist],[groupname],[properties],[note],[allowadmin],[allowctrl],[adminattach],[adminlog],[adminsort],[admingroup],[adminuser],[adminsorts],[allowvisit],[allowlogin],[allowcomment],[allowliuyan],[allowvote],[allowstate],[allowrec],[allowtop],[allowfocus],[allownews],[allowimgnews],[allowindex],[admincomment]) VALUES(@parentid,@layer,@displayorder,@subgroupcount,@type,@system,@parentidlist,@groupname,@properties,@note,@allowadmin,@allowctrl,@adminattach,@adminlog,@adminsort,@admingroup,@adminuser,@adminsorts,@allowvisit,@allowlogin,@allowcomment,@allowliuyan,@allowvote,@allowstate,@allowrec,@allowtop,@allowfocus,@allownews,@allowimgnews,@allowindex,@admincomment)",BaseConfigs.GetTablePrefix);
			// Runs the insert once and discards the affected-row count.
			DbHelper.ExecuteNonQuery(CommandType.Text,commandText,Parms);

		}

		/// <summary>
		/// 修改信息
		/// </summary>
		/// <param name="_usergroupinfo">修改信息</param>
		public void UpdateUserGroup(UserGroupInfo _usergroupinfo)
		{
			// Decision table. The new Parentid is non-zero and differs from the stored one: the
			// group moves under a new parent, and counters and display order are rebuilt. It is
			// non-zero and unchanged: only the descriptive and permission columns are written. It
			// is zero and differs: the group becomes top-level. It is zero and unchanged: the
			// group stays top-level. No branch writes subgroupcount, type or system for the edited
			// group itself.
			string commandText="";
			commandText=string.Format("SELECT TOP 1 *  FROM [{0}usergroups] WHERE [groupid]={1}",BaseConfigs.GetTablePrefix,_usergroupinfo.Groupid.ToString());			
			// The stored row is read before any write, so the old parentid can be compared and its
			// parent's counter decremented. If no row has this groupid, Rows[0] throws and nothing
			// is written.
			DataRow drpre =DbHelper.ExecuteDataset(CommandType.Text,commandText).Tables[0].Rows[0];
			// A Parentid of 0 means the group has no parent. The top-level branches below write
			// layer 0 and parentidlist "0" for it.
			if(_usergroupinfo.Parentid!=0)
			{
				// The stored parentid is compared through its string form. A NULL value becomes an
				// empty string, and Convert.ToInt32 then throws a FormatException.
				if (Convert.ToInt32(drpre["parentid"].ToString()) != _usergroupinfo.Parentid)
				{
					// The new parent is loaded before any counter or order change. If that id has
					// no row, the method throws here, before anything is modified.
					DataRow drparent =DbHelper.ExecuteDataset(CommandType.Text,"SELECT TOP 1 *  FROM ["+BaseConfigs.GetTablePrefix+"usergroups] WHERE [groupid]="+_usergroupinfo.Parentid.ToString()).Tables[0].Rows[0];
					// The old parent loses one child. If the group was top-level before, the
					// stored parentid is 0, and this UPDATE targets groupid 0.
					DbHelper.ExecuteDataset(CommandType.Text,"UPDATE ["+BaseConfigs.GetTablePrefix+"usergroups] SET [subgroupcount]=[subgroupcount]-1 WHERE [groupid]="+drpre["parentid"].ToString());
					// Opens a slot directly after the new parent across the whole table. Example:
					// the parent has displayorder 7, so every row with displayorder 8 or more
					// moves up by one and 8 is left free. The parent itself (7) is below the
					// threshold, so the value already read into drparent stays current. The moved
					// group's own row may be bumped as well, but the final UPDATE overwrites its
					// displayorder.
					commandText=string.Format("UPDATE ["+BaseConfigs.GetTablePrefix+"usergroups] SET [displayorder]=[displayorder]+1 WHERE [displayorder]>={0}",Convert.ToString(Convert.ToInt32(drparent["displayorder"].ToString())+1));
					DbHelper.ExecuteDataset(CommandType.Text,commandText);
					// The new parent gains one child. It runs after the shift, which does not
					// touch subgroupcount, so the order of these two steps does not matter.
					DbHelper.ExecuteDataset(CommandType.Text,"UPDATE ["+BaseConfigs.GetTablePrefix+"usergroups] SET [subgroupcount]=[subgroupcount]+1 WHERE [groupid]="+_usergroupinfo.Parentid.ToString());
					// The computed values are written back into the caller's object, so after the
					// call it holds the new Layer, Displayorder and Parentidlist. Example: a
					// parent at layer 1 puts the group at layer 2.
					_usergroupinfo.Layer=Convert.ToInt32(drparent["layer"].ToString())+1;
					// This is the slot freed by the shift above. With a parent at displayorder 7,
					// the group gets 8.
					_usergroupinfo.Displayorder=Convert.ToInt32(drparent["displayorder"].ToString().Trim())+1;
					// A parentidlist of "0" marks a top-level parent, so the ancestor list starts
					// with just the parent's id. Example: parent 5 with list "0" gives "5".
					if(drparent["parentidlist"].ToString().Trim()=="0")
					{
						_usergroupinfo.Parentidlist=_usergroupinfo.Parentid.ToString();
					}
					else
					{
						// Otherwise the parent's id is appended to the parent's own ancestor list.
						// Example: parent 5 with list "2" gives "2,5". Each move through this
						// branch makes the list one id longer, and it must stay within the
						// 255-character parameter size.
						_usergroupinfo.Parentidlist=drparent["parentidlist"].ToString().Trim()+","+_usergroupinfo.Parentid.ToString();
					}
					// Carries the recomputed parentid, layer, displayorder and parentidlist
					// together with every descriptive and permission column. The groupid is passed
					// last and used only as the WHERE key.
					DbParameter[] Parms={
											
											 DbHelper.MakeInParam("@parentid",(DbType)SqlDbType.Int,4,_usergroupinfo.Parentid),
											 DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Layer),
											 DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,_usergroupinfo.Displayorder),						
											 DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,255,_usergroupinfo.Parentidlist),
											 DbHelper.MakeInParam("@groupname",(DbType)SqlDbType.NVarChar,50,_usergroupinfo.Groupname),
											 DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Properties),
											 DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,100,_usergroupinfo.Note),
											 DbHelper.MakeInParam("@allowadmin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowAdmin),
											 DbHelper.MakeInParam("@allowctrl",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Allowctrl),
											 DbHelper.MakeInParam("@adminattach",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminAttach),
											 DbHelper.MakeInParam("@adminlog",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminLog),
											 DbHelper.MakeInParam("@adminsort",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminSort),
											 DbHelper.MakeInParam("@admingroup",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminGroup),
											 DbHelper.MakeInParam("@adminuser",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminUser),
											 DbHelper.MakeInParam("@adminsorts",(DbType)SqlDbType.NVarChar,500,_usergroupinfo.AdminSorts),
											 DbHelper.MakeInParam("@allowvisit",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVisit),
											 DbHelper.MakeInParam("@allowlogin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLogin),
											 DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowComment),
											 DbHelper.MakeInParam("@allowliuyan",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLiuyan),
											 DbHelper.MakeInParam("@allowvote",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVote),
											 DbHelper.MakeInParam("@allowstate",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowState),
											 DbHelper.MakeInParam("@allowrec",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowRec),
											 DbHelper.MakeInParam("@allowtop",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowTop),
											 DbHelper.MakeInParam("@allowfocus",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowFocus),
											 DbHelper.MakeInParam("@allownews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowNews),
											 DbHelper.MakeInParam("@allowimgnews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowImgnews),
											 DbHelper.MakeInParam("@allowindex",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowIndex),
											 DbHelper.MakeInParam("@admincomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminComment),
											 DbHelper.MakeInParam("@groupid",(DbType)SqlDbType.Int,4,_usergroupinfo.Groupid)
									};

					// The group's own row is written last, after both counters and the shift, so
					// it lands in the slot opened for it.
					commandText=string.Format("UPDATE [{0}usergroups] SET [parentid]=@parentid,[layer]=@layer,[displayorder]=@displayorder,[parentidlist]=@parentidlist,[groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteDataset(CommandType.Text,commandText,Parms);
				}
				else
				{
					// The parent is unchanged, so parentid, layer, displayorder and parentidlist
					// keep their stored values. Any changes the caller made to those properties on
					// the object are ignored here.
					DbParameter[] Parms={
											 DbHelper.MakeInParam("@groupname",(DbType)SqlDbType.NVarChar,50,_usergroupinfo.Groupname),
											 DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Properties),
											 DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,100,_usergroupinfo.Note),
											 DbHelper.MakeInParam("@allowadmin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowAdmin),
											 DbHelper.MakeInParam("@allowctrl",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Allowctrl),
											 DbHelper.MakeInParam("@adminattach",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminAttach),
											 DbHelper.MakeInParam("@adminlog",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminLog),
											 DbHelper.MakeInParam("@adminsort",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminSort),
											 DbHelper.MakeInParam("@admingroup",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminGroup),
											 DbHelper.MakeInParam("@adminuser",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminUser),
											 DbHelper.MakeInParam("@adminsorts",(DbType)SqlDbType.NVarChar,500,_usergroupinfo.AdminSorts),
											 DbHelper.MakeInParam("@allowvisit",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVisit),
											 DbHelper.MakeInParam("@allowlogin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLogin),
											 DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowComment),
											 DbHelper.MakeInParam("@allowliuyan",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLiuyan),
											 DbHelper.MakeInParam("@allowvote",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVote),
											 DbHelper.MakeInParam("@allowstate",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowState),
											 DbHelper.MakeInParam("@allowrec",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowRec),
											 DbHelper.MakeInParam("@allowtop",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowTop),
											 DbHelper.MakeInParam("@allowfocus",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowFocus),
											 DbHelper.MakeInParam("@allownews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowNews),
											 DbHelper.MakeInParam("@allowimgnews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowImgnews),
											 DbHelper.MakeInParam("@allowindex",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowIndex),
											 DbHelper.MakeInParam("@admincomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminComment),
											 DbHelper.MakeInParam("@groupid",(DbType)SqlDbType.Int,4,_usergroupinfo.Groupid)
									};

					// The SET list holds only the descriptive and permission columns, so no other
					// row and no tree column is affected.
					commandText=string.Format("UPDATE [{0}usergroups] SET [groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteDataset(CommandType.Text,commandText,Parms);
				}
			}
			else
			{
				// The group is becoming top-level. The old parent loses one child on this path,
				// and no displayorder gap is opened.
				if (Convert.ToInt32(drpre["parentid"].ToString()) !=_usergroupinfo.Parentid) 
				{
					// The old parent loses one child. Unlike the move under a new parent, no
					// displayorder gap is opened and no other counter is raised.
					DbHelper.ExecuteDataset(CommandType.Text,"UPDATE ["+BaseConfigs.GetTablePrefix+"usergroups] SET [subgroupcount]=[subgroupcount]-1 WHERE [groupid]="+drpre["parentid"].ToString());
					// Uses constants rather than the object's values: parentid 0, layer 0,
					// parentidlist "0". The displayorder comes from GetUserGroupMaxDisplayOrder(),
					// called while this array is built, after the decrement and before the row
					// update. These values are not copied back into _usergroupinfo.
					DbParameter[] Parms={
											 DbHelper.MakeInParam("@parentid",(DbType)SqlDbType.Int,4,0),
											 DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,0),
											 DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,GetUserGroupMaxDisplayOrder()),
											 DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,255,"0"),
											 DbHelper.MakeInParam("@groupname",(DbType)SqlDbType.NVarChar,50,_usergroupinfo.Groupname),
											 DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Properties),
											 DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,100,_usergroupinfo.Note),
											 DbHelper.MakeInParam("@allowadmin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowAdmin),
											 DbHelper.MakeInParam("@allowctrl",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Allowctrl),
											 DbHelper.MakeInParam("@adminattach",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminAttach),
											 DbHelper.MakeInParam("@adminlog",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminLog),
											 DbHelper.MakeInParam("@adminsort",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminSort),
											 DbHelper.MakeInParam("@admingroup",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminGroup),
											 DbHelper.MakeInParam("@adminuser",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminUser),
											 DbHelper.MakeInParam("@adminsorts",(DbType)SqlDbType.NVarChar,500,_usergroupinfo.AdminSorts),
											 DbHelper.MakeInParam("@allowvisit",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVisit),
											 DbHelper.MakeInParam("@allowlogin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLogin),
											 DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowComment),
											 DbHelper.MakeInParam("@allowliuyan",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLiuyan),
											 DbHelper.MakeInParam("@allowvote",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVote),
											 DbHelper.MakeInParam("@allowstate",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowState),
											 DbHelper.MakeInParam("@allowrec",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowRec),
											 DbHelper.MakeInParam("@allowtop",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowTop),
											 DbHelper.MakeInParam("@allowfocus",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowFocus),
											 DbHelper.MakeInParam("@allownews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowNews),
											 DbHelper.MakeInParam("@allowimgnews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowImgnews),
											 DbHelper.MakeInParam("@allowindex",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowIndex),
											 DbHelper.MakeInParam("@admincomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminComment),
											 DbHelper.MakeInParam("@groupid",(DbType)SqlDbType.Int,4,_usergroupinfo.Groupid)
									};

					// Rewrites the tree columns with the top-level values above, along with every
					// descriptive and permission column, keyed on groupid.
					commandText=string.Format("UPDATE [{0}usergroups] SET [parentid]=@parentid,[layer]=@layer,[displayorder]=@displayorder,[parentidlist]=@parentidlist,[groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteDataset(CommandType.Text,commandText,Parms);
				}
				else
				{
					// The group was already top-level. parentid, layer and parentidlist are
					// re-written as 0, 0 and "0", and no counter on any other row changes.
					DbParameter[] Parms={
											 DbHelper.MakeInParam("@parentid",(DbType)SqlDbType.Int,4,0),
											 DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,0),
											 DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,255,"0"),
											 DbHelper.MakeInParam("@groupname",(DbType)SqlDbType.NVarChar,50,_usergroupinfo.Groupname),
											 DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Properties),
											 DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,100,_usergroupinfo.Note),
											 DbHelper.MakeInParam("@allowadmin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowAdmin),
											 DbHelper.MakeInParam("@allowctrl",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.Allowctrl),
											 DbHelper.MakeInParam("@adminattach",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminAttach),
											 DbHelper.MakeInParam("@adminlog",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminLog),
											 DbHelper.MakeInParam("@adminsort",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminSort),
											 DbHelper.MakeInParam("@admingroup",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminGroup),
											 DbHelper.MakeInParam("@adminuser",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminUser),
											 DbHelper.MakeInParam("@adminsorts",(DbType)SqlDbType.NVarChar,500,_usergroupinfo.AdminSorts),
											 DbHelper.MakeInParam("@allowvisit",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVisit),
											 DbHelper.MakeInParam("@allowlogin",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLogin),
											 DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowComment),
											 DbHelper.MakeInParam("@allowliuyan",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowLiuyan),
											 DbHelper.MakeInParam("@allowvote",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowVote),
											 DbHelper.MakeInParam("@allowstate",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowState),
											 DbHelper.MakeInParam("@allowrec",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowRec),
											 DbHelper.MakeInParam("@allowtop",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowTop),
											 DbHelper.MakeInParam("@allowfocus",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowFocus),
											 DbHelper.MakeInParam("@allownews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowNews),
											 DbHelper.MakeInParam("@allowimgnews",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowImgnews),
											 DbHelper.MakeInParam("@allowindex",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AllowIndex),
											 DbHelper.MakeInParam("@admincomment",(DbType)SqlDbType.SmallInt,2,_usergroupinfo.AdminComment),
											 DbHelper.MakeInParam("@groupid",(DbType)SqlDbType.Int,4,_usergroupinfo.Groupid)
									};

					// displayorder is left out of the SET list, so a top-level group that stays
					// top-level keeps its stored position, whatever Displayorder the caller set.
					commandText=string.Format("UPDATE [{0}usergroups] SET [parentid]=@parentid,[layer]=@layer,[parentidlist]=@parentidlist,[groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteDataset(CommandType.Text,commandText,Parms);
				}
			}
		}
	}
}
