// Stand-in for SQLDMO (SQL Distributed Management Objects), the COM library that
// Focus.Data.SqlServer uses for database backup, restore and the process list
// (RestoreDatabase in DataProvider.OrdersVisitLogsMaintenance.cs, BackUpDatabase in
// DataProvider.BackupAttachments.cs). The COM library
// cannot be had here, so this assembly holds only the members those two methods call and
// hands the work on to the database server as T-SQL through System.Data.SqlClient:
// BACKUP DATABASE … TO DISK, RESTORE DATABASE … FROM DISK, sp_who and KILL.
// Like SQLDMO it connects to the server itself (login's default database, i.e. master),
// so its own connection is not one of the processes of the database being restored.
using System;
using System.Data;
using System.Data.SqlClient;

namespace SQLDMO
{
    /// <summary>
    /// 备份类型
    /// </summary>
    public enum SQLDMO_BACKUP_TYPE
    {
        SQLDMOBackup_Database = 0
    }

    /// <summary>
    /// 还原类型
    /// </summary>
    public enum SQLDMO_RESTORE_TYPE
    {
        SQLDMORestore_Database = 0
    }

    /// <summary>
    /// 数据库服务器连接
    /// </summary>
    public interface SQLServer
    {
        void Connect(object ServerName, object Login, object Password);
        void DisConnect();
        QueryResults EnumProcesses(object Login);
        void KillProcess(int ProcessID);
    }

    /// <summary>
    /// 查询结果（行、列均从1开始）
    /// </summary>
    public interface QueryResults
    {
        int Columns { get; }
        int Rows { get; }
        string get_ColumnName(int Column);
        int GetColumnLong(int Row, int Column);
        string GetColumnString(int Row, int Column);
    }

    /// <summary>
    /// 数据库备份
    /// </summary>
    public interface Backup
    {
        SQLDMO_BACKUP_TYPE Action { set; }
        bool Initialize { get; set; }
        string Files { get; set; }
        string Database { get; set; }
        void SQLBackup(SQLServer ServerObject);
    }

    /// <summary>
    /// 数据库还原
    /// </summary>
    public interface Restore
    {
        SQLDMO_RESTORE_TYPE Action { set; }
        string Files { get; set; }
        string Database { get; set; }
        bool ReplaceDatabase { get; set; }
        void SQLRestore(SQLServer ServerObject);
    }

    /// <summary>
    /// 数据库服务器连接：Connect 时以服务器、登录名、密码建立 SqlClient 连接
    /// </summary>
    public class SQLServerClass : SQLServer
    {
        private SqlConnection connection;

        public void Connect(object ServerName, object Login, object Password)
        {
            DisConnect();
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = Convert.ToString(ServerName);
            builder.UserID = Convert.ToString(Login);
            builder.Password = Convert.ToString(Password);
            builder.InitialCatalog = "master";
            builder.Pooling = false;
            connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
        }

        public void DisConnect()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        public QueryResults EnumProcesses(object Login)
        {
            //程序只以 -1 调用：列出全部进程
            SqlCommand command = CreateCommand("EXEC sp_who");
            DataTable table = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return new QueryResultsClass(table);
        }

        public void KillProcess(int ProcessID)
        {
            CreateCommand("KILL " + ProcessID.ToString()).ExecuteNonQuery();
        }

        /// <summary>
        /// 在当前连接上执行一条语句
        /// </summary>
        internal void Execute(string sql)
        {
            SqlCommand command = CreateCommand(sql);
            command.CommandTimeout = 0;
            command.ExecuteNonQuery();
        }

        private SqlCommand CreateCommand(string sql)
        {
            if (connection == null)
            {
                throw new InvalidOperationException("[SQL-DMO]尚未连接到服务器。");
            }
            return new SqlCommand(sql, connection);
        }

        /// <summary>
        /// 取得已连接的服务器对象
        /// </summary>
        internal static SQLServerClass Of(SQLServer server)
        {
            SQLServerClass s = server as SQLServerClass;
            if (s == null)
            {
                throw new ArgumentException("[SQL-DMO]服务器对象无效。");
            }
            return s;
        }

        /// <summary>
        /// T-SQL 名称：[name]
        /// </summary>
        internal static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// T-SQL 字符串常量：N'text'
        /// </summary>
        internal static string QuoteString(string text)
        {
            return "N'" + (text ?? "").Replace("'", "''") + "'";
        }
    }

    /// <summary>
    /// 查询结果：包装一个 DataTable
    /// </summary>
    public class QueryResultsClass : QueryResults
    {
        private readonly DataTable table;

        public QueryResultsClass(DataTable table)
        {
            this.table = table;
        }

        public int Columns
        {
            get { return table.Columns.Count; }
        }

        public int Rows
        {
            get { return table.Rows.Count; }
        }

        public string get_ColumnName(int Column)
        {
            return table.Columns[Column - 1].ColumnName;
        }

        public int GetColumnLong(int Row, int Column)
        {
            object value = table.Rows[Row - 1][Column - 1];
            return value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        public string GetColumnString(int Row, int Column)
        {
            object value = table.Rows[Row - 1][Column - 1];
            return value == DBNull.Value ? "" : value.ToString().Trim();
        }
    }

    /// <summary>
    /// 数据库备份：BACKUP DATABASE … TO DISK = …
    /// </summary>
    public class BackupClass : Backup
    {
        public SQLDMO_BACKUP_TYPE Action { set { } }
        public bool Initialize { get; set; }
        public string Files { get; set; }
        public string Database { get; set; }

        public void SQLBackup(SQLServer ServerObject)
        {
            string sql = "BACKUP DATABASE " + SQLServerClass.QuoteName(Database) + " TO DISK = " + SQLServerClass.QuoteString(Files)
                + (Initialize ? " WITH INIT" : " WITH NOINIT");
            SQLServerClass.Of(ServerObject).Execute(sql);
        }
    }

    /// <summary>
    /// 数据库还原：RESTORE DATABASE … FROM DISK = …
    /// </summary>
    public class RestoreClass : Restore
    {
        public SQLDMO_RESTORE_TYPE Action { set { } }
        public string Files { get; set; }
        public string Database { get; set; }
        public bool ReplaceDatabase { get; set; }

        public void SQLRestore(SQLServer ServerObject)
        {
            string sql = "RESTORE DATABASE " + SQLServerClass.QuoteName(Database) + " FROM DISK = " + SQLServerClass.QuoteString(Files)
                + (ReplaceDatabase ? " WITH REPLACE" : "");
            SQLServerClass.Of(ServerObject).Execute(sql);
        }
    }
}
