/*
 * Provides user login checks, profile and password updates, paged listing and search-condition
 * building on top of DatabaseProvider. Passwords are compared and stored as Utils.MD5 hashes, and
 * a password the caller marks as plaintext is hashed here before it reaches the provider. Lookups
 * by name or id share LoadUserInfo, which maps one reader row and disposes the reader. Failed
 * checks return -1 for ids and 4 for groups, and the create and update methods turn exceptions
 * into -1 or false. UserGridSearchCondition builds the WHERE fragment that GetUserList and
 * GetUserRecordCount accept.
 */
using System;
using System.Data;
using System.Text;
using Focus.Common;
using Focus.Config;
using Focus.Data;
using Focus.Entity;

namespace Focus.Factory
{
    /// <summary>
    /// 用户管理（密码以 Utils.MD5(明文) 即 32 位小写十六进制存放）
    /// </summary>
    public class Users
    {
        #region 登录验证
        /// <summary>
        /// 检查用户名和密码
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="originalpassword">为 true 时 password 是明文，先做 MD5</param>
        /// <param name="groupid">用户组，失败时为 4（游客）</param>
        /// <returns>成功返回 uid，失败返回 -1</returns>
        public static int CheckPassword(string username, string password, bool originalpassword, out int groupid)
        {
            // groupid is assigned before any check because an out parameter must be set on every
            // return path, and 4 is the failure value.
            groupid = 4;
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return -1;
            }
            // With originalpassword false, the caller supplies the already-hashed form, which goes
            // to the provider unchanged.
            if (originalpassword)
            {
                password = Utils.MD5(password);
            }
            using (IDataReader reader = DatabaseProvider.GetInstance().CheckPassword(username, password))
            {
                if (reader.Read())
                {
                    // An unparseable groupid falls back to 4 and an unparseable uid to -1, so a
                    // malformed row still reads as a failed login.
                    groupid = Utils.StrToInt(reader["groupid"].ToString(), 4);
                    return Utils.StrToInt(reader["uid"].ToString(), -1);
                }
            }
            return -1;
        }

        /// <summary>
        /// 检查指定用户的密码
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="password">密码</param>
        /// <param name="originalpassword">为 true 时 password 是明文</param>
        /// <returns>成功返回 uid，失败返回 -1</returns>
        public static int CheckPassword(int uid, string password, bool originalpassword)
        {
            if (uid < 1 || string.IsNullOrEmpty(password))
            {
                return -1;
            }
            if (originalpassword)
            {
                password = Utils.MD5(password);
            }
            using (IDataReader reader = DatabaseProvider.GetInstance().CheckPassword(uid, password))
            {
                if (reader.Read())
                {
                    // The uid is echoed back rather than read from the row, so only the existence
                    // of a row matters.
                    return uid;
                }
            }
            return -1;
        }

