/*
 * Data-access methods for SQL Server covering three areas: a tree of member groups (parentid,
 * layer, parentidlist, subgroupcount and a table-wide displayorder), user accounts with a running
 * total in the statistics table, and job postings with their applications. Table names are built
 * from BaseConfigs.GetTablePrefix and statements run through DbHelper, mostly one statement per
 * call with parameters. DeleteUserGroupById and CreateUser instead open their own connection and
 * run several statements in one transaction. Group ordering is kept by shifting displayorder:
 * UpdateUserGroupDisplayOrder opens a slot and DeleteUserGroupById closes one. GetUserGroupTree
 * and JobBindStr return SQL text for the caller to run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using Focus.Entity;

namespace Focus.Data.SqlServer
{
    /// <summary>
    /// 数据访问类:SqlServer
    /// </summary>
    public partial class DataProvider : IDataProvider
    {

        #region 系统方法
        /// <summary>
        /// 删除会员组记录
        /// </summary>
        /// <param name="id">ID编号</param>
        public void DeleteUserGroupById(int id)
        {
            // The method opens its own connection because the transaction below must be bound to
            // one open connection that every statement in the delete shares.
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            // The using block disposes the transaction once Commit or Rollback has run, before the
            // connection is closed after the block.
            using (SqlTransaction trans = conn.BeginTransaction())
            {
                try
                {
                    // The group row is read first because its displayorder and parentid drive the
                    // two updates that follow. If no group has this id, Rows[0] throws. That
                    // exception, like any other failure here, is rolled back in the catch and not
                    // rethrown, so the method returns normally with nothing changed.
                    DataRow drUsergroup = DbHelper.ExecuteDataset(trans, CommandType.Text, "SELECT TOP 1 * FROM [" + BaseConfigs.GetTablePrefix + "usergroups] WHERE [groupid]=" + id.ToString()).Tables[0].Rows[0];
                    // Closes the gap left in the table-wide display order. For example, with
                    // orders 1 to 5 and the deleted group at 3, the groups at 4 and 5 become 3 and
                    // 4.
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [displayorder]=[displayorder]-1 WHERE  [displayorder]>" + drUsergroup["displayorder"].ToString());
                    // Keeps the parent's stored child count in step with the removal. The parent
                    // id comes from the row read above, not from a query.
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [subgroupcount]=[subgroupcount]-1 WHERE  [groupid]=" + drUsergroup["parentid"].ToString());
                    // Only direct children, whose parentid equals id, are removed here, and rows
                    // with system = 1 are kept.
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "usergroups] WHERE [system]<>1 AND  [parentid]=" + id.ToString());
                    // The group itself is removed last and only if it is not a system group. The
                    // earlier updates are already applied inside the same transaction.
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "usergroups] WHERE [system]<>1 AND  [groupid]=" + id.ToString());
                    // The commit makes all five statements visible together. A failure before this
                    // point undoes all of them.
                    trans.Commit();
                }
                catch
                {
                    //发生错误，回滚事务
                    trans.Rollback();
                }
            }
            // The connection is closed here on the normal path, after the using block has disposed
            // the transaction.
            conn.Close();
        }

        /// <summary>
        /// 取得会员组表下最大显示顺序值
        /// </summary>
        public int GetUserGroupMaxDisplayOrder()
        {

            // MAX runs over every group regardless of parent, so the result is the next free slot
            // at the end of the whole list.
            string strSql = string.Format("SELECT MAX(displayorder) FROM [{0}usergroups]", BaseConfigs.GetTablePrefix);
            // Returns the current maximum plus one, for example 7 when the highest displayorder is
            // 6. On an empty table MAX yields NULL, so the value handed to Utils.StrToInt is
            // DBNull, with 0 given as its second argument.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0], 0) + 1;

        }

        /// <summary>
        /// 取得会员组父ID下最大显示顺序
        /// </summary>
        public DataTable GetUserGroupMaxDisplayOrder(int parentid)
        {
            // This overload limits the maximum to the children of one parent and returns the raw
            // one-cell table rather than an adjusted int.
            DbParameter parm = DbHelper.MakeInParam("@parentid", (DbType)SqlDbType.Int, 4, parentid);
            string strSql = string.Format("SELECT MAX([displayorder]) FROM [{0}usergroups]  WHERE [parentid]=@parentid", BaseConfigs.GetTablePrefix);
            // The table always has one row. Its cell is DBNull when the parent has no children,
            // and callers must handle that themselves.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0];
        }

        /// <summary>
        /// 取得会员组父ID
        /// </summary>
        /// <param name="id">ID编号</param>
        public int GetUserGroupParentidById(int id)
        {
            // Returns only the parent id of one group, read with TOP 1 since groupid identifies a
            // single row.
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [parentid] FROM [{0}usergroups] WHERE [groupid]=@id", BaseConfigs.GetTablePrefix);
            // When no row matches, ExecuteScalar's null converts to 0 through Convert.ToInt32. A
            // DBNull parentid would instead throw InvalidCastException.
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, strSql, parm));
        }

        /// <summary>
        /// 设置会员组层数
        /// </summary>
        /// <param name="layer">层数</param>
        /// <param name="parentidlist">父节点列别</param>
        /// <param name="id">ID编号</param>
        public void SetUserGrouplayer(int layer, string parentidlist, int id)
        {
            // Each of the two updates gets its own parameter array, so no DbParameter object is
            // attached to two commands.
            DbParameter[] parms = { DbHelper.MakeInParam("@layer", (DbType)SqlDbType.SmallInt, 2, layer),
                                      DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)
                                  };

            // parentidlist is sent as a Char parameter of size 300, the same length declared for
            // the stored list of ancestor ids.
            DbParameter[] parms2 = { DbHelper.MakeInParam("@parentidlist", (DbType)SqlDbType.Char, 300, parentidlist),
                                      DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)
                                  };

            // The two updates run as separate statements with no transaction. If the second fails,
            // layer is already changed while parentidlist is not.
            DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [layer]=@layer WHERE [groupid]=@id", parms);//更新会员组的层次
            DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "usergroups] SET [parentidlist]=@parentidlist WHERE [groupid]=@id", parms2);//更新会员组父节点列表
        }

        /// <summary>
        /// 更新会员组下子节点数
        /// </summary>
        /// <param name="subcount">子类个数</param>
        /// <param name="id">ID</param>
        public void UpdateSubUserGroupCount(int subcount, int id)
        {
            // This overload writes an absolute child count. The single-argument overload below
            // adds one to the stored value instead.
            DbParameter[] parms = { DbHelper.MakeInParam("@subcount", (DbType)SqlDbType.Int, 4, subcount),
                                      DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)
                                  };
            string strSql = string.Format("UPDATE [{0}usergroups] SET [subgroupcount]=@subcount WHERE [groupid]=@id", BaseConfigs.GetTablePrefix);

            // The update is run through ExecuteDataset, and the returned DataSet is discarded;
            // only the update's effect matters.
            DbHelper.ExecuteDataset(CommandType.Text, strSql, parms);//更新会员组的子节点数
        }

        /// <summary>
        /// 更新会员组某项目的显示顺序
        /// </summary>
        /// <param name="displayorder">显示顺序</param>
        /// <param name="id">会员组ID</param>
        public void UpdateDisplayorderInUserGroupById(int displayorder, int id)
        {
            DbParameter[] parms = { DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, displayorder),
                                      DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)
                                  };
            // Sets one group's display order directly, without shifting others. Callers that
            // insert into the order first open a slot with UpdateUserGroupDisplayOrder.
            string strSql = string.Format("UPDATE [{0}usergroups] SET [displayorder]=@displayorder WHERE [groupid]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteDataset(CommandType.Text, strSql, parms);
        }
        /// <summary>
        /// 取得会员组树形查询语句
        /// </summary>
        public string GetUserGroupTree()
        {
            // The query is returned, not executed. Ordering by displayorder lets a tree builder
            // see siblings in display order.
            string strSql = string.Format("SELECT [groupid],[groupname],[parentid] FROM [{0}usergroups] ORDER BY [displayorder] ASC", BaseConfigs.GetTablePrefix);
            return strSql;
        }

        /// <summary>
        /// 更新会员组的显示顺序
        /// </summary>
        /// <param name="minDisplayOrder">最小的显示顺序数</param>
        public void UpdateUserGroupDisplayOrder(int minDisplayOrder)
        {
            DbParameter parm = DbHelper.MakeInParam("@minDisplayOrder", (DbType)SqlDbType.Int, 4, minDisplayOrder);
            // Opens a slot just after minDisplayOrder by moving every later group up one. For
            // example, with orders 1 to 4 and minDisplayOrder 2, the groups at 3 and 4 become 4
            // and 5, leaving 3 free.
            string strSql = string.Format("UPDATE [{0}usergroups] SET [displayorder]=[displayorder]+1  WHERE [displayorder]>@minDisplayOrder", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parm);
        }

        /// <summary>
        /// 更新会员组下子节点数
        /// </summary>
        /// <param name="groupid">会员组</param>
        public void UpdateSubUserGroupCount(int groupid)
        {
            DbParameter parm = DbHelper.MakeInParam("@groupid", (DbType)SqlDbType.Int, 4, groupid);
            // Increments the stored child count by one, used when a single child is added under
            // groupid.
            string strSql = string.Format("UPDATE [{0}usergroups] SET [subgroupcount]=[subgroupcount]+1  WHERE [groupid]=@groupid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parm);
        }

        /// <summary>
        /// 取得会员组详细信息
        /// </summary>
        public DataRow GetUserGroup(int groupid)
        {
            DbParameter parm = DbHelper.MakeInParam("@groupid", (DbType)SqlDbType.Int, 4, groupid);
            string strSql = string.Format("SELECT TOP 1 * FROM [{0}usergroups] WHERE [groupid]=@groupid", BaseConfigs.GetTablePrefix);
            // Throws IndexOutOfRangeException from Rows[0] when no group has this id.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0];
        }

        /// <summary>
        /// 根据父ID取得Id
        /// </summary>
        /// <param name="parentid">父ID</param>
        public DataTable GetIdInUserGroupByParentid(int parentid)
        {
            DbParameter parm = DbHelper.MakeInParam("@parentid", (DbType)SqlDbType.Int, 4, parentid);
            // Children come back in display order, giving callers the sibling sequence for one
            // parent.
            string strSql = string.Format("SELECT [groupid] FROM [{0}usergroups] WHERE [parentid]=@parentid ORDER BY [displayorder] ASC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0];
        }

        /// <summary>
        /// 判断用户组是否是系统用户组或模板用户组
        /// </summary>
        /// <param name="groupid">用户组</param>
        public bool IsSystemOrTemplateUserGroup(int groupid)
        {
            DbParameter parm = DbHelper.MakeInParam("@groupid", (DbType)SqlDbType.Int, 4, groupid);
            // True when the group is flagged system = 1 or type = 1. Either flag alone is enough.
            string strSql = string.Format("SELECT TOP 1 *  FROM [{0}usergroups] WHERE ([system]=1 OR [type]=1) AND [groupid]=@groupid", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// 获得所有用户组信息
        /// </summary>
        public DataTable GetUserGroups()
        {
            string strSql = string.Format("SELECT * FROM [{0}usergroups] ORDER BY [displayorder] ASC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }

        /// <summary>
        /// 获得所有用户组信息
        /// </summary>
        public DataTable GetUserGroupTable()
        {
            // Returns the same rows and order as GetUserGroups; only the column list is written
            // with the table name qualified.
            string strSql = string.Format("SELECT [{0}usergroups].* FROM [{0}usergroups] ORDER BY [{0}usergroups].[displayorder] ASC", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }


        #endregion

        #region 会员
        /// <summary>
        /// 根据用户名检测用户是否存在
        /// </summary>
        /// <param name="username">用户名</param>
        public bool Exists(string username)
        {
            DbParameter parm = DbHelper.MakeInParam("@username", (DbType)SqlDbType.NVarChar, 20, username);
            string strSql = string.Format("SELECT COUNT(1) FROM [{0}users] WHERE [username]=@username", BaseConfigs.GetTablePrefix);
            // COUNT(1) never returns NULL, so the result is 0 for an unknown name and the check is
            // at least one.
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, strSql, parm)) >= 1;
        }

        /// <summary>
        /// 查找用户邮箱
        /// </summary>
        /// <param name="email">邮箱</param>
        public IDataReader FindUserEmail(string email)
        {
            DbParameter parm = DbHelper.MakeInParam("@email", (DbType)SqlDbType.NVarChar, 50, email);
            string strSql = string.Format("SELECT TOP 1 [uid] FROM [{0}users] WHERE [email]=@email", BaseConfigs.GetTablePrefix);
            // The caller receives an open reader and owns it, so it must read and dispose it to
            // release the connection behind it.
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parm);
        }

        /// <summary>
        /// 创建用户[后台添加]
        /// </summary>
        /// <param name="_userinfo">用户实体</param>
        /// <returns>新用户编号，用户名已存在时返回-1</returns>
        public int CreateUser(UserInfo _userinfo)
        {
            // The name check runs before the transaction on a separate call. A duplicate name
            // returns -1 without touching the database further.
            if (Exists(_userinfo.Username))
            {
                return -1;
            }
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@username", (DbType)SqlDbType.NVarChar, 20, _userinfo.Username),
                                      DbHelper.MakeInParam("@realname", (DbType)SqlDbType.NVarChar, 20, _userinfo.Realname),
                                      DbHelper.MakeInParam("@password", (DbType)SqlDbType.Char, 32, _userinfo.Password),
                                      DbHelper.MakeInParam("@groupid", (DbType)SqlDbType.Int, 4, _userinfo.Groupid),
                                      DbHelper.MakeInParam("@secques", (DbType)SqlDbType.VarChar, 8, _userinfo.Secques),
                                      DbHelper.MakeInParam("@email", (DbType)SqlDbType.NVarChar, 50, _userinfo.Email),
                                      DbHelper.MakeInParam("@joindatetime", (DbType)SqlDbType.DateTime, 8, _userinfo.Joindatetime),
                                      DbHelper.MakeInParam("@regip", (DbType)SqlDbType.VarChar, 15, _userinfo.Regip),
                                      DbHelper.MakeInParam("@lastip", (DbType)SqlDbType.VarChar, 15, _userinfo.Lastip),
                                      DbHelper.MakeInParam("@lastvisit", (DbType)SqlDbType.DateTime, 8, _userinfo.Lastvisit),
                                      DbHelper.MakeInParam("@lastactivity", (DbType)SqlDbType.DateTime, 8, _userinfo.Lastactivity),
                                      DbHelper.MakeInParam("@genter", (DbType)SqlDbType.SmallInt, 2, _userinfo.Genter),
                                      DbHelper.MakeInParam("@avatar", (DbType)SqlDbType.NVarChar, 50, _userinfo.Avatar),
                                      DbHelper.MakeInParam("@mobile", (DbType)SqlDbType.NVarChar, 20, _userinfo.Mobile),
                                      DbHelper.MakeInParam("@phone", (DbType)SqlDbType.NVarChar, 20, _userinfo.Phone),
                                      DbHelper.MakeInParam("@province", (DbType)SqlDbType.NVarChar, 30, _userinfo.Province),
                                      DbHelper.MakeInParam("@city", (DbType)SqlDbType.NVarChar, 30, _userinfo.City),
                                      DbHelper.MakeInParam("@address", (DbType)SqlDbType.NVarChar, 50, _userinfo.Address),
                                      DbHelper.MakeInParam("@zipcode", (DbType)SqlDbType.VarChar, 6, _userinfo.Zipcode),
                                      DbHelper.MakeInParam("@authstr", (DbType)SqlDbType.VarChar, 20, _userinfo.Authstr),
                                      DbHelper.MakeInParam("@authflag", (DbType)SqlDbType.SmallInt, 2, _userinfo.Authflag)
                                  };
            // The value -1 is what the method returns if the identity cannot be read.
            int uid = -1;
            // A dedicated connection carries the transaction so the insert and the statistics
            // update commit or fail together.
            SqlConnection conn = new SqlConnection(DbHelper.ConnectionString);
            conn.Open();
            using (SqlTransaction trans = conn.BeginTransaction())
            {
                try
                {
                    //添加用户并取得新用户编号
                    string strSql = string.Format("INSERT INTO [{0}users]([username],[realname],[password],[groupid],[secques],[email],[joindatetime],[regip],[lastip],[lastvisit],[lastactivity],[genter],[avatar],[mobile],[phone],[province],[city],[address],[zipcode],[authstr],[authflag]) VALUES(@username,@realname,@password,@groupid,@secques,@email,@joindatetime,@regip,@lastip,@lastvisit,@lastactivity,@genter,@avatar,@mobile,@phone,@province,@city,@address,@zipcode,@authstr,@authflag);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);
                    // The INSERT and SELECT SCOPE_IDENTITY() run in one batch, so the identity
                    // returned is the one created by this insert. SCOPE_IDENTITY yields a decimal,
                    // passed to Utils.StrToInt with -1 as its second argument. The next statement
                    // adds one to totalusers inside the same transaction.
                    uid = Utils.StrToInt(DbHelper.ExecuteScalar(trans, CommandType.Text, strSql, parms), -1);
                    //总用户数加1
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, string.Format("UPDATE [{0}statistics] SET [totalusers]=[totalusers]+1", BaseConfigs.GetTablePrefix));
                    // The commit is reached only after both the insert and the counter update
                    // succeed.
                    trans.Commit();
                }
                catch
                {
                    //发生错误，回滚事务
                    trans.Rollback();
                    // Unlike DeleteUserGroupById, the error is rethrown after the rollback, so
                    // callers see the failure.
                    throw;
                }
                finally
                {
                    // The finally block closes the connection on both success and failure. The
                    // transaction is disposed afterwards by the using block.
                    conn.Close();
                }
            }
            return uid;
        }

        /// <summary>
        /// 修改用户资料
        /// </summary>
        /// <param name="_userinfo">用户实体</param>
        public void UpdateUserInfo(UserInfo _userinfo)
        {
            // Every listed column is overwritten, including username, password and groupid.
            // Password is written exactly as held by the entity, so callers must pass the value to
            // keep even when it is not being changed. Columns such as secques, regip and authstr
            // are left untouched.
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@username", (DbType)SqlDbType.NVarChar, 20, _userinfo.Username),
                                      DbHelper.MakeInParam("@realname", (DbType)SqlDbType.NVarChar, 20, _userinfo.Realname),
                                      DbHelper.MakeInParam("@password", (DbType)SqlDbType.Char, 32, _userinfo.Password),
                                      DbHelper.MakeInParam("@groupid", (DbType)SqlDbType.Int, 4, _userinfo.Groupid),
                                      DbHelper.MakeInParam("@email", (DbType)SqlDbType.NVarChar, 50, _userinfo.Email),
                                      DbHelper.MakeInParam("@genter", (DbType)SqlDbType.SmallInt, 2, _userinfo.Genter),
                                      DbHelper.MakeInParam("@avatar", (DbType)SqlDbType.NVarChar, 50, _userinfo.Avatar),
                                      DbHelper.MakeInParam("@mobile", (DbType)SqlDbType.NVarChar, 20, _userinfo.Mobile),
                                      DbHelper.MakeInParam("@phone", (DbType)SqlDbType.NVarChar, 20, _userinfo.Phone),
                                      DbHelper.MakeInParam("@province", (DbType)SqlDbType.NVarChar, 30, _userinfo.Province),
                                      DbHelper.MakeInParam("@city", (DbType)SqlDbType.NVarChar, 30, _userinfo.City),
                                      DbHelper.MakeInParam("@address", (DbType)SqlDbType.NVarChar, 50, _userinfo.Address),
                                      DbHelper.MakeInParam("@zipcode", (DbType)SqlDbType.VarChar, 6, _userinfo.Zipcode),
                                      DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, _userinfo.Uid)
                                  };
            string strSql = string.Format("UPDATE [{0}users] SET [username]=@username,[realname]=@realname,[password]=@password,[groupid]=@groupid,[email]=@email,[genter]=@genter,[avatar]=@avatar,[mobile]=@mobile,[phone]=@phone,[province]=@province,[city]=@city,[address]=@address,[zipcode]=@zipcode WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 修改用户头像等资料
        /// </summary>
        /// <param name="_userinfo">用户实体</param>
        public void UpdateUserProfile(UserInfo _userinfo)
        {
            // Updates only profile fields. Username, password and groupid keep their stored values
            // whatever the entity holds.
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@realname", (DbType)SqlDbType.NVarChar, 20, _userinfo.Realname),
                                      DbHelper.MakeInParam("@email", (DbType)SqlDbType.NVarChar, 50, _userinfo.Email),
                                      DbHelper.MakeInParam("@genter", (DbType)SqlDbType.SmallInt, 2, _userinfo.Genter),
                                      DbHelper.MakeInParam("@avatar", (DbType)SqlDbType.NVarChar, 50, _userinfo.Avatar),
                                      DbHelper.MakeInParam("@mobile", (DbType)SqlDbType.NVarChar, 20, _userinfo.Mobile),
                                      DbHelper.MakeInParam("@phone", (DbType)SqlDbType.NVarChar, 20, _userinfo.Phone),
                                      DbHelper.MakeInParam("@province", (DbType)SqlDbType.NVarChar, 30, _userinfo.Province),
                                      DbHelper.MakeInParam("@city", (DbType)SqlDbType.NVarChar, 30, _userinfo.City),
                                      DbHelper.MakeInParam("@address", (DbType)SqlDbType.NVarChar, 50, _userinfo.Address),
                                      DbHelper.MakeInParam("@zipcode", (DbType)SqlDbType.VarChar, 6, _userinfo.Zipcode),
                                      DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, _userinfo.Uid)
                                  };
            string strSql = string.Format("UPDATE [{0}users] SET [realname]=@realname,[email]=@email,[genter]=@genter,[avatar]=@avatar,[mobile]=@mobile,[phone]=@phone,[province]=@province,[city]=@city,[address]=@address,[zipcode]=@zipcode WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="uid">用户编号</param>
        public void DeleteUsers(int uid)
        {
            DbParameter parm = DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, uid);
            string strSql = string.Format("DELETE FROM [{0}users] WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            // The user total is decremented only when a row was actually deleted, so an unknown
            // uid leaves the count unchanged. The two statements do not share a transaction.
            if (DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parm) > 0)
            {
                //总用户数减1
                DbHelper.ExecuteNonQuery(CommandType.Text, string.Format("UPDATE [{0}statistics] SET [totalusers]=[totalusers]-1", BaseConfigs.GetTablePrefix));
            }
        }

        /// <summary>
        /// 取得指定用户名的用户名与邮箱（用户名以逗号或换行分隔）
        /// </summary>
        /// <param name="usernamelist">用户名列表</param>
        public DataTable GetMailListTable(string usernamelist)
        {
            List<DbParameter> parms = new List<DbParameter>();
            List<string> names = new List<string>();
            // Names may be separated by ASCII comma, full-width comma, semicolon, CR or LF. A null
            // list is treated as empty, and empty pieces are dropped by the split.
            foreach (string item in (usernamelist ?? "").Split(new char[] { ',', '，', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.Trim() == "")
                    continue;
                // The parameter name is taken from parms.Count before the Add below, so the names
                // and parameters stay paired. For example, "u1, u2\r\nu3" yields @username0,
                // @username1 and @username2, each value trimmed.
                names.Add("@username" + parms.Count.ToString());
                parms.Add(DbHelper.MakeInParam("@username" + parms.Count.ToString(), (DbType)SqlDbType.NVarChar, 20, item.Trim()));
            }
            // With no usable names an empty DataTable with no columns is returned, avoiding an
            // invalid empty IN ().
            if (parms.Count == 0)
            {
                return new DataTable();
            }
            // Only users with a non-empty email are returned. The placeholders are joined into the
            // IN list, while the names themselves travel as parameters.
            string strSql = string.Format("SELECT [username],[email] FROM [{0}users] WHERE [email]<>'' AND [username] IN ({1})", BaseConfigs.GetTablePrefix, string.Join(",", names.ToArray()));
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parms.ToArray()).Tables[0];
        }

        /// <summary>
        /// 取得指定用户组下的用户名与邮箱
        /// </summary>
        /// <param name="groupid">用户组编号，以逗号分隔</param>
        public DataTable GetUserEmailByGroupid(string groupid)
        {
            // The comma-separated group ids pass through SafeIdList before being placed inside IN
            // (...). Only users with a non-empty email are returned, ordered by uid.
            string strSql = string.Format("SELECT [username],[email] FROM [{0}users] WHERE [email]<>'' AND [groupid] IN ({1}) ORDER BY [uid] ASC", BaseConfigs.GetTablePrefix, SafeIdList(groupid));
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }


        #endregion

        #region 招聘信息的方法
        /// <summary>
        /// 发布需求招聘信息
        /// </summary>
        /// <param name="_jobinfo">需求信息实体类</param>
        public int PostJob(JobInfo _jobinfo)
        {
            DbParameter[] parms = { DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, _jobinfo.Uid),
                                       DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, _jobinfo.Sortid),
                                       DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4, _jobinfo.Typeid),
                                       DbHelper.MakeInParam("@jobname", (DbType)SqlDbType.VarChar, 50, _jobinfo.Jobname),
                                       DbHelper.MakeInParam("@address", (DbType)SqlDbType.VarChar, 50, _jobinfo.Address),
                                       DbHelper.MakeInParam("@income", (DbType)SqlDbType.VarChar, 50, _jobinfo.Income),
                                       DbHelper.MakeInParam("@rcount", (DbType)SqlDbType.VarChar, 50, _jobinfo.Rcount),
                                       DbHelper.MakeInParam("@indatetime", (DbType)SqlDbType.VarChar, 50, _jobinfo.Indatetime),
                                       DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, _jobinfo.Content),
                                       DbHelper.MakeInParam("@postdatetime", (DbType)SqlDbType.DateTime, 8, _jobinfo.Postdatetime),
                                       DbHelper.MakeInParam("@attachments", (DbType)SqlDbType.NVarChar, 255, _jobinfo.Attachments),
                                       DbHelper.MakeInParam("@state", (DbType)SqlDbType.Int, 4, _jobinfo.State)
                                  };
            // The INSERT and SELECT SCOPE_IDENTITY() share one batch, so the scalar is the new
            // job's id.
            string strSql = string.Format("INSERT INTO [{0}jobs] ([uid],[sortid],[typeid],[jobname],[address],[income],[rcount],[indatetime],[content],[postdatetime],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@jobname,@address,@income,@rcount,@indatetime,@content,@postdatetime,@attachments,@state);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);
            // The identity is turned to text and passed to Utils.StrToInt with 0 as its second
            // argument.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, strSql, parms).ToString(), 0);
        }

        /// <summary>
        /// 更新需求招聘信息
        /// </summary>
        /// <param name="_jobinfo">需求信息实体类</param>
        public void UpdateJob(JobInfo _jobinfo)
        {
            DbParameter[] parms = { 
                                       DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4, _jobinfo.Typeid),
                                       DbHelper.MakeInParam("@jobname", (DbType)SqlDbType.VarChar, 50, _jobinfo.Jobname),
                                       DbHelper.MakeInParam("@address", (DbType)SqlDbType.VarChar, 50, _jobinfo.Address),
                                       DbHelper.MakeInParam("@income", (DbType)SqlDbType.VarChar, 50, _jobinfo.Income),
                                       DbHelper.MakeInParam("@rcount", (DbType)SqlDbType.VarChar, 50, _jobinfo.Rcount),
                                       DbHelper.MakeInParam("@indatetime", (DbType)SqlDbType.VarChar, 50, _jobinfo.Indatetime),
                                       DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0, _jobinfo.Content),
                                       DbHelper.MakeInParam("@attachments", (DbType)SqlDbType.NVarChar, 255, _jobinfo.Attachments),
                                       DbHelper.MakeInParam("@state", (DbType)SqlDbType.Int, 4, _jobinfo.State),
                                       DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, _jobinfo.Id)
                                  };
            // uid, sortid and postdatetime are not in the SET list, so a job keeps its poster,
            // category and original post time.
            string strSql = string.Format("UPDATE [{0}jobs] SET [typeid]=@typeid,[jobname]=@jobname,[address]=@address,[income]=@income,[rcount]=@rcount,[indatetime]=@indatetime,[content]=@content,[attachments]=@attachments,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 批量删除需求招聘信息
        /// </summary>
        /// <param name="idlist">需求招聘信息ID组</param>
        public void DeleteJobs(string idlist)
        {
            List<string> ids = new List<string>();
            // A null list is treated as empty. Each comma piece is handled on its own.
            foreach (string item in (idlist ?? "").Split(','))
            {
                int value;
                // Only pieces that parse as integers survive, and the SQL is rebuilt from the
                // parsed values, not the input text. int.TryParse accepts surrounding spaces, so
                // "3,x, 5" becomes "3,5".
                if (int.TryParse(item, out value))
                {
                    ids.Add(value.ToString());
                }
            }
            // Returns without a query when nothing parsed, since IN () with no values is not valid
            // SQL.
            if (ids.Count == 0)
            {
                return;
            }
            string strSql = string.Format("DELETE FROM [{0}jobs] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, string.Join(",", ids.ToArray()));
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql);
        }

        /// <summary>
        /// 取得需求招聘内容
        /// </summary>
        /// <param name="id">需求招聘ID</param>
        public IDataReader GetJobInfo(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 * FROM [{0}jobs] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Returns an open reader for at most one job, which the caller must read and dispose.
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parm);
        }

        /// <summary>
        /// 取得招聘信息分类ID
        /// </summary>
        /// <param name="id">招聘信息ID</param>
        public string GetJobSortid(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [sortid] FROM [{0}jobs] WHERE  [id]=@id", BaseConfigs.GetTablePrefix);
            // The sort id is returned as text. A missing job makes Rows[0] throw, and a NULL
            // sortid becomes an empty string through DBNull's ToString.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 取得招聘信息表总记录
        /// </summary>
        /// <param name="condition">条件</param>
        public int GetJobRecordCount(string condition)
        {
            // Only the empty string is replaced with the always-true filter on id, so the WHERE
            // clause has a condition. The condition is otherwise inserted as raw SQL and must be a
            // complete boolean expression over the jobs table.
            if (condition == "")
            {
                condition = "[" + BaseConfigs.GetTablePrefix + "jobs].[id]>0";
            }
            // COUNT([id]) yields a single row, so Rows[0][0] is always present, and the text is
            // converted with 0 as the second argument.
            string strSql = string.Format("SELECT COUNT([id]) FROM [{0}jobs] WHERE {1}", BaseConfigs.GetTablePrefix, condition);
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0].ToString(), 0);
        }

        /// <summary>
        /// 分页获取招聘信息数据
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="currentpage">当前页数</param>
        /// <param name="condition">查询条件</param>
        public DataTable GetJobList(int pagesize, int currentpage, string condition)
        {
            // Counts the rows on all earlier pages, with currentpage starting at 1. For example,
            // pagesize 10 and page 3 give 20.
            int pageLowerBound = (currentpage - 1) * pagesize;
            string strSql;
            if (condition == "")
            {
                condition = "[" + BaseConfigs.GetTablePrefix + "jobs].[id]>0";
            }
            // The first page needs no skipping, so it simply takes the newest pagesize rows by
            // descending id.
            if (currentpage == 1)
            {
                strSql = "SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs]  WHERE " + condition + "  Order by [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            else
            {
                // The inner query takes the first pageLowerBound matching ids in descending order,
                // and its MIN is the last id shown on earlier pages. The outer query then takes
                // the next pagesize matching ids below it. With pagesize 10 on page 3, it returns
                // matches 21 to 30. If nothing matches, MIN is NULL and no rows return. The
                // condition appears in both queries, so it must be valid in each. The result omits
                // attachments and state.
                strSql = "SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE [" + BaseConfigs.GetTablePrefix + "jobs].[id] < (SELECT min([id])  FROM (SELECT TOP " + pageLowerBound + " [id] FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE " + condition + " ORDER BY [id] DESC) AS tblTmp ) AND " + condition + " ORDER BY [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }
        /// <summary>
        /// 分页获取招聘信息数据
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="currentpage">当前页数</param>  
        public DataTable GetJobList(int pagesize, int currentpage)
        {
            int pageLowerBound = (currentpage - 1) * pagesize;
            string strSql;

            // Same keyset paging as the overload above, but over every job with no filter.
            if (currentpage == 1)
            {
                strSql = "SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs]  Order by [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            else
            {
                // The inner TOP pageLowerBound finds the smallest id already shown. The outer
                // query returns the next pagesize ids below it, newest first.
                strSql = "SELECT TOP " + pagesize.ToString() + " [" + BaseConfigs.GetTablePrefix + "jobs].id,[" + BaseConfigs.GetTablePrefix + "jobs].uid,[" + BaseConfigs.GetTablePrefix + "jobs].sortid,[" + BaseConfigs.GetTablePrefix + "jobs].typeid,[" + BaseConfigs.GetTablePrefix + "jobs].jobname,[" + BaseConfigs.GetTablePrefix + "jobs].postdatetime,[" + BaseConfigs.GetTablePrefix + "jobs].address,[" + BaseConfigs.GetTablePrefix + "jobs].income,[" + BaseConfigs.GetTablePrefix + "jobs].rcount,[" + BaseConfigs.GetTablePrefix + "jobs].indatetime,[" + BaseConfigs.GetTablePrefix + "jobs].content FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE [" + BaseConfigs.GetTablePrefix + "jobs].[id] < (SELECT min([id])  FROM (SELECT TOP " + pageLowerBound + " [id] FROM [" + BaseConfigs.GetTablePrefix + "jobs] ORDER BY [id] DESC) AS tblTmp ) ORDER BY [" + BaseConfigs.GetTablePrefix + "jobs].[id] DESC";
            }
            return (DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0]);
        }
        /// <summary>
        /// 取得招聘标题
        /// </summary>
        /// <param name="id">ID</param>
        public string GetJobname(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [jobname] FROM [{0}jobs] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Throws from Rows[0] when the job does not exist. A NULL jobname becomes an empty
            // string.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 取得招聘附件
        /// </summary>
        /// <param name="id">ID</param>
        public string GetJobAttachments(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 [attachments] FROM [{0}jobs] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Returns the attachments column as text. A NULL value becomes an empty string, and a
            // missing job makes Rows[0] throw.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql, parm).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 取得指定分类招聘信息的查询语句
        /// </summary>
        /// <param name="sortid">分类ID</param>
        public string JobBindStr(int sortid)
        {
            // The query is returned, not run. The LEFT JOIN keeps jobs whose typeid has no
            // infotype row, with typename then NULL. sortid is an int, so it is formatted straight
            // into the text.
            string strSql = string.Format("SELECT [{0}jobs].*,[{0}infotype].[typename] FROM [{0}jobs] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}jobs].[typeid] WHERE [{0}jobs].[sortid]={1}", BaseConfigs.GetTablePrefix, sortid.ToString());
            return strSql;
        }

        /// <summary>
        /// 发布应聘信息
        /// </summary>
        /// <param name="_jobacceptinfo">应聘信息实体类</param>
        public void PostJobAcceptInfo(JobAcceptInfo _jobacceptinfo)
        {
            DbParameter[] parms = { DbHelper.MakeInParam("@jobid", (DbType)SqlDbType.Int, 4, _jobacceptinfo.Jobid),
                                       DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, _jobacceptinfo.Sortid),
                                       DbHelper.MakeInParam("@name", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Name),
                                       DbHelper.MakeInParam("@sex", (DbType)SqlDbType.Int, 4, _jobacceptinfo.Sex),
                                       DbHelper.MakeInParam("@marry", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Marry),
                                       DbHelper.MakeInParam("@birthday", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Birthday),                                       
                                       DbHelper.MakeInParam("@stature", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Stature),
                                       DbHelper.MakeInParam("@school", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.School),
                                       DbHelper.MakeInParam("@studydegree", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Studydegree),
                                       DbHelper.MakeInParam("@specialty", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Specialty),                                      
                                       DbHelper.MakeInParam("@gradyear", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Gradyear),
                                       DbHelper.MakeInParam("@residence", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Residence),
                                       DbHelper.MakeInParam("@edulevel", (DbType)SqlDbType.NVarChar, 0, _jobacceptinfo.Edulevel),
                                       DbHelper.MakeInParam("@experience", (DbType)SqlDbType.NVarChar, 0, _jobacceptinfo.Experience),                                      
                                       DbHelper.MakeInParam("@phone", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Phone),
                                       DbHelper.MakeInParam("@mobile", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Mobile),
                                       DbHelper.MakeInParam("@email", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Email),
                                       DbHelper.MakeInParam("@address", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Address),                                      
                                       DbHelper.MakeInParam("@postcode", (DbType)SqlDbType.NVarChar, 50, _jobacceptinfo.Postcode),
                                       DbHelper.MakeInParam("@postdatetime", (DbType)SqlDbType.DateTime, 8, _jobacceptinfo.Postdatetime)
                                  };
            // Inserts one application without reading back its identity, so callers get no id for
            // the new row.
            string strSql = string.Format("INSERT INTO [{0}jobaccepts] ([jobid],[sortid],[name],[sex],[marry],[birthday],[stature],[school],[studydegree],[specialty],[gradyear],[residence],[edulevel],[experience],[phone],[mobile],[email],[address],[postcode],[postdatetime]) VALUES (@jobid,@sortid,@name,@sex,@marry,@birthday,@stature,@school,@studydegree,@specialty,@gradyear,@residence,@edulevel,@experience,@phone,@mobile,@email,@address,@postcode,@postdatetime)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }


        /// <summary>
        /// 批量删除应聘信息
        /// </summary>
        /// <param name="idlist">应聘信息ID组</param>
        public void DeleteJobAcceptInfo(string idlist)
        {
            List<string> ids = new List<string>();
            // Same parsing as DeleteJobs: comma pieces that do not parse as integers are dropped,
            // and the SQL uses the parsed values.
            foreach (string item in (idlist ?? "").Split(','))
            {
                int value;
                if (int.TryParse(item, out value))
                {
                    ids.Add(value.ToString());
                }
            }
            // An empty id list returns before any SQL, since IN () would be invalid.
            if (ids.Count == 0)
            {
                return;
            }
            string strSql = string.Format("DELETE FROM [{0}jobaccepts] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, string.Join(",", ids.ToArray()));
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql);
        }
        /// <summary>
        /// 取得应聘信息内容
        /// </summary>
        /// <param name="id">应聘信息ID</param>
        public IDataReader GetJobAcceptInfo(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string strSql = string.Format("SELECT TOP 1 * FROM [{0}jobaccepts] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Returns an open reader for at most one application, which the caller must read and
            // dispose.
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parm);
        }
        #endregion
    }



}
