/*
 * Runs SQL Server commands for the data layer. Each overload either opens its own connection from
 * the base-settings connection string or reuses the connection of a supplied transaction. Every
 * Execute method passes through PrepareCommand, which attaches the transaction and parameters,
 * adds a return-value parameter for stored procedures, and increments the shared QueryCount. After
 * execution the command's parameters are cleared so the caller's DbParameter objects can be added
 * to another command. GetReturnValue lets ExecuteNonQuery and ExecuteScalar fall back to a
 * procedure's RETURN value when no row count or result is available.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Focus.Config;

namespace Focus.DataBase
{
    /// <summary>
    /// 数据库访问助手类（SQL Server，System.Data.SqlClient）
    /// 连接字符串取自基本设置（BaseConfigs.GetDBConnectString）。
    /// </summary>
    public static class DbHelper
    {
        #region 属性

        /// <summary>
        /// 存储过程返回值参数名
        /// </summary>
        private const string ReturnValueName = "@RETURN_VALUE";

        /// <summary>
        /// 查询次数统计（每次请求由 AdminCaches.ClearQueryCount 清零）
        /// </summary>
        public static int QueryCount { get; set; }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString
        {
            // Read from BaseConfigs on every access rather than stored in this class.
            get { return BaseConfigs.GetDBConnectString; }
        }

        #endregion

        #region 参数

        /// <summary>
        /// 生成输入参数。
        /// 调用方传入的 DbType 实为 SqlDbType 的数值（如 (DbType)SqlDbType.NVarChar），
        /// 故按数值转回 SqlDbType；Size 不大于0时不设长度。
        /// </summary>
        /// <param name="ParamName">参数名</param>
        /// <param name="DbType">参数类型（SqlDbType 数值）</param>
        /// <param name="Size">长度</param>
        /// <param name="Value">值</param>
        public static DbParameter MakeInParam(string ParamName, DbType DbType, int Size, object Value)
        {
            // The cast relies on the numeric value alone, so a caller passing
            // (DbType)SqlDbType.NVarChar gets SqlDbType.NVarChar back.
            SqlDbType type = (SqlDbType)(int)DbType;
            // A Size of 0 or less uses the constructor without a size, leaving the parameter's
            // Size unset.
            SqlParameter param = Size > 0 ? new SqlParameter(ParamName, type, Size) : new SqlParameter(ParamName, type);
            param.Direction = ParameterDirection.Input;
            // Only string values for DateTime or SmallDateTime parameters are converted; a
            // DateTime object or any other type passes through unchanged.
            if ((type == SqlDbType.DateTime || type == SqlDbType.SmallDateTime) && Value is string)
            {
                //日期以字符串保存在实体中：空串存为 NULL，其余转为时间
                DateTime time;
                // A blank or whitespace-only string becomes null and so DBNull below. A string
                // that TryParse rejects stays a string and is passed on as it is.
                if (((string)Value).Trim() == "")
                    Value = null;
                else if (DateTime.TryParse((string)Value, out time))
                    Value = time;
            }
            // SqlClient treats a parameter whose Value is null as not supplied, so null is
            // replaced by DBNull.Value to send SQL NULL.
            param.Value = Value ?? DBNull.Value;
            return param;
        }

        /// <summary>
        /// 准备命令：连接、事务、命令类型与参数。存储过程附加返回值参数。
        /// </summary>
        private static SqlCommand PrepareCommand(SqlConnection connection, DbTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            // SqlClient refuses to run a command on a connection that has a pending local
            // transaction unless the command's Transaction is set to it.
            if (transaction != null)
            {
                // The cast throws InvalidCastException for a transaction from another provider.
                command.Transaction = (SqlTransaction)transaction;
            }
            if (commandParameters != null)
            {
                foreach (DbParameter p in commandParameters)
                {
                    // Null entries in the array are skipped, so callers can pass optional
                    // parameters as null.
                    if (p == null)
                        continue;
                    // Input and InputOutput parameters built elsewhere than MakeInParam are also
                    // sent as DBNull when their Value is null; Output and ReturnValue parameters
                    // are left alone.
                    if (p.Value == null && (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput))
                        p.Value = DBNull.Value;
                    command.Parameters.Add(p);
                }
            }
            // A caller-supplied @RETURN_VALUE is kept rather than adding a second parameter with
            // the same name.
            if (commandType == CommandType.StoredProcedure && !command.Parameters.Contains(ReturnValueName))
            {
                SqlParameter ret = new SqlParameter(ReturnValueName, SqlDbType.Int);
                ret.Direction = ParameterDirection.ReturnValue;
                command.Parameters.Add(ret);
            }
            // The counter rises once per prepared command, before execution, so commands that
            // later fail are counted too.
            QueryCount++;
            return command;
        }

        /// <summary>
        /// 取得存储过程的返回值，没有时返回 null
        /// </summary>
        private static object GetReturnValue(SqlCommand command)
        {
            // Returns null for text commands and when the return parameter is absent. A DBNull
            // value is also mapped to null, so callers only need to test for one case.
            if (command.CommandType != CommandType.StoredProcedure || !command.Parameters.Contains(ReturnValueName))
                return null;
            object value = command.Parameters[ReturnValueName].Value;
            return value == DBNull.Value ? null : value;
        }

        /// <summary>
        /// 建立并打开连接
        /// </summary>
        private static SqlConnection OpenConnection()
        {
            // The caller owns the opened connection and must close it. The public overloads do
            // this with using, or through CommandBehavior.CloseConnection in ExecuteReader.
            SqlConnection connection = new SqlConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        #endregion

        #region ExecuteNonQuery

        /// <summary>
        /// 执行命令，返回受影响的行数；存储过程关闭了行数统计（NOCOUNT）时返回其 RETURN 值
        /// </summary>
        public static int ExecuteNonQuery(CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            // The connection is disposed when the call returns or throws.
            using (SqlConnection connection = OpenConnection())
            {
                return ExecuteNonQuery(connection, null, commandType, commandText, commandParameters);
            }
        }

        /// <summary>
        /// 在事务中执行命令，返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(DbTransaction transaction, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            // Null is rejected here, before transaction.Connection is read below.
            if (transaction == null)
                throw new ArgumentNullException("transaction");
            // Runs on the transaction's own connection and does not close it; that connection's
            // lifetime belongs to whoever began the transaction.
            return ExecuteNonQuery((SqlConnection)transaction.Connection, transaction, commandType, commandText, commandParameters);
        }

        private static int ExecuteNonQuery(SqlConnection connection, DbTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters)
        {
            SqlCommand command = PrepareCommand(connection, transaction, commandType, commandText, commandParameters);
            try
            {
                // ExecuteNonQuery returns -1 when SET NOCOUNT ON suppresses row counts. In that
                // case a stored procedure's RETURN value replaces it: rows = -1 with RETURN 5
                // gives 5. A text command, or a procedure whose return value is NULL, still yields
                // -1.
                int rows = command.ExecuteNonQuery();
                object ret = GetReturnValue(command);
                if (rows < 0 && ret != null)
                    rows = Convert.ToInt32(ret);
                return rows;
            }
            finally
            {
                // Clearing detaches the caller's parameter objects from this command, because
                // SqlClient rejects adding a parameter that still belongs to another command.
                command.Parameters.Clear();
            }
        }

        #endregion

        #region ExecuteDataset

        /// <summary>
        /// 执行查询，返回数据集
        /// </summary>
        public static DataSet ExecuteDataset(string commandText)
        {
            // The params array is empty here, so PrepareCommand adds no parameters.
            return ExecuteDataset(CommandType.Text, commandText);
        }

        /// <summary>
        /// 执行查询，返回数据集
        /// </summary>
        public static DataSet ExecuteDataset(CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            using (SqlConnection connection = OpenConnection())
            {
                return ExecuteDataset(connection, null, commandType, commandText, commandParameters);
            }
        }

        /// <summary>
        /// 在事务中执行查询，返回数据集
        /// </summary>
        public static DataSet ExecuteDataset(DbTransaction transaction, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            if (transaction == null)
                throw new ArgumentNullException("transaction");
            return ExecuteDataset((SqlConnection)transaction.Connection, transaction, commandType, commandText, commandParameters);
        }

        private static DataSet ExecuteDataset(SqlConnection connection, DbTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters)
        {
            SqlCommand command = PrepareCommand(connection, transaction, commandType, commandText, commandParameters);
            try
            {
                DataSet ds = new DataSet();
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    // Fill only opens and closes a connection that starts out closed. This one is
                    // already open, so it stays open for the caller's using block or transaction.
                    adapter.Fill(ds);
                }
                return ds;
            }
            finally
            {
                command.Parameters.Clear();
            }
        }

        #endregion

        #region ExecuteReader

        /// <summary>
        /// 执行查询，返回数据读取器；读取器关闭时连接随之关闭
        /// </summary>
        public static DbDataReader ExecuteReader(CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            // The connection is not in a using block because the reader needs it after this method
            // returns. CommandBehavior.CloseConnection closes it when the caller closes the
            // reader.
            SqlConnection connection = OpenConnection();
            try
            {
                SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters);
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                // Cleared right after execution, as in the other overloads, so the same parameter
                // objects can be reused.
                command.Parameters.Clear();
                return reader;
            }
            catch
            {
                // If preparing or executing fails, no reader owns the connection, so it is closed
                // here before the exception is rethrown.
                connection.Close();
                throw;
            }
        }

        #endregion

        #region ExecuteScalar

        /// <summary>
        /// 执行查询，返回首行首列；存储过程没有结果集时返回其 RETURN 值
        /// </summary>
        public static object ExecuteScalar(CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            using (SqlConnection connection = OpenConnection())
            {
                return ExecuteScalar(connection, null, commandType, commandText, commandParameters);
            }
        }

        /// <summary>
        /// 在事务中执行查询，返回首行首列
        /// </summary>
        public static object ExecuteScalar(DbTransaction transaction, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            if (transaction == null)
                throw new ArgumentNullException("transaction");
            return ExecuteScalar((SqlConnection)transaction.Connection, transaction, commandType, commandText, commandParameters);
        }

        private static object ExecuteScalar(SqlConnection connection, DbTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters)
        {
            SqlCommand command = PrepareCommand(connection, transaction, commandType, commandText, commandParameters);
            try
            {
                // ExecuteScalar returns null only when there is no result set or no row; a DBNull
                // first cell is returned as DBNull. For a procedure that selects nothing and ends
                // with RETURN 7, the result is 7, read from the return parameter.
                object result = command.ExecuteScalar();
                if (result == null)
                    result = GetReturnValue(command);
                return result;
            }
            finally
            {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// 执行查询，返回首行首列的字符串；没有结果时返回空串
        /// </summary>
        public static string ExecuteScalarToStr(CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            object result = ExecuteScalar(commandType, commandText, commandParameters);
            // A DBNull first cell also ends up as the empty string, because DBNull.ToString()
            // returns "".
            return result == null ? "" : result.ToString();
        }

        #endregion
    }
}
