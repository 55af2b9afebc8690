/*
 * Checks that the database built by StandInDatabase holds the expected seed data and that each
 * stored procedure returns what its callers read. Every helper funnels into Run, which opens a new
 * connection per call, attaches the parameters and runs one command. Insert appends SELECT
 * SCOPE_IDENTITY() to return the new row's id. Tests insert rows under their own sortid or newsid
 * values (101, 102, 103, 9001) and filter on those values, so paging results contain only rows the
 * test added.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Focus.Tests
{
    /// <summary>
    /// 安装后每个存储过程按调用方 (006 DataProvider) 的方式返回所需结果
    /// </summary>
    public class SchemaTests : IClassFixture<StandInDatabase>
    {
        private readonly string connectionString;

        public SchemaTests(StandInDatabase fixture)
        {
            connectionString = fixture.ConnectionString;
        }

        [Fact]
        public void SeedHoldsGroupsFounderAndSingleRows()
        {
            // Group ids must come back as exactly 1 to 5 when ordered by displayorder, so the
            // display order is checked, not only the set of ids.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Ids(Query(CommandType.Text, "SELECT [groupid] FROM [fnt_usergroups] ORDER BY [displayorder]"), "groupid"));
            DataRow admin = Query(CommandType.Text, "SELECT * FROM [fnt_users] WHERE [uid]=1").Rows[0];
            Assert.Equal("admin", admin["username"]);
            // The stored value is trimmed before comparing, so trailing padding in the column does
            // not break the match with the 32-character digest.
            Assert.Equal("7f8cd6b3915323f69a72dfcea4e1a5b5", admin["password"].ToString().Trim());
            // The counter table and the statistics table each hold one row. totalusers starting at
            // 1 counts the founder account.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM [fnt_counter]")));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT [totalusers] FROM [fnt_statistics]")));
            Assert.Equal("downloadmanage.aspx", Scalar("SELECT [managepage] FROM [fnt_sorttype] WHERE [id]=9"));
        }

        [Fact]
        public void NewsListProcReturnsTheRequestedPage()
        {
            // Inserts five approved rows under sortid 101, each dated one day after the previous
            // one, so ids[4] is the newest. A sixth row with state 0 follows.
            int[] ids = new int[5];
            for (int i = 0; i < 5; i++)
            {
                ids[i] = Insert("INSERT INTO [fnt_news] ([sortid],[title],[postdatetime],[state]) VALUES (101,@title,@postdatetime,1)",
                    Param("@title", SqlDbType.NVarChar, 60, "news" + i), Param("@postdatetime", SqlDbType.DateTime, 8, new DateTime(2024, 1, 1).AddDays(i)));
            }
            Insert("INSERT INTO [fnt_news] ([sortid],[title],[postdatetime],[state]) VALUES (101,'hidden',GETDATE(),0)");

            // Page 2 of size 2, newest first. Page 1 holds ids[4] and ids[3], and page 2 holds
            // ids[2] and ids[1]. The condition does not filter on state, and the state-0 row has
            // both the highest id and the latest time. If the procedure counted that row, page 2
            // would shift to ids[3] and ids[2].
            DataTable page = Query(CommandType.StoredProcedure, "fnt_getnewslist", Param("@pagesize", SqlDbType.Int, 4, 2), Param("@currentpage", SqlDbType.Int, 4, 2),
                Param("@condition", SqlDbType.VarChar, 1000, "[fnt_news].[id]>0 AND [fnt_news].[sortid]=101"));
            Assert.Equal(new[] { ids[2], ids[1] }, Ids(page, "id"));
        }

        [Fact]
        public void DownloadCommentAndAttachmentListsPageNewestFirst()
        {
            // Three rows go under each key. With a page size of 2, page 2 of three rows sorted
            // newest first holds only the oldest row, which is index 0.
            int[] downloads = new int[3], comments = new int[3], attachments = new int[3];
            for (int i = 0; i < 3; i++)
            {
                downloads[i] = Insert("INSERT INTO [fnt_downloads] ([sortid],[softname],[state]) VALUES (102,'soft',1)");
                comments[i] = Insert("INSERT INTO [fnt_newscomments] ([newsid],[content],[state]) VALUES (9001,'c',1)");
                attachments[i] = CreateAttachment(103);
            }
            // A SqlParameter can belong to only one SqlParameterCollection at a time. For that
            // reason, the later calls pass Clone(paging) instead of reusing these objects.
            SqlParameter[] paging = { Param("@pagesize", SqlDbType.Int, 4, 2), Param("@currentpage", SqlDbType.Int, 4, 2) };

            Assert.Equal(new[] { downloads[0] }, Ids(Query(CommandType.StoredProcedure, "fnt_getdownloadlist", paging.Concat(new[] { Param("@condition", SqlDbType.VarChar, 1000, "[fnt_downloads].sortid=102") }).ToArray()), "id"));
            Assert.Equal(new[] { comments[0] }, Ids(Query(CommandType.StoredProcedure, "fnt_getnewscommentlist", Clone(paging).Concat(new[] { Param("@newsid", SqlDbType.Int, 4, 9001) }).ToArray()), "id"));
            // The attachment list is keyed by aid, not id.
            Assert.Equal(new[] { attachments[0] }, Ids(Query(CommandType.StoredProcedure, "fnt_getattachmentlist", Clone(paging).Concat(new[] { Param("@condition", SqlDbType.VarChar, 5000, "[fnt_attachments].[sortid]=103") }).ToArray()), "aid"));
        }

        [Theory]
        [InlineData("fnt_updatedowncount", "downloads", "counts", "@counts")]
        [InlineData("fnt_updateproductviewcount", "products", "views", "@viewcount")]
        public void CountProcsReportOneAffectedRow(string proc, string table, string column, string amount)
        {
            // A second row is added, so an affected-row count of 1 shows the procedure touched
            // only the row with the matching id. The named column of that row must then read 3.
            int id = Insert("INSERT INTO [fnt_" + table + "] ([sortid]) VALUES (0)");
            Insert("INSERT INTO [fnt_" + table + "] ([sortid]) VALUES (0)");
            // The amount parameter has a different name in each procedure (@counts or @viewcount),
            // which is why the theory passes the name in.
            Assert.Equal(1, NonQuery(CommandType.StoredProcedure, proc, Param("@id", SqlDbType.Int, 4, id), Param(amount, SqlDbType.Int, 4, 3)));
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT [" + column + "] FROM [fnt_" + table + "] WHERE [id]=" + id)));
        }

        private int CreateAttachment(int sortid)
        {
            // The procedure's scalar result is taken as the new attachment id. It is parsed from
            // its string form, so any numeric type the procedure returns is accepted.
            object aid = Scalar(CommandType.StoredProcedure, "fnt_createattachment",
                Param("@uid", SqlDbType.Int, 4, 1), Param("@sorttype", SqlDbType.Int, 4, 0), Param("@sortid", SqlDbType.Int, 4, sortid), Param("@tid", SqlDbType.Int, 4, 0),
                Param("@postdatetime", SqlDbType.DateTime, 8, DateTime.Now), Param("@filename", SqlDbType.VarChar, 100, "2024/01/01/1.jpg"),
                Param("@description", SqlDbType.VarChar, 100, "jpg"), Param("@filetype", SqlDbType.VarChar, 50, "image/jpeg"),
                Param("@filesize", SqlDbType.Int, 4, 1024), Param("@attachment", SqlDbType.VarChar, 100, "照片.jpg"));
            return int.Parse(aid.ToString());
        }

        private static SqlParameter Param(string name, SqlDbType type, int size, object value)
        {
            return new SqlParameter(name, type, size) { Value = value };
        }

        private static SqlParameter[] Clone(SqlParameter[] parms)
        {
            // Copies the name, type, size and value into new parameter objects, which are then
            // free to join another command.
            return parms.Select(p => Param(p.ParameterName, p.SqlDbType, p.Size, p.Value)).ToArray();
        }

        private static int[] Ids(DataTable dt, string column)
        {
            // Keeps the row order the query returned, so assertions on these arrays also check
            // ordering.
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[column])).ToArray();
        }

        private int Insert(string sql, params SqlParameter[] parms)
        {
            // SCOPE_IDENTITY() returns a numeric value, so the result goes through ToString and
            // int.Parse instead of a direct cast.
            return int.Parse(Scalar(CommandType.Text, sql + ";SELECT SCOPE_IDENTITY()", parms).ToString());
        }

        private object Scalar(string sql)
        {
            return Scalar(CommandType.Text, sql);
        }

        private object Scalar(CommandType type, string text, params SqlParameter[] parms)
        {
            return Run(type, text, parms, cmd => cmd.ExecuteScalar());
        }

        private int NonQuery(CommandType type, string text, params SqlParameter[] parms)
        {
            return Run(type, text, parms, cmd => cmd.ExecuteNonQuery());
        }

        private DataTable Query(CommandType type, string text, params SqlParameter[] parms)
        {
            return Run(type, text, parms, cmd =>
            {
                var dt = new DataTable();
                new SqlDataAdapter(cmd).Fill(dt);
                return dt;
            });
        }

        /// <summary>
        /// The connection and command are both disposed as soon as action returns. action must
        /// therefore produce a finished result, such as a scalar, a row count or a filled
        /// DataTable, rather than an open reader.
        /// </summary>
        private T Run<T>(CommandType type, string text, SqlParameter[] parms, Func<SqlCommand, T> action)
        {
            using (var conn = new SqlConnection(connectionString))
            using (var cmd = new SqlCommand(text, conn) { CommandType = type })
            {
                cmd.Parameters.AddRange(parms);
                conn.Open();
                return action(cmd);
            }
        }
    }
}
