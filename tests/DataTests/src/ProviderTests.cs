/*
 * Exercises the IDataProvider returned by DatabaseProvider.GetInstance() against the
 * StandInDatabase fixture. Each test checks results both through the provider's own read methods
 * and through raw SQL sent via DbHelper. Rows are written under sortid values 7001 to 7004, so
 * each test can filter out its own data. Scalar turns a single-value query into an int, and Now
 * formats the current time as yyyy-MM-dd HH:mm:ss for the entities' string date fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Focus.Data;
using Focus.DataBase;
using Focus.Entity;
using Xunit;

namespace Focus.Tests.Data
{
    /// <summary>
    /// 数据提供者的规则：经 DatabaseProvider.GetInstance() 对 SQL Server 替身执行
    /// </summary>
    public class ProviderTests : IClassFixture<StandInDatabase>
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own reference
        /// from GetInstance.
        /// </summary>
        private readonly IDataProvider db = DatabaseProvider.GetInstance();

        private static string Now
        {
            get { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
        }

        private static int Scalar(string sql, params DbParameter[] parms)
        {
            // Convert.ToInt32 throws on DBNull, so every query passed here must return a value.
            return Convert.ToInt32(DbHelper.ExecuteScalar(CommandType.Text, sql, parms));
        }

        [Fact]
        public void NewsPostedIsReadBackThroughStoredProcedures()
        {
            int id = db.PostNews(new NewsInfo { Uid = 1, Sortid = 7001, Title = "资讯标题", Color = "#000000", Content = "正文", Postdatetime = Now, Auditdatetime = Now, State = 1 });
            using (IDataReader reader = db.GetNewsInfo(id))
            {
                Assert.True(reader.Read());
                Assert.Equal("资讯标题", reader["title"].ToString());
            }
            // One affected row is reported, and views then reads 3 through raw SQL.
            Assert.Equal(1, db.UpdateNewsViewCount(id, 3));
            Assert.Equal(3, Scalar("SELECT [views] FROM [fnt_news] WHERE [id]=@id", DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)));
        }

        [Fact]
        public void LinkAddedIsReadBack()
        {
            int id = db.AddLink(new LinksInfo { Uid = 1, Sortid = 7002, Name = "友情链接", Url = "http://127.0.0.1/", Note = "", Logo = "", Attachments = "", State = 1 });
            using (IDataReader reader = db.GetLinksInfo(id))
            {
                Assert.True(reader.Read());
                Assert.Equal("友情链接", reader["name"].ToString());
            }
        }

        [Fact]
        public void UserCreatedIsFoundAndNameCannotBeTakenTwice()
        {
            // Reads totalusers before creating a user, to prove that CreateUser raises it by
            // exactly one.
            int before = Scalar("SELECT [totalusers] FROM [fnt_statistics]");
            UserInfo user = new UserInfo { Username = "tester", Password = "e14fcd72fc01736928c70c08a0328de5", Groupid = 4, Email = "tester@127.0.0.1", Secques = "abc", Joindatetime = Now, Lastvisit = Now, Lastactivity = Now, Regip = "127.0.0.1", Lastip = "127.0.0.1" };
            int uid = db.CreateUser(user);

            Assert.True(uid > 1);
            Assert.True(db.Exists("tester"));
            // Creating the same username again returns -1 and leaves the total unchanged.
            Assert.Equal(-1, db.CreateUser(user));
            Assert.Equal(before + 1, Scalar("SELECT [totalusers] FROM [fnt_statistics]"));
            // 每个页面按显示顺序取用户组，游客组（4）须在第4位
            Assert.Equal(4, Convert.ToInt32(db.GetUserGroups().Rows[3]["groupid"]));
        }

        [Fact]
        public void PagedListsReturnTheRequestedPage()
        {
            List<int> jobs = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                jobs.Add(db.PostJob(new JobInfo { Uid = 1, Sortid = 7003, Jobname = "job" + i, Content = "", Postdatetime = Now, State = 1 }));
            }
            // Both paging arguments are 2 and the list is newest first. Jobs 4,3,2,1,0 split into
            // pages of two, so the second page holds jobs 2 and 1.
            DataTable page = db.GetJobList(2, 2, "[fnt_jobs].[sortid]=7003");
            Assert.Equal(new[] { jobs[2], jobs[1] }, page.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["id"])).ToArray());

            for (int i = 0; i < 5; i++)
            {
                db.AddCountVisitor(new VisitorInfo { Ip = "10.0.0." + i, Logtime = Now, Country = "", Locals = "", Referer = "", Browser = "", Site = "", Os = "" });
            }
            // The count of 5 requires the visitor table to be empty before this test.
            Assert.Equal(5, db.GetVisitorCount());
            DataTable visitors = db.GetVisitorList(2, 3);
            Assert.Equal(new[] { "10.0.0.0" }, visitors.Rows.Cast<DataRow>().Select(r => r["ip"].ToString()).ToArray());
        }

        [Fact]
        public void IdListsKeepOnlyNumericIds()
        {
            int first = db.AddLink(new LinksInfo { Sortid = 7004, Name = "a", Url = "", Note = "", Logo = "", Attachments = "", State = 1 });
            int second = db.AddLink(new LinksInfo { Sortid = 7004, Name = "b", Url = "", Note = "", Logo = "", Attachments = "", State = 1 });

            // A list with no plain numeric id deletes nothing.
            Assert.Equal(0, db.DeleteLink("0) OR (1=1"));
            // From the mixed list exactly one row is deleted, and the counts below show the first
            // link is gone while the second survives.
            Assert.Equal(1, db.DeleteLink(first + ",1 OR 1=1,abc"));
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM [fnt_links] WHERE [sortid]=7004"));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM [fnt_links] WHERE [id]=" + first));
        }

        [Fact]
        public void DeleteUserGroupRollsBackWhenAStepFails()
        {
            // parentid 为空的组：第二步 UPDATE 拼出的 SQL 出错，第一步的显示顺序调整须一并撤销
            const string insert = "INSERT INTO [fnt_usergroups]([parentid],[displayorder],[system],[type],[groupname]) VALUES (@parentid,@displayorder,0,0,@groupname);SELECT SCOPE_IDENTITY()";
            // The broken group has a NULL parentid and displayorder 9000. healthy and witness
            // follow at 9001 and 9002, so witness only moves when a delete of a group before it
            // goes through.
            int broken = Scalar(insert, DbHelper.MakeInParam("@parentid", (DbType)SqlDbType.Int, 4, null), DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, 9000), DbHelper.MakeInParam("@groupname", (DbType)SqlDbType.NVarChar, 50, "broken"));
            int healthy = Scalar(insert, DbHelper.MakeInParam("@parentid", (DbType)SqlDbType.Int, 4, 0), DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, 9001), DbHelper.MakeInParam("@groupname", (DbType)SqlDbType.NVarChar, 50, "healthy"));
            int witness = Scalar(insert, DbHelper.MakeInParam("@parentid", (DbType)SqlDbType.Int, 4, 0), DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, 9002), DbHelper.MakeInParam("@groupname", (DbType)SqlDbType.NVarChar, 50, "witness"));
            Func<int, int> displayorder = id => Scalar("SELECT [displayorder] FROM [fnt_usergroups] WHERE [groupid]=" + id);

            db.DeleteUserGroupById(broken);
            // After the failed delete the broken group still exists and witness keeps 9002, which
            // shows the first step was undone.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM [fnt_usergroups] WHERE [groupid]=" + broken));
            Assert.Equal(9002, displayorder(witness));

            db.DeleteUserGroupById(healthy);
            // A normal delete removes the group and moves witness down by one, from 9002 to 9001.
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM [fnt_usergroups] WHERE [groupid]=" + healthy));
            Assert.Equal(9001, displayorder(witness));
        }
    }
}