        /// <summary>
        /// PC 客户端签名登录：sign = MD5(用户名 + MD5(明文密码))，不区分大小写
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="sign">签名</param>
        /// <param name="groupid">用户组，失败时为 4（游客）</param>
        /// <returns>成功返回 uid，失败返回 -1</returns>
        public static int CheckSign(string username, string sign, out int groupid)
        {
            groupid = 4;
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(sign))
            {
                return -1;
            }
            // LoadUserInfo disposes the reader itself, so no using is needed here.
            UserInfo userinfo = LoadUserInfo(DatabaseProvider.GetInstance().GetUserInfo(username));
            if (userinfo == null)
            {
                return -1;
            }
            // Password holds the stored hash, so the expected value is MD5(stored username +
            // stored hash), and the stored username feeds the hash rather than the input. Example:
            // user "tom" with stored hash H expects sign = MD5("tom" + H).
            string expected = Utils.MD5(userinfo.Username.Trim() + userinfo.Password.Trim());
            // The comparison ignores case, so an uppercase hex sign matches the lowercase hash.
            // The sign is trimmed first.
            if (string.Compare(expected, sign.Trim(), true) != 0)
            {
                return -1;
            }
            groupid = userinfo.Groupid;
            return userinfo.Uid;
        }
        #endregion

        #region 用户信息
        /// <summary>
        /// 添加用户
        /// </summary>
        /// <returns>新用户的 uid，失败（含用户名已存在）返回 -1</returns>
        public static int CreateUser(UserInfo _userinfo)
        {
            try
            {
                // Any exception from the provider maps to -1, the same value callers treat as
                // failure elsewhere in this class.
                return DatabaseProvider.GetInstance().CreateUser(_userinfo);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 用户名是否已存在
        /// </summary>
        public static bool Exists(string username)
        {
            return DatabaseProvider.GetInstance().Exists(username);
        }

        /// <summary>
        /// 查找使用该邮箱的用户
        /// </summary>
        /// <returns>uid，不存在返回 -1</returns>
        public static int FindUserEmail(string email)
        {
            using (IDataReader reader = DatabaseProvider.GetInstance().FindUserEmail(email))
            {
                if (reader.Read())
                {
                    // Only the first column of the first row is read, and a non-numeric value also
                    // yields -1.
                    return Utils.StrToInt(reader[0].ToString(), -1);
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取用户所在组，用户不存在时返回 4（游客）
        /// </summary>
        public static int GetUserGroupId(int uid)
        {
            UserInfo userinfo = GetUserInfo(uid);
            // A uid below 1 also lands here, because GetUserInfo returns null for it without
            // querying.
            return userinfo == null ? 4 : userinfo.Groupid;
        }

        /// <summary>
        /// 读取用户信息
        /// </summary>
        /// <returns>用户信息，不存在返回 null</returns>
        public static UserInfo GetUserInfo(int uid)
        {
            if (uid < 1)
            {
                return null;
            }
            return LoadUserInfo(DatabaseProvider.GetInstance().GetUserInfo(uid));
        }

        /// <summary>
        /// 后台修改用户资料
        /// </summary>
        public static bool UpdateUserInfo(UserInfo _userinfo)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateUserInfo(_userinfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 前台修改个人资料
        /// </summary>
        public static bool UpdateUserProfile(UserInfo _userinfo)
        {
            try
            {
                DatabaseProvider.GetInstance().UpdateUserProfile(_userinfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 修改密码（保存明文的 MD5）
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="password">新密码明文</param>
        public static bool UpdateUserPassword(int uid, string password)
        {
            if (uid < 1 || string.IsNullOrEmpty(password))
            {
                return false;
            }
            try
            {
                // The plaintext is hashed here, so callers must pass the clear password. Zero
                // affected rows, e.g. for an unknown uid, gives false.
                return DatabaseProvider.GetInstance().UpdateUserPassword(uid, Utils.MD5(password)) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 安全提问的散列（8 位），问题为 0 时为空
        /// </summary>
        /// <param name="questionid">问题编号</param>
        /// <param name="answer">答案</param>
        public static string GetUserSecques(int questionid, string answer)
        {
            if (questionid > 0)
            {
                // MD5 gives 32 hex characters, and Substring(15, 8) keeps characters 15 through
                // 22. The hashed question id is appended to the answer, so the same answer under
                // different questions yields different values.
                return Utils.MD5(answer + Utils.MD5(questionid.ToString())).Substring(15, 8);
            }
            return "";
        }
        #endregion

        #region 用户列表
        /// <summary>
        /// 分页获取用户列表
        /// </summary>
        public static DataTable GetUserList(int pagesize, int currentpage)
        {
            // An empty condition string is passed through to the provider as the filter.
            return GetUserList(pagesize, currentpage, "");
        }

        /// <summary>
        /// 按条件分页获取用户列表
        /// </summary>
        /// <param name="condition">UserGridSearchCondition 生成的条件</param>
        public static DataTable GetUserList(int pagesize, int currentpage, string condition)
        {
            // Out-of-range paging is clamped: (0, -3) becomes page size 20, page 1.
            if (pagesize < 1)
            {
                pagesize = 20;
            }
            if (currentpage < 1)
            {
                currentpage = 1;
            }
            return DatabaseProvider.GetInstance().GetUserList(pagesize, currentpage, condition);
        }

        /// <summary>
        /// 用户总数
        /// </summary>
        public static int GetUserRecordCount()
        {
            return GetUserRecordCount("");
        }

        /// <summary>
        /// 符合条件的用户数
        /// </summary>
        public static int GetUserRecordCount(string condition)
        {
            return DatabaseProvider.GetInstance().GetUserRecordCount(condition);
        }

        /// <summary>
        /// 生成用户搜索条件（SQL WHERE 片段，列名带表名）
        /// </summary>
        /// <param name="islike">用户名、姓名模糊匹配</param>
        /// <param name="ispostdatetime">按注册时间查找</param>
        /// <param name="username">用户名</param>
        /// <param name="realname">姓名</param>
        /// <param name="groupid">用户组（可为逗号分隔的列表，空或 0 为全部）</param>
        /// <param name="joindateStart">注册时间起</param>
        /// <param name="joindateEnd">注册时间止</param>
        public static string UserGridSearchCondition(bool islike, bool ispostdatetime, string username, string realname, string groupid, string joindateStart, string joindateEnd)
        {
            // Each column is qualified as [prefix + users].[column].
            string table = "[" + BaseConfigs.GetTablePrefix + "users]";
            // Starting with uid>0 lets every later clause begin with " AND " without tracking
            // whether it is the first.
            StringBuilder condition = new StringBuilder(table + ".[uid]>0");

            AppendTextCondition(condition, table + ".[username]", username, islike);
            AppendTextCondition(condition, table + ".[realname]", realname, islike);

            // The group filter is added only when it is non-empty, not "0" and numeric in every
            // piece. "1,2" adds " AND ...[groupid] IN(1,2)", while "1,a" adds nothing.
            if (groupid != null && groupid.Trim() != "" && groupid.Trim() != "0" && Utils.IsNumericArray(groupid.Split(',')))
            {
                condition.Append(" AND " + table + ".[groupid] IN(" + groupid.Trim() + ")");
            }

            if (ispostdatetime)
            {
                DateTime begin, end;
                // Unparseable dates are skipped one by one, so one bound can apply without the
                // other. A parsed value is re-formatted before it is appended, so the raw input
                // text does not enter the condition.
                if (DateTime.TryParse(joindateStart, out begin))
                {
                    condition.Append(" AND " + table + ".[joindatetime]>='" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                }
                if (DateTime.TryParse(joindateEnd, out end))
                {
                    condition.Append(" AND " + table + ".[joindatetime]<='" + end.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                }
            }
            return condition.ToString();
        }

        private static void AppendTextCondition(StringBuilder condition, string column, string value, bool islike)
        {
            if (value == null || value.Trim() == "")
            {
                return;
            }
            // Single quotes are doubled before any other change, e.g. "O'Neil" becomes 'O''Neil'
            // in an exact match.
            string text = value.Trim().Replace("'", "''");
            if (islike)
            {
                // For LIKE, '%' and '[' are stripped from the value: "50%[x" produces LIKE
                // '%50x%'.
                condition.Append(" AND " + column + " LIKE '%" + text.Replace("%", "").Replace("[", "") + "%'");
            }
            else
            {
                condition.Append(" AND " + column + "='" + text + "'");
            }
        }
        #endregion

        /// <summary>
        /// 由 DataReader 读出一条用户信息（读完即关闭）
        /// </summary>
        private static UserInfo LoadUserInfo(IDataReader reader)
        {
            // The reader is disposed on every path, including the no-row return, so callers hand
            // it over and must not reuse it.
            using (reader)
            {
                if (!reader.Read())
                {
                    return null;
                }
                UserInfo userinfo = new UserInfo();
                userinfo.Uid = Utils.StrToInt(reader["uid"].ToString(), 0);
                userinfo.Username = reader["username"].ToString().Trim();
                userinfo.Realname = reader["realname"].ToString().Trim();
                userinfo.Password = reader["password"].ToString().Trim();
                userinfo.Secques = reader["secques"].ToString().Trim();
                // A missing or unparseable group falls back to 4, matching the failure group used
                // by the login checks.
                userinfo.Groupid = Utils.StrToInt(reader["groupid"].ToString(), 4);
                userinfo.Email = reader["email"].ToString().Trim();
                // Date-time columns are kept as the raw ToString text and are not trimmed.
                userinfo.Joindatetime = reader["joindatetime"].ToString();
                userinfo.Regip = reader["regip"].ToString().Trim();
                userinfo.Lastip = reader["lastip"].ToString().Trim();
                userinfo.Lastvisit = reader["lastvisit"].ToString();
                userinfo.Lastactivity = reader["lastactivity"].ToString();
                userinfo.Genter = Utils.StrToInt(reader["genter"].ToString(), 0);
                userinfo.Avatar = reader["avatar"].ToString().Trim();
                userinfo.Mobile = reader["mobile"].ToString().Trim();
                userinfo.Phone = reader["phone"].ToString().Trim();
                userinfo.Province = reader["province"].ToString().Trim();
                userinfo.City = reader["city"].ToString().Trim();
                userinfo.Address = reader["address"].ToString().Trim();
                userinfo.Zipcode = reader["zipcode"].ToString().Trim();
                userinfo.Authstr = reader["authstr"].ToString().Trim();
                userinfo.Authflag = Utils.StrToInt(reader["authflag"].ToString(), 0);
                return userinfo;
            }
        }
    }
}
