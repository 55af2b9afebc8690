/*
 * Implements the Access (OleDb) data layer for three parts of DataProvider: QQ customer-service
 * entries in the qqkefu table, the online-user table together with the onlinestate flag in users,
 * and products. Every statement targets a table named by BaseConfigs.GetTablePrefix plus a fixed
 * suffix and runs through DbHelper. Most values are bound as OleDb parameters, and integer ids are
 * formatted into the text. Comma-separated id lists must pass IsIntegerIdList before they are
 * spliced into IN clauses. The online table works as a session cache: AddOnlineUser purges stale
 * rows and clears their members' onlinestate, then inserts the new row, rebuilding the table
 * through CreateOnlineTable when needed, and the other methods refresh, look up or delete rows by
 * olid, userid or ip.
 */
using System;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Data.OleDb;
using Focus.DataBase;
using Focus.Config;
using Focus.Common;
using Focus.Entity;

namespace Focus.Data.Access
{
	/// <summary>
	/// 数据层访问类
	/// </summary>
    public partial class DataProvider : IDataProvider
    {
        #region QQKEFU管理

        //更新QQ客服
        public void UpdateQQKefu(QQKefuInfo _qqkefuinfo)
        {
            // OleDb against Access binds parameters by position, not by name, so this array must
            // list values in the order their placeholders appear in the SQL below: the SET columns
            // first, then @id for the WHERE clause. Reordering either side writes values into the
            // wrong columns without any error.
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@qq",(DbType)OleDbType.VarChar,20,_qqkefuinfo.QQ),
                                      DbHelper.MakeInParam("@name",(DbType)OleDbType.VarChar,30,_qqkefuinfo.Name),
                                      DbHelper.MakeInParam("@sign",(DbType)OleDbType.VarChar,255,_qqkefuinfo.Sign),
                                      DbHelper.MakeInParam("@color",(DbType)OleDbType.VarChar,20,_qqkefuinfo.Color),
                                      DbHelper.MakeInParam("@face",(DbType)OleDbType.VarChar,255,_qqkefuinfo.Face),
                                      DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer,4, _qqkefuinfo.Displayorder),
                                      DbHelper.MakeInParam("@code", (DbType)OleDbType.VarWChar, 0, _qqkefuinfo.Code),
                                      DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, _qqkefuinfo.Id)
                                  };
            string cmdText = string.Format("UPDATE [{0}qqkefu] SET [qq]=@qq,[name]=@name,[sign]=@sign,[color]=@color,[face]=@face,[displayorder]=@displayorder,[code]=@code WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// 放心编辑QQ客服
        /// </summary>
        /// <param name="displayorder"></param>
        /// <param name="qq"></param>
        /// <param name="sign"></param>
        /// <param name="id"></param>
        public void UpdateQQKefu(int displayorder, string qq, string sign, int id)
        {
            // Only displayorder, qq and sign change and the other columns keep their values. As in
            // the full update, the array follows the placeholder order of the statement, with @id
            // last.
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@displayorder",(DbType)OleDbType.Integer, 4, displayorder),
                                      DbHelper.MakeInParam("@qq",(DbType)OleDbType.VarChar, 20, qq),
                                      DbHelper.MakeInParam("@sign",(DbType)OleDbType.VarChar,255,sign),
                                      DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id)
                                  };
            string cmdText = string.Format("UPDATE [{0}qqkefu] SET [displayorder]=@displayorder,[qq]=@qq,[sign]=@sign WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// 删除QQ客服
        /// </summary>
        /// <param name="idlist"></param>
        public void DeleteQQKefu(string idlist)
        {
            // The id list is spliced into the SQL text rather than bound, so anything that is not
            // a plain comma-separated list of integers makes the method return without deleting
            // anything, and the caller gets no signal either way.
            if (!IsIntegerIdList(idlist))
                return;
            string cmdText = string.Format("DELETE FROM [{0}qqkefu] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, idlist);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText);
        }

        /// <summary>
        /// 获取某条QQ客服的信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IDataReader GetQQKefuInfo(int id)
        {
            // The caller owns the returned reader and must close or dispose it. With TOP 1 and an
            // exact id match, at most one row can be read.
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string cmdText = string.Format("SELECT TOP 1 * FROM [{0}qqkefu] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, cmdText, parm);
        }

        /// <summary>
        /// 获取QQ客服的最大显示顺序
        /// </summary>
        /// <returns></returns>
        public int GetQQKefuMaxDisplayOrder()
        {
            string cmdText = string.Format("SELECT MAX([displayorder]) FROM [{0}qqkefu]", BaseConfigs.GetTablePrefix);
            // The maximum is read and 1 is added, so the result is the next free display order
            // rather than the current maximum: with orders 1, 4 and 7 stored it returns 8. On an
            // empty table MAX gives NULL, and where StrToInt cannot read a number it falls back to
            // 0, so the result is 1.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, cmdText).Tables[0].Rows[0][0], 0) + 1;
        }

        /// <summary>
        /// 获取QQ客服的信息集
        /// </summary>
        /// <returns></returns>
        public DataTable GetQQKefuList()
        {
            string cmdText = string.Format("SELECT * FROM [{0}qqkefu] ORDER BY [displayorder]", BaseConfigs.GetTablePrefix);
            // Rows are sorted by displayorder ascending, so lower numbers come first; ties come
            // back in whatever order the database returns.
            return DbHelper.ExecuteDataset(CommandType.Text, cmdText).Tables[0];
        }

        /// <summary>
        /// 获取将QQ客服导出到资源管理器的Access数据库的SQL字符串
        /// </summary>
        /// <returns></returns>
        public string GetQQKefuSqlString()
        {
            // Only builds the text and runs nothing. It is the same query that GetQQKefuList
            // executes, so a change to one should be mirrored in the other if exported and listed
            // data are to match.
            string sqlstring = string.Format("SELECT * FROM [{0}qqkefu] ORDER BY [displayorder]", BaseConfigs.GetTablePrefix);
            return sqlstring;
        }
        #endregion


        #region Whosonline统计函数的数据库访问实现

        //获取在线人数
        public int GetOnlineAllUserCount()
        {
            string cmdText = string.Format("SELECT COUNT(olid) FROM [{0}online]", BaseConfigs.GetTablePrefix);
            // COUNT returns 0 on an empty table, so the fallback of 1 given to StrToInt applies
            // only when the scalar cannot be read as a number.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, cmdText), 1);
        }


        //创建在线用户缓存表
        public int CreateOnlineTable()
        {
            StringBuilder strSQL = new StringBuilder();
            // A dedicated connection carries the transaction that every statement below is handed,
            // so the drop, the create and the index steps commit or roll back together.
            OleDbConnection myConn = new OleDbConnection(DbHelper.ConnectionString);
            myConn.Open();
            using (OleDbTransaction myTrans = myConn.BeginTransaction())
            {
                try
                {
                    // The old table is dropped first, inside the transaction. If this throws, for
                    // instance when no table of that name exists, the catch rolls back and returns
                    // -1 and no new table is created.
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "DROP TABLE " + BaseConfigs.GetTablePrefix + "online");
                    // The schema is Access DDL text. olid is an IDENTITY(1,1) counter, so a
                    // rebuilt table numbers rows from 1 again. userid defaults to -1, the value
                    // used elsewhere in this file for guests, and lastupdatetime defaults to
                    // Now().
                    strSQL.Append("CREATE TABLE [" + BaseConfigs.GetTablePrefix + "online] (");
                    strSQL.Append("[olid] integer IDENTITY (1,1) not null,");
                    strSQL.Append("[userid] integer Default -1 not null ,");
                    strSQL.Append("[ip] varchar(20) Default \"0.0.0.0\" not null ,");
                    strSQL.Append("[username] varchar(20) Default \"\" not null ,");
                    strSQL.Append("[password] char(32) Default \"\" not null ,");
                    strSQL.Append("[realname] varchar(20) Default \"\" not null ,");
                    strSQL.Append("[groupid] integer Default 0 not null ,");
                    strSQL.Append("[lastupdatetime] datetime Default now(),");
                    strSQL.Append("[verifycode] varchar(10) Default \"\" not null)");

                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, strSQL.ToString());
                    // The olid unique index is declared WITH PRIMARY, which makes it the primary
                    // key. The two composite indexes cover the column pairs that GetOnlineUser and
                    // GetOnlineUserByIP filter on.
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "CREATE Unique INDEX [Index_617B1857_9E0E_4619] on [" + BaseConfigs.GetTablePrefix + "online]([olid] ) with Primary");
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "CREATE INDEX [ip] on [" + BaseConfigs.GetTablePrefix + "online]([userid] ,[ip] )");
                    DbHelper.ExecuteNonQuery(myTrans, CommandType.Text, "CREATE INDEX [password] on [" + BaseConfigs.GetTablePrefix + "online]([userid] ,[password] )");

                    // Reached only when the drop, the create and all three index statements have
                    // run; any exception from them leads to the catch instead.
                    myTrans.Commit();
                    return 1;
                }
                catch
                {
                    // The exception itself is discarded, and callers only see -1.
                    myTrans.Rollback();
                    return -1;
                }
                finally
                {
                    // Runs after either return value has been chosen, so the connection is closed
                    // on both paths; the using block then disposes the transaction.
                    myConn.Close();
                }
            }
        }

        /// <summary>
        /// 在线列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetOnlineUserListTable()
        {
            string cmdText = string.Format("SELECT * FROM [{0}online]", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, cmdText).Tables[0];
        }

        /// <summary>
        /// 在线列表
        /// </summary>
        /// <returns></returns>
        public IDataReader GetOnlineUserList()
        {
            string sqlCmd = string.Format("SELECT * FROM [{0}online]", BaseConfigs.GetTablePrefix);
            // Returns the same rows as GetOnlineUserListTable, but through an open reader that the
            // caller must close.
            return DbHelper.ExecuteReader(CommandType.Text, sqlCmd);
        }
        /// <summary>
        /// 获取用户在线信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetOnlineUser(int userid, string password, string ip)
        {
            // A row is found only when userid, password and ip all match. The array follows the
            // WHERE clause because OleDb binds by position.
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@userid", (DbType)OleDbType.Integer,4, userid),
                                      DbHelper.MakeInParam("@password",(DbType)OleDbType.Char,32, password),
                                      DbHelper.MakeInParam("@ip",(DbType)OleDbType.VarChar,15, ip)
                                  };
            // TOP 1 limits the result to one row. No match gives an empty table, so callers test
            // Rows.Count.
            string cmdText = string.Format("SELECT TOP 1 * FROM [{0}online] WHERE [userid]=@userid AND [password]=@password AND [ip]=@ip", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, cmdText, parms).Tables[0];
        }


        /// <summary>
        /// 获取指定IP的会员或来宾记录集
        /// </summary>
        /// <returns></returns>
        public DataTable GetOnlineUserByIP(int userid, string ip)
        {
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@userid", (DbType)OleDbType.Integer,4, userid),
                                      DbHelper.MakeInParam("@ip",(DbType)OleDbType.VarChar,15, ip)
                                  };
            // The same lookup without the password, used to find a member or guest row by address.
            // Guests carry userid -1, so passing -1 finds a guest at that ip.
            string cmdText = string.Format("SELECT TOP 1 * FROM [{0}online] WHERE [userid]=@userid AND [ip]=@ip", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, cmdText, parms).Tables[0];
        }

        /// <summary>
        /// 验证码防刷新验证
        /// </summary>
        /// <returns></returns>
        public bool CheckUserVerifyCode(int olid, string verifycode, string newverifycode)
        {
            //先查询之前保存的verifycode值与当前verifycode的值是否一致
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@olid", (DbType)OleDbType.Integer,4, olid),
                                      DbHelper.MakeInParam("@verifycode",(DbType)OleDbType.VarChar,10, verifycode)
                                  };
            // This lookup must run before the UPDATE below, because it checks the code stored by
            // the previous request and that code is gone once the new one is written. A match on
            // both olid and verifycode means the submitted code was the current one.
            DataTable onlineusertable = DbHelper.ExecuteDataset(CommandType.Text, string.Format("SELECT TOP 1 [olid] FROM [{0}online] WHERE  [olid]=@olid AND [verifycode]=@verifycode ", BaseConfigs.GetTablePrefix), parms).Tables[0];
            parms[1].Value = newverifycode;
            // The order here, verifycode then olid, follows the placeholders in the UPDATE
            // statement and is the reverse of the SELECT above.
            DbParameter[] parms2 = {
						                DbHelper.MakeInParam("@verifycode",(DbType)OleDbType.VarChar,10, newverifycode),
						                DbHelper.MakeInParam("@olid", (DbType)OleDbType.Integer,4, olid)
					                };
            // The stored code is replaced whether or not the check passed, so each code can
            // succeed at most once: a second submission of the same code meets the new value and
            // fails.
            DbHelper.ExecuteNonQuery(CommandType.Text, string.Format("UPDATE [{0}online] SET [verifycode]=@verifycode WHERE [olid]=@olid", BaseConfigs.GetTablePrefix), parms2);
            // True when the earlier lookup found the row holding the old code. The table was read
            // before the update, so its row count reflects the old value.
            return onlineusertable.Rows.Count > 0;
        }
        /// <summary>
        /// 添加一个在线用户
        /// </summary>
        /// <returns></returns>

        public int AddOnlineUser(OnlineUserInfo __onlineuserinfo, int timeout)
        {
            string updatesql = "";
            //正式会员要修改在线状态
            if (timeout > 0)
            {
                // The user is marked online in the users table only when the timeout is positive
                // and the id belongs to a member (greater than 0); guests, and calls with a
                // non-positive timeout, skip this step.
                if (__onlineuserinfo.Userid > 0)
                {
                    updatesql = string.Format("{0}UPDATE [{1}users] SET [onlinestate]=1 WHERE [uid]={2};", updatesql, BaseConfigs.GetTablePrefix, __onlineuserinfo.Userid.ToString());
                    DbHelper.ExecuteNonQuery(CommandType.Text, updatesql);
                }
            }
            else
            {
                // A non-positive timeout becomes its absolute value so the purge below still has a
                // window: -20 becomes 20, while 0 stays 0 and puts the cutoff at the current time.
                timeout = timeout * -1;
            }
            // The window is capped at 9999 minutes, just under 7 days, so a timeout of 20000
            // purges rows older than 9999 minutes.
            if (timeout > 9999)
            {
                timeout = 9999;
            }
            // Two lists are collected from the same stale rows: every userid for the delete, and
            // only the member ids (not -1) for resetting onlinestate in users.
            StringBuilder cleanuserID = new StringBuilder();
            StringBuilder cleanmemberID = new StringBuilder();
            // The cutoff is now minus timeout minutes, formatted and parsed back so that fractions
            // of a second are dropped, then embedded as an Access #date# literal. With timeout 20
            // at 10:30:15, rows last updated before 10:10:15 are selected.
            using (IDataReader dr = DbHelper.ExecuteReader(CommandType.Text, string.Format("SELECT [userid] FROM [{0}online] WHERE [lastupdatetime]<#{1}#", BaseConfigs.GetTablePrefix, DateTime.Parse(DateTime.Now.AddMinutes(timeout * -1).ToString("yyyy-MM-dd HH:mm:ss"))
    )))
            {
                while (dr.Read())
                {
                    // Each id is written with a leading comma, and the first character is removed
                    // later. Rows with userid 5, -1 and 8 give ",5,-1,8" here and ",5,8" in the
                    // member list.
                    cleanuserID.Append(",");
                    cleanuserID.Append(dr[0].ToString());

                    if (dr[0].ToString() != "-1")
                    {
                        cleanmemberID.Append(",");
                        cleanmemberID.Append(dr[0].ToString());
                    }
                }
            }
            if (cleanuserID.Length > 0)
            {
                // Removing the leading comma turns ",5,-1,8" into "5,-1,8" for the IN list. The
                // length check skips the statement when no row was stale, so an empty IN () is
                // never sent.
                cleanuserID.Remove(0, 1);
                updatesql = string.Format("DELETE FROM [{0}online] WHERE [userid] IN ({1});", BaseConfigs.GetTablePrefix, cleanuserID.ToString());
                DbHelper.ExecuteNonQuery(CommandType.Text, updatesql);
            }
            if (cleanmemberID.Length > 0)
            {
                // Stale members are set offline and lastactivity gets Now(), the counterpart of
                // the onlinestate=1 set for the new user at the start.
                cleanmemberID.Remove(0, 1);
                updatesql = string.Format("UPDATE [{0}users] SET [onlinestate]=0,[lastactivity]=NOW() WHERE [uid] IN ({1});", BaseConfigs.GetTablePrefix, cleanmemberID.ToString());
                DbHelper.ExecuteNonQuery(CommandType.Text, updatesql);

            }
            // The array follows the column list and VALUES order of the INSERT. Lastupdatetime is
            // held on the entity as a string and parsed here, so a value DateTime.Parse cannot
            // read throws before the insert runs, after the purge above has already happened.
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@userid", (DbType)OleDbType.Integer,4, __onlineuserinfo.Userid),
                                      DbHelper.MakeInParam("@ip",(DbType)OleDbType.VarChar,15, __onlineuserinfo.Ip),
                                      DbHelper.MakeInParam("@username",(DbType)OleDbType.VarChar,20, __onlineuserinfo.Username),
                                      DbHelper.MakeInParam("@realname",(DbType)OleDbType.VarChar,20, __onlineuserinfo.Realname),
                                      DbHelper.MakeInParam("@password",(DbType)OleDbType.Char,32, __onlineuserinfo.Password),
                                      DbHelper.MakeInParam("@groupid", (DbType)OleDbType.SmallInt,2, __onlineuserinfo.Groupid),
                                      DbHelper.MakeInParam("@lastupdatetime", (DbType)OleDbType.Date,8,  DateTime.Parse(__onlineuserinfo.Lastupdatetime)),
                                      DbHelper.MakeInParam("@verifycode",(DbType)OleDbType.VarChar,10,__onlineuserinfo.Verifycode)
                                  };

            int retval = 0;
            DbHelper.ExecuteNonQuery(out retval, CommandType.Text, "INSERT INTO [" + BaseConfigs.GetTablePrefix + "online] ([userid],[ip],[username],[realname],[password],[groupid],[lastupdatetime],[verifycode])VALUES(@userid,@ip,@username,@realname,@password,@groupid,@lastupdatetime,@verifycode)", parms);
            int rowsaffected = retval;
            // The out value from this overload is compared against a number just below
            // int.MaxValue (2147483647). When it is exceeded, the online table is dropped and
            // rebuilt, and the same parameters are inserted again. The return value is 1 in that
            // case, the first id of the rebuilt table, and the new olid otherwise.
            if (rowsaffected > 2147483000)
            {
                CreateOnlineTable();
                DbHelper.ExecuteNonQuery(CommandType.Text, "INSERT INTO [" + BaseConfigs.GetTablePrefix + "online] ([userid],[ip],[username],[realname],[password],[groupid],[lastupdatetime],[verifycode])VALUES(@userid,@ip,@username,@realname,@password,@groupid,@lastupdatetime,@verifycode)", parms);
                return 1;
            }
            else
            {
                return retval;
            }
        }


        /// <summary>
        /// 设置用户的在线状态
        /// </summary>
        /// <returns></returns>
        public int SetUserOnlineState(int uid, int onlinestate)
        {
            // onlinestate and uid are ints formatted into the text, so only digits and a sign can
            // appear. lastactivity and lastvisit are both set to the database's Now(), whichever
            // state is written.
            string cmdText = string.Format("UPDATE [{0}users] SET [onlinestate]={1},[lastactivity]=Now(),[lastvisit]=Now() WHERE [uid]={2}", BaseConfigs.GetTablePrefix, onlinestate, uid);
            return DbHelper.ExecuteNonQuery(CommandType.Text, cmdText);
        }

        /// <summary>
        /// 删除在线列表的过期缓存
        /// </summary>
        /// <param name="timeout"></param>
        public void DeleteExpriedOnlineCache(int timeout)
        {
            // Rows whose lastupdatetime is before now minus timeout minutes are deleted: with
            // timeout 15 at 09:40:00, anything last updated before 09:25:00 goes. The cutoff is
            // passed as a formatted string under a Date parameter type. Unlike AddOnlineUser, this
            // does not reset onlinestate in users for the members it removes.
            DbParameter parm = DbHelper.MakeInParam("@expiration", (DbType)OleDbType.Date, 8, System.DateTime.Now.AddMinutes(timeout * -1).ToString("yyyy-MM-dd HH:mm:ss"));
            string cmdText = string.Format("DELETE FROM [{0}online] WHERE [lastupdatetime]<@expiration", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parm);
        }

        /// <summary>
        /// 更新所有cache的最后时间
        /// </summary>
        /// <param name="olid"></param>
        public void UpdateLastTime(int olid)
        {
            // The timestamp is formatted and parsed back so it holds whole seconds only, the same
            // rounding AddOnlineUser uses for its cutoff. The array order follows SET, then WHERE.
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@lastupdatetime", (DbType)OleDbType.Date,8, DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))),
                                      DbHelper.MakeInParam("@olid", (DbType)OleDbType.Integer,4, olid)
                                  };

            string cmdText = string.Format("UPDATE [{0}online] SET [lastupdatetime]=@lastupdatetime WHERE [olid]=@olid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// 更新password
        /// </summary>
        /// <param name="olid"></param>
        public void UpdatePassword(int olid, string password)
        {
            // Updates one online row by olid. The value is bound as Char(32), the width of the
            // password column in CreateOnlineTable, and the array order follows SET, then WHERE.
            DbParameter[] parms = {
						DbHelper.MakeInParam("@password",(DbType)OleDbType.Char, 32, password),
						DbHelper.MakeInParam("@olid", (DbType)OleDbType.Integer,4, olid)
					};

            string cmdText = string.Format("UPDATE [{0}online] SET [password]=@password WHERE [olid]=@olid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// 更新ip
        /// </summary>
        /// <param name="olid"></param>
        /// <param name="ip"></param>
        public void UpdateIP(int olid, string ip)
        {
            // Changes the stored address of one online row; from then on, lookups by ip in
            // GetOnlineUser, GetOnlineUserByIP and DeleteRowsByIP match the new value.
            DbParameter[] parms = {
						DbHelper.MakeInParam("@ip",(DbType)OleDbType.VarChar, 15, ip),
						DbHelper.MakeInParam("@olid", (DbType)OleDbType.Integer, 4, olid)
					};

            string cmdText = string.Format("UPDATE [{0}online] SET [ip]=@ip WHERE [olid]=@olid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// 更新用户组
        /// </summary>
        public void UpdateGroupid(int userid, int groupid)
        {
            // Matches on userid, not olid, so every online row of that user is updated; passing -1
            // would touch all guest rows.
            string cmdText = string.Format("UPDATE [{0}online] SET [groupid]={1} WHERE [userid]={2}", BaseConfigs.GetTablePrefix, groupid.ToString(), userid.ToString());
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText);
        }

        /// <summary>
        /// 删除指定IP的会员或来宾记录
        /// </summary>
        public int DeleteRowsByIP(string ip)
        {
            DbParameter parm = DbHelper.MakeInParam("@ip", (DbType)OleDbType.VarChar, 15, ip);
            // Members (userid > 0) that have an online row at this ip are first set offline in
            // users through a subquery. Their online rows themselves are not deleted here.
            string cmdText = string.Format("UPDATE [{0}users] SET [onlinestate]=0,[lastactivity]=Now() WHERE [uid] IN (SELECT [userid] FROM [{0}online] WHERE [userid]>0 AND [ip]=@ip)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parm);
            if (ip != "0.0.0.0")
            {
                cmdText = string.Format("DELETE FROM [{0}online] WHERE [userid]=-1 AND [ip]=@ip", BaseConfigs.GetTablePrefix);
                return DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parm);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 删除指定olid的在线用户
        /// </summary>
        public int DeleteRows(int olid)
        {

            // olid is an int formatted into the text, so the statement can only hold digits. No
            // onlinestate in users is changed here.
            string cmdText = string.Format("DELETE FROM [{0}online] WHERE [olid]={1}", BaseConfigs.GetTablePrefix, olid.ToString());
            return DbHelper.ExecuteNonQuery(CommandType.Text, cmdText);
        }

        #endregion

        #region 产品管理

        /// <summary>
        /// The parameter array must follow the INSERT column list position by position, since OleDb
        /// ignores the names. views and orders are not among the inserted columns.
        /// </summary>
        public int PostProduct(ProductInfo _productinfo)
        {
            DbParameter[] parms = {
									 DbHelper.MakeInParam("@uid", (DbType)OleDbType.Integer,4, _productinfo.Uid),
                                     DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer,4, _productinfo.Sortid),
                                     DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer,4, _productinfo.Typeid),
                                     DbHelper.MakeInParam("@productname",(DbType)OleDbType.VarChar,50, _productinfo.Productname),
                                     DbHelper.MakeInParam("@keywords",(DbType)OleDbType.VarChar,50, _productinfo.Keywords),
                                     DbHelper.MakeInParam("@prouctno",(DbType)OleDbType.VarChar,50, _productinfo.Prouctno),
                                     DbHelper.MakeInParam("@otherurl",(DbType)OleDbType.VarChar,255, _productinfo.Otherurl),
                                     DbHelper.MakeInParam("@content",(DbType)OleDbType.VarWChar,0, _productinfo.Content),
                                     DbHelper.MakeInParam("@abstract",(DbType)OleDbType.VarChar,200, _productinfo.Abstract),
                                     DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar,200, _productinfo.Img),
                                     DbHelper.MakeInParam("@preprice", (DbType)OleDbType.Decimal,9, _productinfo.Preprice),
                                     DbHelper.MakeInParam("@nowprice", (DbType)OleDbType.Decimal,9, _productinfo.Nowprice),
                                     DbHelper.MakeInParam("@isrec", (DbType)OleDbType.Integer,4, _productinfo.IsRec),
                                     DbHelper.MakeInParam("@isindex", (DbType)OleDbType.Integer,4, _productinfo.IsIndex),
                                     DbHelper.MakeInParam("@postdatetime", (DbType)OleDbType.DBTimeStamp,8, _productinfo.Postdatetime),
                                     DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255, _productinfo.Attachments),
                                     DbHelper.MakeInParam("@state", (DbType)OleDbType.Integer,4, _productinfo.State)
                                  };
            string cmdText = string.Format("INSERT INTO [{0}products] ([uid],[sortid],[typeid],[productname],[keywords],[prouctno],[otherurl],[content],[abstract],[img],[preprice],[nowprice],[isrec],[isindex],[postdatetime],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@productname,@keywords,@prouctno,@otherurl,@content,@abstract,@img,@preprice,@nowprice,@isrec,@isindex,@postdatetime,@attachments,@state)", BaseConfigs.GetTablePrefix);
            // rowsAffected starts at -1 and is replaced by the out value of this ExecuteNonQuery
            // overload, which is returned unchanged.
            int rowsAffected = -1;
            DbHelper.ExecuteNonQuery(out rowsAffected, CommandType.Text, cmdText, parms);
            return rowsAffected;
        }

        public void UpdateProduct(ProductInfo _productinfo)
        {
            DbParameter[] parms = {	                             
                                     DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer,4, _productinfo.Typeid),
                                     DbHelper.MakeInParam("@productname",(DbType)OleDbType.VarChar,50, _productinfo.Productname),
                                     DbHelper.MakeInParam("@keywords",(DbType)OleDbType.VarChar,50, _productinfo.Keywords),
                                     DbHelper.MakeInParam("@prouctno",(DbType)OleDbType.VarChar,50, _productinfo.Prouctno),
                                     DbHelper.MakeInParam("@otherurl",(DbType)OleDbType.VarChar,255, _productinfo.Otherurl),
                                     DbHelper.MakeInParam("@content",(DbType)OleDbType.VarWChar,0, _productinfo.Content),
                                     DbHelper.MakeInParam("@abstract",(DbType)OleDbType.VarChar,200, _productinfo.Abstract),
                                     DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar,200, _productinfo.Img),
                                     DbHelper.MakeInParam("@preprice", (DbType)OleDbType.Decimal,9, _productinfo.Preprice),
                                     DbHelper.MakeInParam("@nowprice", (DbType)OleDbType.Decimal,9, _productinfo.Nowprice),
                                     DbHelper.MakeInParam("@isrec", (DbType)OleDbType.Integer,4, _productinfo.IsRec),
                                     DbHelper.MakeInParam("@isindex", (DbType)OleDbType.Integer,4, _productinfo.IsIndex),
                                     DbHelper.MakeInParam("@postdatetime", (DbType)OleDbType.DBTimeStamp,8, _productinfo.Postdatetime),
                                     DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255, _productinfo.Attachments),
                                     DbHelper.MakeInParam("@state", (DbType)OleDbType.SmallInt,2, _productinfo.State),
                                     DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, _productinfo.Id)
                                  };
            string cmdText = string.Format("UPDATE [{0}products] SET [typeid]=@typeid,[productname]=@productname,[keywords]=@keywords,[prouctno]=@prouctno,[otherurl]=@otherurl,[content]=@content,[abstract]=@abstract,[img]=@img,[preprice]=@preprice,[nowprice]=@nowprice,[isrec]=@isrec,[isindex]=@isindex,[postdatetime]=@postdatetime,[attachments]=@attachments,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        //修改产品点击
        public int UpdateProductViewCount(int id, int viewcount)
        {
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@viewcount", (DbType)OleDbType.Integer,4, viewcount),
                                      DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, id)
                                  };
            // viewcount is a delta added to the stored value, not a new total: views 10 with
            // viewcount 3 becomes 13, and a negative value lowers it.
            string cmdText = string.Format("UPDATE [{0}products]  SET [views]=[views]+@viewcount WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        //修改产品订单数
        public int UpdateProductOrders(int id, int values)
        {
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@values", (DbType)OleDbType.Integer,4, values),
                                      DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, id)
                                  };
            // The same delta pattern as the view count: orders 4 with values 2 becomes 6.
            string cmdText = string.Format("UPDATE [{0}products]  SET [orders]=[orders]+@values WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }

        /// <summary>
        /// Replaces only the img column of one product; pid is matched against the id column.
        /// </summary>
        public void UpdateProductImg(string img, int pid)
        {
            DbParameter[] parms = {
						DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar, 200, img),
						DbHelper.MakeInParam("@pid", (DbType)OleDbType.Integer, 4, pid)
					};
            string cmdText = string.Format("UPDATE [{0}products] SET [img]=@img WHERE [id]=@pid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parms);
        }
        /// <summary>
        /// 转移产品到指定栏目
        /// </summary>
        /// <param name="idlist"></param>
        /// <param name="sortid"></param>
        /// <returns></returns>
        public int UpdateProduct(string idlist, int sortid)
        {
            // An invalid list returns 0 without running any statement.
            if (!IsIntegerIdList(idlist))
                return 0;
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer, 4, sortid);
            // sortid is bound, while the checked id list is spliced in; typeid is reset to 0 for
            // every moved product.
            string cmdText = string.Format("UPDATE [{0}products] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, idlist);
            return DbHelper.ExecuteNonQuery(CommandType.Text, cmdText, parm);
        }


        public void DeleteProducts(string idlist)
        {
            // The same guard as DeleteQQKefu: a malformed list deletes nothing and the method
            // returns silently.
            if (!IsIntegerIdList(idlist))
                return;
            string cmdText = string.Format("DELETE FROM [{0}products] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, idlist);
            DbHelper.ExecuteNonQuery(CommandType.Text, cmdText);
        }

        public IDataReader GetProductInfo(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
            string cmdText = string.Format("SELECT TOP 1 * FROM [{0}products] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The reader holds at most one row, and the caller must close it.
            return DbHelper.ExecuteReader(CommandType.Text, cmdText, parm);
        }

        #endregion

        /// <summary>
        /// 检查是否为逗号分隔的整数列表
        /// </summary>
        private static bool IsIntegerIdList(string idlist)
        {
            // This guard is shared by every method that splices an id list into an IN clause; null
            // or "" fails at once.
            if (string.IsNullOrEmpty(idlist))
                return false;
            foreach (string item in idlist.Split(','))
            {
                int value;
                // Each comma-separated piece must parse as an int: "3,7,12" passes, while "3,,7",
                // a trailing comma as in "3,7,", or "3;7" fail. int.TryParse also accepts
                // surrounding spaces and a leading sign, so "3, -7" passes.
                if (!int.TryParse(item, out value))
                    return false;
            }
            return true;
        }
    }
}
