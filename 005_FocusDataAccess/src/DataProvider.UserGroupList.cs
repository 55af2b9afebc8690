/*
 * Reads and inserts rows of the user group table for an OLE DB (Access-style) database, as one
 * part of the partial DataProvider class. Each method builds its SQL text by formatting the
 * configured table prefix into the table name, then passes it to DbHelper. The two readers return
 * every group ordered by display order. The insert takes its values from a UserGroupInfo, binding
 * one parameter per column, and shares no state with the readers beyond the prefix and DbHelper.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using Focus.Entity;

namespace Focus.Data.Access
{
	/// <summary> 
	/// 系统基础类库数据处理基类,与数据库访问相关。
	/// </summary> 
	public partial class DataProvider : IDataProvider
	{
        #region UserGroup

        /// <summary> 
        /// 获得所有用户组信息
        /// </summary> 
        public DataTable GetUserGroups()
        {
            // The prefix is put into the SQL text itself, since a table name cannot be a query
            // parameter; with a prefix of "focus_", the query reads [focus_usergroups]. Rows come
            // back lowest displayorder first.
            string sqlQuery = string.Format("SELECT * FROM [{0}usergroups] ORDER BY [displayorder] ASC", BaseConfigs.GetTablePrefix);
            // The batch holds a single SELECT, so its result is the first and only table of the
            // returned DataSet.
            return DbHelper.ExecuteDataset(CommandType.Text, sqlQuery).Tables[0];
        }

        /// <summary> 
        /// 获得所有用户组信息
        /// </summary> 
        public DataTable GetUserGroupTable()
        {
            // The query is the same as in GetUserGroups except that the star and the sort column
            // are qualified with the table name. It selects the same rows in the same order.
            string sqlQuery = string.Format("SELECT [{0}usergroups].* FROM [{0}usergroups] ORDER BY [{0}usergroups].[displayorder] ASC", BaseConfigs.GetTablePrefix);
            // As in GetUserGroups, only the first table of the DataSet is returned, since the
            // batch has one SELECT.
            return DbHelper.ExecuteDataset(CommandType.Text, sqlQuery).Tables[0];
        }

        /// <summary> 
        /// 添加新用户组
        /// </summary> 
        public void AddUserGroup(UserGroupInfo _usergroupinfo)
        {
            // The 32 parameters appear in the same order as the column list and VALUES list of the
            // INSERT below. The OLE DB provider binds parameters by position rather than by name
            // in text commands, so moving, adding or removing an entry here without doing the same
            // in the SQL would store values in the wrong columns. Each type is an OleDbType cast
            // to DbType. Integer entries give size 4, SmallInt entries give 2, and VarChar entries
            // give their column lengths of 255, 50 and 100.
            DbParameter[] parms = 
                {
                    DbHelper.MakeInParam("@parentid", (DbType)OleDbType.Integer, 4, _usergroupinfo.Parentid),
                    DbHelper.MakeInParam("@layer", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.Layer),
                    DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer, 4, _usergroupinfo.Displayorder),
                    DbHelper.MakeInParam("@subgroupcount", (DbType)OleDbType.Integer, 4, _usergroupinfo.Subgroupcount),
                    DbHelper.MakeInParam("@type", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.Type),
                    DbHelper.MakeInParam("@system", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.System),
                    DbHelper.MakeInParam("@parentidlist", (DbType)OleDbType.VarChar, 255, _usergroupinfo.Parentidlist),
                    DbHelper.MakeInParam("@groupname", (DbType)OleDbType.VarChar, 50, _usergroupinfo.Groupname),
                    DbHelper.MakeInParam("@properties", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.Properties),
                    DbHelper.MakeInParam("@note", (DbType)OleDbType.VarChar, 100, _usergroupinfo.Note),
                    DbHelper.MakeInParam("@allowadmin", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowAdmin),
                    DbHelper.MakeInParam("@allowctrl", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.Allowctrl),
                    DbHelper.MakeInParam("@adminattach", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AdminAttach),
                    DbHelper.MakeInParam("@adminlog", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AdminLog),
                    DbHelper.MakeInParam("@adminsort", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AdminSort),
                    DbHelper.MakeInParam("@admingroup", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AdminGroup),
                    DbHelper.MakeInParam("@adminuser", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AdminUser),
                    DbHelper.MakeInParam("@adminsorts", (DbType)OleDbType.VarWChar, 0, _usergroupinfo.AdminSorts),
                    DbHelper.MakeInParam("@allowvisit", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowVisit),
                    DbHelper.MakeInParam("@allowlogin", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowLogin),
                    DbHelper.MakeInParam("@allowcomment", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowComment),
                    DbHelper.MakeInParam("@allowliuyan", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowLiuyan),
                    DbHelper.MakeInParam("@allowvote", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowVote),
                    DbHelper.MakeInParam("@allowpost", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowPost),
                    DbHelper.MakeInParam("@allowstate", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowState),
                    DbHelper.MakeInParam("@allowrec", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowRec),
                    DbHelper.MakeInParam("@allowtop", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowTop),
                    DbHelper.MakeInParam("@allowfocus", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowFocus),
                    DbHelper.MakeInParam("@allownews", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowNews),
                    DbHelper.MakeInParam("@allowimgnews", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowImgnews),
                    DbHelper.MakeInParam("@allowindex", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AllowIndex),
                    DbHelper.MakeInParam("@admincomment", (DbType)OleDbType.SmallInt, 2, _usergroupinfo.AdminComment)		
                };

            // The columns and the @ placeholders follow the order of parms one for one. No id
            // column is listed, so the database supplies any key value itself.
            string sqlQuery = string.Format("INSERT INTO [{0}usergroups]([parentid],[layer],[displayorder],[subgroupcount],[type],[system],[parentidlist],[groupname],[properties],[note],[allowadmin],[allowctrl],[adminattach],[adminlog],[adminsort],[admingroup],[adminuser],[adminsorts],[allowvisit],[allowlogin],[allowcomment],[allowliuyan],[allowvote],[allowpost],[allowstate],[allowrec],[allowtop],[allowfocus],[allownews],[allowimgnews],[allowindex],[admincomment]) VALUES(@parentid,@layer,@displayorder,@subgroupcount,@type,@system,@parentidlist,@groupname,@properties,@note,@allowadmin,@allowctrl,@adminattach,@adminlog,@adminsort,@admingroup,@adminuser,@adminsorts,@allowvisit,@allowlogin,@allowcomment,@allowliuyan,@allowvote,@allowpost,@allowstate,@allowrec,@allowtop,@allowfocus,@allownews,@allowimgnews,@allowindex,@admincomment)", BaseConfigs.GetTablePrefix);
            // Nothing is read back, so the caller does not get the new group's id from this
            // method.
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlQuery, parms);
        }
        #endregion
    }
}
