/*
 * Keeps the usergroups table of an Access database as a tree, working through OleDb. Each row
 * holds a parentid, a layer, a comma-separated parentidlist of ancestors, a subgroupcount and a
 * displayorder shared across the whole table. UpdateUserGroup rewrites a group's settings. When
 * the group's parent changes, it rebuilds layer, parentidlist and displayorder from the new
 * parent, shifts other rows down and adjusts the parents' subgroup counts.
 * GetUserGroupMaxDisplayOrder gives the end slot for a group that moves to the top level.
 * DeleteUserGroupById runs its read, shifts and deletes in one transaction on its own connection,
 * and the other methods pass no transaction to DbHelper.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.DataBase;
using Focus.Entity;


namespace Focus.Data.Access
{
	public partial class DataProvider : IDataProvider
	{
        #region UserGroup

        

        //此方法暂时只提供给ADMIN类使用
        public void UpdateUserGroup(Focus.Entity.UserGroupInfo _usergroupinfo)
        {
            // Two checks pick one of four paths: is the group going under another group (Parentid
            // != 0), and does the stored parentid differ from the requested one. Only a changed
            // parent to a non-zero group moves displayorder and touches subgroupcount. An
            // unchanged parent keeps the stored hierarchy columns, except that a top-level group
            // has parentid, layer and parentidlist written again as 0, 0 and "0".
            string sql = "";
            sql = string.Format("SELECT TOP 1 *  FROM [{0}usergroups] WHERE [groupid]={1}", BaseConfigs.GetTablePrefix, _usergroupinfo.Groupid.ToString());

            // The stored row is read before any write, so its old parentid can be compared with
            // the requested one and the old parent can be found. If no group has this id, Rows[0]
            // throws before anything is changed.
            DataRow rowForForumid = DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0];

            //如果不是一级会员组
            if (_usergroupinfo.Parentid != 0)
            {
                //如果修改了上级会员组
                if (Convert.ToInt32(rowForForumid["parentid"].ToString()) != _usergroupinfo.Parentid)
                {

                    //重取出离待添加的会员组最近的会员组，提取：displayorder， parentidlist
                    DataRow newParentForForumid = DbHelper.ExecuteDataset(CommandType.Text, "SELECT TOP 1 *  FROM [" + BaseConfigs.GetTablePrefix + "usergroups] WHERE [groupid]=" + _usergroupinfo.Parentid.ToString()).Tables[0].Rows[0];


                    //把当前会员组的原有上级会员组的subgroupcount的数量减少1
                    DbHelper.ExecuteDataset(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [subgroupcount]=[subgroupcount]-1 WHERE [groupid]=" + rowForForumid["parentid"].ToString());

                    // Opens a slot right after the new parent: every row whose displayorder is at
                    // least the parent's displayorder + 1 moves down by one. With the parent at 5
                    // and rows at 6 and 7, those become 7 and 8, and the group is then written at
                    // 6. The group's own stored value may be shifted here too, but the final
                    // UPDATE overwrites it.
                    sql = string.Format("UPDATE [{0}usergroups] SET [displayorder]=[displayorder]+1 WHERE [displayorder]>={1}", BaseConfigs.GetTablePrefix, (Convert.ToString((Convert.ToInt32(newParentForForumid["displayorder"].ToString()) + 1))));
                    DbHelper.ExecuteDataset(CommandType.Text, sql);

                    //把现在上级会员组的subgroupcount的数量增加1
                    DbHelper.ExecuteDataset(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [subgroupcount]=[subgroupcount]+1 WHERE [groupid]=" + _usergroupinfo.Parentid.ToString());


                    // The hierarchy fields come from the new parent and are assigned onto the
                    // caller's UserGroupInfo, so the caller's object holds the new values after
                    // the call. A parent at layer 1 puts the group at layer 2.
                    _usergroupinfo.Layer = Convert.ToInt32(newParentForForumid["layer"].ToString()) + 1;
                    _usergroupinfo.Displayorder = Convert.ToInt32(newParentForForumid["displayorder"].ToString().Trim()) + 1;

                    // A parentidlist of "0" marks a top-level parent, so the chain starts with the
                    // parent's id alone. Parent 3 with list "0" gives "3", and parent 7 with list
                    // "1,3" gives "1,3,7". Trim drops surrounding spaces before the compare.
                    if (newParentForForumid["parentidlist"].ToString().Trim() == "0")
                    {
                        _usergroupinfo.Parentidlist = _usergroupinfo.Parentid.ToString();
                    }
                    else
                    {
                        _usergroupinfo.Parentidlist = newParentForForumid["parentidlist"].ToString().Trim() + "," + _usergroupinfo.Parentid.ToString();
                    }


                    // OleDb binds parameters by position, not by name, so this array must list its
                    // entries in the same order as the placeholders in the UPDATE below, with
                    // @groupid last for the WHERE clause. Adding, removing or reordering a column
                    // means changing the array and the SQL together.
                    DbParameter[] parms = {
						DbHelper.MakeInParam("@parentid",		(DbType)OleDbType.Integer,		4,		_usergroupinfo.Parentid),
                        DbHelper.MakeInParam("@layer",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Layer),
						DbHelper.MakeInParam("@displayorder",		(DbType)OleDbType.Integer,		4,		_usergroupinfo.Displayorder),
                        DbHelper.MakeInParam("@parentidlist",	    (DbType)OleDbType.VarChar,	255,	_usergroupinfo.Parentidlist),

						DbHelper.MakeInParam("@groupname",			(DbType)OleDbType.VarChar,	50,		_usergroupinfo.Groupname),
						DbHelper.MakeInParam("@properties",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Properties),
						DbHelper.MakeInParam("@note",				(DbType)OleDbType.VarChar,	100,	_usergroupinfo.Note),		
						DbHelper.MakeInParam("@allowadmin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowAdmin),
                        DbHelper.MakeInParam("@allowctrl",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Allowctrl),
						
						DbHelper.MakeInParam("@adminattach",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminAttach),
						DbHelper.MakeInParam("@adminlog",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminLog),
						DbHelper.MakeInParam("@adminsort",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminSort),
						DbHelper.MakeInParam("@admingroup",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminGroup),
						DbHelper.MakeInParam("@adminuser",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminUser),
                        
						DbHelper.MakeInParam("@adminsorts",		(DbType)OleDbType.VarWChar,	0,		_usergroupinfo.AdminSorts),
						DbHelper.MakeInParam("@allowvisit",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVisit), 
					            
						DbHelper.MakeInParam("@allowlogin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLogin),
						DbHelper.MakeInParam("@allowcomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowComment),
						DbHelper.MakeInParam("@allowliuyan",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLiuyan),
						DbHelper.MakeInParam("@allowvote",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVote),
						DbHelper.MakeInParam("@allowpost",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowPost),
                        
						DbHelper.MakeInParam("@allowstate",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowState),
						DbHelper.MakeInParam("@allowrec",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowRec),
						DbHelper.MakeInParam("@allowtop",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowTop),
						DbHelper.MakeInParam("@allowfocus",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowFocus),
						DbHelper.MakeInParam("@allownews",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowNews),
                        
						DbHelper.MakeInParam("@allowimgnews",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowImgnews),
						DbHelper.MakeInParam("@allowindex",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowIndex),
                        DbHelper.MakeInParam("@admincomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminComment),	

                        DbHelper.MakeInParam("@groupid",	(DbType)OleDbType.Integer,	4,		_usergroupinfo.Groupid),	

                                };
                    // Writes the whole row, including the four hierarchy columns derived above
                    // from the new parent.
                    sql = string.Format("UPDATE [{0}usergroups] SET [parentid]=@parentid,[layer]=@layer,[displayorder]=@displayorder,[parentidlist]=@parentidlist,[groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowpost]=@allowpost,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteDataset(System.Data.CommandType.Text, sql, parms);



                }
                else
                {
                    // The parent is unchanged, so this array leaves out the four hierarchy
                    // parameters. The UPDATE below then keeps parentid, layer, displayorder and
                    // parentidlist as stored and rewrites only the name, note and permission
                    // columns.
                    DbParameter[] parms = {
				
						DbHelper.MakeInParam("@groupname",			(DbType)OleDbType.VarChar,	50,		_usergroupinfo.Groupname),
						DbHelper.MakeInParam("@properties",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Properties),
						DbHelper.MakeInParam("@note",				(DbType)OleDbType.VarChar,	100,	_usergroupinfo.Note),		
						DbHelper.MakeInParam("@allowadmin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowAdmin),
                        DbHelper.MakeInParam("@allowctrl",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Allowctrl),
						
						DbHelper.MakeInParam("@adminattach",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminAttach),
						DbHelper.MakeInParam("@adminlog",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminLog),
						DbHelper.MakeInParam("@adminsort",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminSort),
						DbHelper.MakeInParam("@admingroup",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminGroup),
						DbHelper.MakeInParam("@adminuser",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminUser),
                        
						DbHelper.MakeInParam("@adminsorts",		(DbType)OleDbType.VarWChar,	0,		_usergroupinfo.AdminSorts),
						DbHelper.MakeInParam("@allowvisit",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVisit), 
					            
						DbHelper.MakeInParam("@allowlogin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLogin),
						DbHelper.MakeInParam("@allowcomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowComment),
						DbHelper.MakeInParam("@allowliuyan",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLiuyan),
						DbHelper.MakeInParam("@allowvote",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVote),
						DbHelper.MakeInParam("@allowpost",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowPost),
                        
						DbHelper.MakeInParam("@allowstate",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowState),
						DbHelper.MakeInParam("@allowrec",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowRec),
						DbHelper.MakeInParam("@allowtop",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowTop),
						DbHelper.MakeInParam("@allowfocus",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowFocus),
						DbHelper.MakeInParam("@allownews",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowNews),
                        
						DbHelper.MakeInParam("@allowimgnews",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowImgnews),
						DbHelper.MakeInParam("@allowindex",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowIndex),
                        DbHelper.MakeInParam("@admincomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminComment),			

                        DbHelper.MakeInParam("@groupid",	(DbType)OleDbType.Integer,	4,		_usergroupinfo.Groupid),	

                                };
                    // Its placeholders run from @groupname to @admincomment and end with @groupid,
                    // in the same order as the array above, as positional binding requires.
                    sql = string.Format("UPDATE [{0}usergroups] SET [groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowpost]=@allowpost,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteDataset(System.Data.CommandType.Text, sql, parms);
                }

            }
            else
            {

                // The group is requested at the top level. The stored parentid decides whether it
                // is moving there from under another group or was already there.
                if (Convert.ToInt32(rowForForumid["parentid"].ToString()) != _usergroupinfo.Parentid)
                {
                    //修改到了顶级
                    DbParameter[] parms = {
						DbHelper.MakeInParam("@parentid",		(DbType)OleDbType.Integer,		4,		0),
                        DbHelper.MakeInParam("@layer",		(DbType)OleDbType.SmallInt,		2,		0),
						DbHelper.MakeInParam("@displayorder",		(DbType)OleDbType.Integer,		4,		GetUserGroupMaxDisplayOrder()),
                        DbHelper.MakeInParam("@parentidlist",	    (DbType)OleDbType.VarChar,	255,	"0"),

						DbHelper.MakeInParam("@groupname",			(DbType)OleDbType.VarChar,	50,		_usergroupinfo.Groupname),
						DbHelper.MakeInParam("@properties",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Properties),
						DbHelper.MakeInParam("@note",				(DbType)OleDbType.VarChar,	100,	_usergroupinfo.Note),		
						DbHelper.MakeInParam("@allowadmin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowAdmin),
                        DbHelper.MakeInParam("@allowctrl",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Allowctrl),
						
						DbHelper.MakeInParam("@adminattach",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminAttach),
						DbHelper.MakeInParam("@adminlog",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminLog),
						DbHelper.MakeInParam("@adminsort",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminSort),
						DbHelper.MakeInParam("@admingroup",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminGroup),
						DbHelper.MakeInParam("@adminuser",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminUser),
                        
						DbHelper.MakeInParam("@adminsorts",		(DbType)OleDbType.VarWChar,	0,		_usergroupinfo.AdminSorts),
						DbHelper.MakeInParam("@allowvisit",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVisit), 
					            
						DbHelper.MakeInParam("@allowlogin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLogin),
						DbHelper.MakeInParam("@allowcomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowComment),
						DbHelper.MakeInParam("@allowliuyan",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLiuyan),
						DbHelper.MakeInParam("@allowvote",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVote),
						DbHelper.MakeInParam("@allowpost",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowPost),
                        
						DbHelper.MakeInParam("@allowstate",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowState),
						DbHelper.MakeInParam("@allowrec",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowRec),
						DbHelper.MakeInParam("@allowtop",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowTop),
						DbHelper.MakeInParam("@allowfocus",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowFocus),
						DbHelper.MakeInParam("@allownews",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowNews),
                        
						DbHelper.MakeInParam("@allowimgnews",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowImgnews),
						DbHelper.MakeInParam("@allowindex",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowIndex),
                        DbHelper.MakeInParam("@admincomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminComment),		

                        DbHelper.MakeInParam("@groupid",	(DbType)OleDbType.Integer,	4,		_usergroupinfo.Groupid),	

                                };
                    // Moving from a subgroup to the top writes fixed values: parentid 0, layer 0
                    // and parentidlist "0". Displayorder comes from GetUserGroupMaxDisplayOrder,
                    // so with the highest order in the table at 12 the group takes 13, at the end
                    // of the list.
                    sql = string.Format("UPDATE [{0}usergroups] SET [parentid]=@parentid,[layer]=@layer,[displayorder]=@displayorder,[parentidlist]=@parentidlist,[groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowpost]=@allowpost,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteDataset(System.Data.CommandType.Text, sql, parms);

                }
                else
                {
                    // The group is already at the top level. The same fixed hierarchy values are
                    // written again, but this array has no displayorder entry and neither does the
                    // SQL below, so the group keeps its stored position and the positions stay
                    // aligned.
                    DbParameter[] parms = {
						DbHelper.MakeInParam("@parentid",		(DbType)OleDbType.Integer,		4,		0),
                        DbHelper.MakeInParam("@layer",		(DbType)OleDbType.SmallInt,		2,		0),
                        DbHelper.MakeInParam("@parentidlist",	    (DbType)OleDbType.VarChar,	255,	"0"),

						DbHelper.MakeInParam("@groupname",			(DbType)OleDbType.VarChar,	50,		_usergroupinfo.Groupname),
						DbHelper.MakeInParam("@properties",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Properties),
						DbHelper.MakeInParam("@note",				(DbType)OleDbType.VarChar,	100,	_usergroupinfo.Note),		
						DbHelper.MakeInParam("@allowadmin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowAdmin),
                        DbHelper.MakeInParam("@allowctrl",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.Allowctrl),
						
						DbHelper.MakeInParam("@adminattach",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminAttach),
						DbHelper.MakeInParam("@adminlog",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminLog),
						DbHelper.MakeInParam("@adminsort",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminSort),
						DbHelper.MakeInParam("@admingroup",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminGroup),
						DbHelper.MakeInParam("@adminuser",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminUser),
                        
						DbHelper.MakeInParam("@adminsorts",		(DbType)OleDbType.VarWChar,	0,		_usergroupinfo.AdminSorts),
						DbHelper.MakeInParam("@allowvisit",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVisit), 
					            
						DbHelper.MakeInParam("@allowlogin",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLogin),
						DbHelper.MakeInParam("@allowcomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowComment),
						DbHelper.MakeInParam("@allowliuyan",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowLiuyan),
						DbHelper.MakeInParam("@allowvote",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowVote),
						DbHelper.MakeInParam("@allowpost",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowPost),
                        
						DbHelper.MakeInParam("@allowstate",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowState),
						DbHelper.MakeInParam("@allowrec",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowRec),
						DbHelper.MakeInParam("@allowtop",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowTop),
						DbHelper.MakeInParam("@allowfocus",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowFocus),
						DbHelper.MakeInParam("@allownews",			(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowNews),
                        
						DbHelper.MakeInParam("@allowimgnews",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowImgnews),
						DbHelper.MakeInParam("@allowindex",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AllowIndex),
                        DbHelper.MakeInParam("@admincomment",		(DbType)OleDbType.SmallInt,		2,		_usergroupinfo.AdminComment),	

                        DbHelper.MakeInParam("@groupid",	(DbType)OleDbType.Integer,	4,		_usergroupinfo.Groupid),	

                                };
                    // This statement is the same as the move-to-top UPDATE except that
                    // [displayorder]=@displayorder is left out, matching the array above.
                    sql = string.Format("UPDATE [{0}usergroups] SET [parentid]=@parentid,[layer]=@layer,[parentidlist]=@parentidlist,[groupname]=@groupname,[properties]=@properties,[note]=@note,[allowadmin]=@allowadmin,[allowctrl]=@allowctrl,[adminattach]=@adminattach,[adminlog]=@adminlog,[adminsort]=@adminsort,[admingroup]=@admingroup,[adminuser]=@adminuser,[adminsorts]=@adminsorts,[allowvisit]=@allowvisit,[allowlogin]=@allowlogin,[allowcomment]=@allowcomment,[allowliuyan]=@allowliuyan,[allowvote]=@allowvote,[allowpost]=@allowpost,[allowstate]=@allowstate,[allowrec]=@allowrec,[allowtop]=@allowtop,[allowfocus]=@allowfocus,[allownews]=@allownews,[allowimgnews]=@allowimgnews,[allowindex]=@allowindex,[admincomment]=@admincomment WHERE [groupid]=@groupid", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteDataset(System.Data.CommandType.Text, sql, parms);
                }


 
            }
        }

        /// <summary>
        /// Deletes a group and its direct child groups, skipping rows whose [system] is 1. Before
        /// deleting, it closes the displayorder gap the group leaves and lowers its parent's
        /// subgroupcount by one.
        /// </summary>
        public void DeleteUserGroupById(int id)
        {
            // A dedicated connection carries the transaction that each statement below is passed,
            // so the statements commit or roll back together.
            OleDbConnection myConnection = new OleDbConnection(DbHelper.ConnectionString);
            myConnection.Open();
            using (OleDbTransaction myTrans = myConnection.BeginTransaction())
            {
                try
                {
                    // Read inside the transaction to get the group's displayorder and parentid. If
                    // no group has this id, Rows[0] throws, the catch runs, and the transaction is
                    // rolled back.
                    DataRow dr = DbHelper.ExecuteDataset(myTrans, CommandType.Text, "SELECT TOP 1 * FROM [" + BaseConfigs.GetTablePrefix + "usergroups] WHERE [groupid]=" + id.ToString()).Tables[0].Rows[0];


                    // Rows after the deleted group move up by one: with the group at 4, rows at 5
                    // and 6 become 4 and 5.
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [displayorder]=[displayorder]-1 WHERE  [displayorder]>" + dr["displayorder"].ToString());
                    // For a top-level group the parentid is 0, so this update matches only a row
                    // whose groupid is 0.
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [subgroupcount]=[subgroupcount]-1 WHERE  [groupid]=" + dr["parentid"].ToString());
                    // Only direct children are matched, by parentid equal to the deleted id. They
                    // are removed before the group itself.
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "usergroups] WHERE [system]<>1 AND  [parentid]=" + id.ToString());
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "usergroups] WHERE [system]<>1 AND  [groupid]=" + id.ToString());

                    // Nothing is kept unless all four statements above succeeded.
                    myTrans.Commit();
                }
                catch
                {
                    // Any exception, including a missing row, undoes every statement in the
                    // transaction. The exception is not rethrown, so the method returns normally
                    // either way and the caller gets no signal of the outcome.
                    myTrans.Rollback();
                }
            }

            // The connection is closed after the using block has disposed the committed or
            // rolled-back transaction.
            myConnection.Close();
        }

        /// <summary>
        /// Returns one past the largest displayorder in the whole table, which is the next free
        /// slot at the end. UpdateUserGroup calls it when a group moves to the top level.
        /// </summary>
        public int GetUserGroupMaxDisplayOrder()
        {
            string sql = string.Format("SELECT MAX(displayorder) FROM [{0}usergroups]", BaseConfigs.GetTablePrefix);
            // Rows[0][0] holds the MAX value as an object, and 1 is added to the converted result:
            // a maximum of 12 returns 13.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0][0], 0) + 1;
        }

        /// <summary>
        /// Unlike the parameterless overload, this one returns the raw one-row, one-column table
        /// and adds nothing. The cell holds the largest displayorder among the children of
        /// parentid. When the parent has no children, SQL MAX yields NULL, so the cell is DBNull
        /// and the caller has to handle that.
        /// </summary>
        public DataTable GetUserGroupMaxDisplayOrder(int parentid)
        {
            DbParameter parms = DbHelper.MakeInParam("@parentid", (DbType)OleDbType.Integer, 4, parentid);
            string sql = string.Format("SELECT MAX([displayorder]) FROM [{0}usergroups] WHERE [parentid]=@parentid", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sql, parms).Tables[0];
        }

        public int GetUserGroupParentidById(int id)
        {
            DbParameter parms = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string sql = string.Format("SELECT TOP 1 [parentid] FROM [{0}usergroups] WHERE [groupid]=@id", BaseConfigs.GetTablePrefix);
            // A null scalar converts to 0, which is the same value a top-level group returns. A
            // DBNull parentid would make Convert.ToInt32 throw.
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, sql, parms));
        }

        /// <summary>
        /// Writes a layer and parentidlist that the caller has already worked out, as two separate
        /// UPDATEs with no transaction passed. If the second statement fails, the row keeps the new
        /// layer with the old parentidlist.
        /// </summary>
        public void SetUserGrouplayer(int layer, string parentidlist, int id)
        {
            DbParameter[] parms ={ 
									 DbHelper.MakeInParam("@layer",		(DbType)OleDbType.SmallInt, 2,	layer),
									 DbHelper.MakeInParam("@id",		(DbType)OleDbType.Integer, 4,	id)
								};

            // Each statement gets its own array, ordered to match its placeholders because OleDb
            // binds by position: @layer then @id, and @parentidlist then @id.
            DbParameter[] parms2 ={ 
									 DbHelper.MakeInParam("@parentidlist",		(DbType)OleDbType.VarChar, 255,	parentidlist),
									 DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,	id)
								  };

            DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [layer]=@layer WHERE [groupid]=@id", parms);
            DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [parentidlist]=@parentidlist WHERE [groupid]=@id", parms2);
        }

        /// <summary>
        /// Sets subgroupcount to an absolute value given by the caller, unlike the
        /// plus-or-minus-one updates in UpdateUserGroup and DeleteUserGroupById.
        /// </summary>
        public void UpdateSubUserGroupCount(int subcount, int id)
        {
            DbParameter[] parms = {
									  DbHelper.MakeInParam("@subcount",  (DbType)OleDbType.Integer, 4,	subcount),
									  DbHelper.MakeInParam("@id",        (DbType)OleDbType.Integer, 4,	id)
								  };
            string sql = string.Format("UPDATE [{0}usergroups] SET [subgroupcount]=@subcount WHERE [groupid]=@id", BaseConfigs.GetTablePrefix);
            // The UPDATE runs through ExecuteDataset, and the result is discarded, so no
            // affected-row count reaches the caller.
            DbHelper.ExecuteDataset(CommandType.Text, sql, parms);
        }


        #endregion
    }
}
