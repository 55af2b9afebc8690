using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Focus.DataBase;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 在空闲端口上用新的空库启动 SQL Server 替身（见 StandInDatabase），再建测试用的表与存储过程；
    /// 测试经 DbHelper（System.Data.SqlClient）访问，与程序相同
    /// </summary>
    public class StandInServer : StandInDatabase
    {
        public StandInServer() : base(false)
        {
            DbHelper.ExecuteNonQuery(CommandType.Text, "CREATE TABLE [t_items] ([id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [name] nvarchar(50), [code] varchar(50), [note] ntext, [postdatetime] datetime NOT NULL DEFAULT GETDATE())");
            DbHelper.ExecuteNonQuery(CommandType.Text, @"CREATE PROCEDURE [t_getitemlist] @pagesize int, @currentpage int, @condition varchar(1000)
AS
SET NOCOUNT ON
DECLARE @sql varchar(4000)
SET @sql = 'SELECT TOP ' + CONVERT(varchar(10), @pagesize) + ' [id],[name] FROM [t_items] WHERE (' + @condition + ') AND [id] NOT IN (SELECT TOP ' + CONVERT(varchar(10), (@currentpage - 1) * @pagesize) + ' [id] FROM [t_items] WHERE (' + @condition + ') ORDER BY [id] DESC) ORDER BY [id] DESC'
EXEC(@sql)");
        }
    }

    /// <summary>
    /// SQL Server 替身：经 System.Data.SqlClient 的参数化插入、TOP 分页、动态 SQL 存储过程、事务、中文与长文本、错误
    /// </summary>
    public class StandInTests : IClassFixture<StandInServer>
    {
        private static int Insert(string name, string code, string note)
        {
            DbParameter[] parms = {
                DbHelper.MakeInParam("@name", (DbType)SqlDbType.NVarChar, 50, name),
                DbHelper.MakeInParam("@code", (DbType)SqlDbType.VarChar, 50, code),
                DbHelper.MakeInParam("@note", (DbType)SqlDbType.NText, 0, note)
            };
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, "INSERT INTO [t_items] ([name],[code],[note]) VALUES (@name,@code,@note);SELECT SCOPE_IDENTITY()", parms));
        }

        private static DataRow Row(int id)
        {
            return DbHelper.ExecuteDataset(CommandType.Text, "SELECT * FROM [t_items] WHERE [id]=" + id).Tables[0].Rows[0];
        }

        [Fact]
        public void ParameterisedInsertReturnsScopeIdentity()
        {
            int id = Insert("a", "b", "c");
            Assert.Equal(id + 1, Insert("a", "b", "c"));
            Assert.IsType<DateTime>(Row(id)["postdatetime"]);
            Assert.IsType<int>(Row(id)["id"]);
        }

        [Fact]
        public void ChineseTextRoundTripsInNVarCharAndVarChar()
        {
            DataRow row = Row(Insert("中文名称", "用户后台登录", "内容"));
            Assert.Equal("中文名称", row["name"]);
            Assert.Equal("用户后台登录", row["code"]);
        }

        [Fact]
        public void ValueOver4000CharactersRoundTrips()
        {
            string text = new string('长', 40000) + "end";
            Assert.Equal(text, Row(Insert("long", "x", text))["note"]);
        }

        [Fact]
        public void TopPagedSelectReturnsTheSecondPage()
        {
            int first = 0;
            for (int i = 0; i < 5; i++) first = i == 0 ? Insert("page", "p", "") : Math.Min(first, Insert("page", "p", ""));
            DataTable page = DbHelper.ExecuteDataset(CommandType.Text, "SELECT TOP 2 [id] FROM [t_items] WHERE [name]='PAGE' AND [id] < (SELECT MIN([id]) FROM (SELECT TOP 2 [id] FROM [t_items] WHERE [name]='page' ORDER BY [id] DESC) AS tblTmp) ORDER BY [id] DESC").Tables[0];
            Assert.Equal(new[] { first + 2, first + 1 }, new[] { (int)page.Rows[0][0], (int)page.Rows[1][0] });
        }

        [Fact]
        public void StoredProcedureRunsDynamicSql()
        {
            for (int i = 0; i < 3; i++) Insert("proc", "q", "");
            DataTable page = DbHelper.ExecuteDataset(CommandType.StoredProcedure, "t_getitemlist",
                DbHelper.MakeInParam("@pagesize", (DbType)SqlDbType.Int, 4, 2),
                DbHelper.MakeInParam("@currentpage", (DbType)SqlDbType.Int, 4, 2),
                DbHelper.MakeInParam("@condition", (DbType)SqlDbType.VarChar, 1000, "[t_items].[name] LIKE '%roc'")).Tables[0];
            Assert.Equal(1, page.Rows.Count);
            Assert.Equal("proc", page.Rows[0]["name"]);
        }

        [Fact]
        public void RolledBackTransactionLeavesNoRow()
        {
            using (SqlConnection conn = new SqlConnection(DbHelper.ConnectionString))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    DbHelper.ExecuteNonQuery(trans, CommandType.Text, "INSERT INTO [t_items] ([name]) VALUES ('rolledback')");
                    trans.Rollback();
                }
            }
            Assert.Equal(0, Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM [t_items] WHERE [name]='rolledback'")));
        }

        [Fact]
        public void SqlErrorReachesCallerAsSqlException()
        {
            Assert.Throws<SqlException>(() => DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [t_missing] SET [x]=1"));
        }
    }
}
