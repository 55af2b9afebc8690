/*
 * SQL Server queries on the users table, named with BaseConfigs.GetTablePrefix, used for login
 * checks, profile reads, password changes and a paged member list. The single-row lookups bind
 * their inputs as parameters and return an open IDataReader, which the caller must read and
 * dispose. The list and count methods instead take condition text that is placed into the WHERE
 * clause as given. Both methods use the same default condition, so a page count computed from
 * GetUserRecordCount agrees with the rows GetUserList pages through.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Focus.Common;
using Focus.Config;
using Focus.DataBase;

namespace Focus.Data.SqlServer
{
    /// <summary>
    /// 工厂层（Focus.Factory.Users）需要的会员查询与修改
    /// </summary>
    public partial class DataProvider
    {
        #region 会员登录与资料
        /// <summary>
        /// 用户名与密码（MD5）是否匹配
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">MD5 后的密码</param>
        /// <returns>匹配的用户（uid, groupid）</returns>
        public IDataReader CheckPassword(string username, string password)
        {
            // The password is bound as CHAR(32), the length of a hex MD5 digest. The username is
            // bound as NVARCHAR(20).
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@username", (DbType)SqlDbType.NVarChar, 20, username),
                                      DbHelper.MakeInParam("@password", (DbType)SqlDbType.Char, 32, password)
                                  };
            // TOP 1 returns at most one row. An empty reader means the name and password do not
            // match.
            string strSql = string.Format("SELECT TOP 1 [uid],[groupid] FROM [{0}users] WHERE [username]=@username AND [password]=@password", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 指定用户的密码（MD5）是否匹配
        /// </summary>
        /// <param name="uid">用户编号</param>
        /// <param name="password">MD5 后的密码</param>
        /// <returns>匹配的用户（uid, groupid）</returns>
        public IDataReader CheckPassword(int uid, string password)
        {
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, uid),
                                      DbHelper.MakeInParam("@password", (DbType)SqlDbType.Char, 32, password)
                                  };
            // Same match as the name-based overload, but keyed by uid.
            string strSql = string.Format("SELECT TOP 1 [uid],[groupid] FROM [{0}users] WHERE [uid]=@uid AND [password]=@password", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parms);
        }

        /// <summary>
        /// 读取用户信息
        /// </summary>
        /// <param name="uid">用户编号</param>
        public IDataReader GetUserInfo(int uid)
        {
            DbParameter parm = DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, uid);
            // SELECT * returns every column of the user row. The reader is empty for an unknown
            // uid.
            string strSql = string.Format("SELECT TOP 1 * FROM [{0}users] WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parm);
        }

        /// <summary>
        /// 按用户名读取用户信息
        /// </summary>
        /// <param name="username">用户名</param>
        public IDataReader GetUserInfo(string username)
        {
            DbParameter parm = DbHelper.MakeInParam("@username", (DbType)SqlDbType.NVarChar, 20, username);
            // Lookup by name. If several rows share a name, TOP 1 without ORDER BY picks any one
            // of them.
            string strSql = string.Format("SELECT TOP 1 * FROM [{0}users] WHERE [username]=@username", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, strSql, parm);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="uid">用户编号</param>
        /// <param name="password">MD5 后的密码</param>
        /// <returns>更新的行数</returns>
        public int UpdateUserPassword(int uid, string password)
        {
            DbParameter[] parms = {
                                      DbHelper.MakeInParam("@password", (DbType)SqlDbType.Char, 32, password),
                                      DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, uid)
                                  };
            string strSql = string.Format("UPDATE [{0}users] SET [password]=@password WHERE [uid]=@uid", BaseConfigs.GetTablePrefix);
            // ExecuteNonQuery returns the affected row count: 1 when the uid exists, 0 when it
            // does not.
            return DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }
        #endregion

        #region 会员列表
        /// <summary>
        /// 分页获取用户列表（用户信息与用户组名称），按 uid 升序
        /// </summary>
        /// <param name="pagesize">每页数量</param>
        /// <param name="currentpage">当前页码</param>
        /// <param name="condition">查询条件（列名带表名，空为全部）</param>
        public DataTable GetUserList(int pagesize, int currentpage, string condition)
        {
            string p = BaseConfigs.GetTablePrefix;
            // The default uid>0 keeps the WHERE clause valid when no filter is given. The
            // condition is table-qualified because the joined usergroups table also has a groupid
            // column.
            if (condition == null || condition.Trim() == "")
            {
                condition = string.Format("[{0}users].[uid]>0", p);
            }
            string columns = string.Format("[{0}users].[uid],[{0}users].[username],[{0}users].[realname],[{0}users].[groupid],[{0}users].[email],[{0}users].[joindatetime],[{0}users].[regip],[{0}users].[lastip],[{0}users].[lastvisit],[{0}users].[lastactivity],[{0}users].[onlinestate],[{0}usergroups].[groupname]", p);
            string strSql;
            // Page numbers of 1 or less, including 0 and negatives, all return the first page with
            // a plain TOP.
            if (currentpage <= 1)
            {
                strSql = string.Format("SELECT TOP {1} {2} FROM [{0}users] LEFT JOIN [{0}usergroups] ON [{0}usergroups].[groupid]=[{0}users].[groupid] WHERE {3} ORDER BY [{0}users].[uid] ASC",
                    p, pagesize, columns, condition);
            }
            else
            {
                // Later pages skip by key instead of by offset. The inner query takes the first
                // (currentpage-1)*pagesize matching uids, MAX finds the last uid of the earlier
                // pages, and the outer TOP takes the rows after it. Example: pagesize 20 and page
                // 3 give inner TOP 40; if its largest uid is 57, the page is the next 20 rows with
                // uid>57. Past the end, MAX is NULL and no rows come back. The inner query has no
                // join, so the condition may only reference users columns.
                strSql = string.Format("SELECT TOP {1} {2} FROM [{0}users] LEFT JOIN [{0}usergroups] ON [{0}usergroups].[groupid]=[{0}users].[groupid] WHERE [{0}users].[uid] > (SELECT MAX([uid]) FROM (SELECT TOP {4} [{0}users].[uid] FROM [{0}users] WHERE {3} ORDER BY [{0}users].[uid] ASC) AS tblTmp) AND {3} ORDER BY [{0}users].[uid] ASC",
                    p, pagesize, columns, condition, (currentpage - 1) * pagesize);
            }
            // Only the first table of the dataset is returned. It holds the requested page,
            // possibly empty.
            return DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0];
        }

        /// <summary>
        /// 符合条件的用户数
        /// </summary>
        /// <param name="condition">查询条件（列名带表名，空为全部）</param>
        public int GetUserRecordCount(string condition)
        {
            if (condition == null || condition.Trim() == "")
            {
                condition = string.Format("[{0}users].[uid]>0", BaseConfigs.GetTablePrefix);
            }
            string strSql = string.Format("SELECT COUNT([{0}users].[uid]) FROM [{0}users] WHERE {1}", BaseConfigs.GetTablePrefix, condition);
            // COUNT always yields one row. Its value is read back through a string, with 0 as the
            // fallback.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, strSql).ToString(), 0);
        }
        #endregion
    }
}
