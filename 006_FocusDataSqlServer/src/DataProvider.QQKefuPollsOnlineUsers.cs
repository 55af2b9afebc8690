/*
 * Builds and runs SQL Server statements for four areas: job-accept bind queries, QQ
 * customer-service entries, polls, and the online-user table. Table names come from formatting the
 * configured table prefix into {0} placeholders, except CreateOnlineTable, which swaps a fnt_
 * placeholder. Most values are passed as typed DbParameters built by DbHelper.MakeInParam.
 * Depending on the method, the caller gets SQL text to bind elsewhere, a DataTable, an open
 * IDataReader, a scalar or an affected-row count. The online-user methods share one online table:
 * AddOnlineUser sweeps expired rows and inserts the visitor in one batch, UpdateLastTime keeps a
 * row current, DeleteExpriedOnlineCache purges stale rows, and CreateOnlineTable rebuilds the
 * table when olid grows too large.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Common;
using Focus.Config;
using Focus.Common;
using Focus.DataBase;



namespace Focus.Data.SqlServer
{
	/// <summary>
	/// 数据服务的SqlServer实现类
	/// </summary>
	public partial class DataProvider:Focus.Data.IDataProvider
	{

        #region 获得接单信息得部分方法

		/// <summary>
		/// 获得某项目的全部抢单（jobaccepts）绑定的SQL语句
		/// </summary>
		/// <returns>SQL语句</returns>
		public string JobAcceptBindStr(int jobid)
		{
			// jobid is an int, so it is concatenated straight into the text. The braces are left
			// as {0} so the next line can fill every table reference with the prefix. Newest
			// accepts come first through id DESC.
			string bindstr = "SELECT [{0}jobaccepts].* FROM [{0}jobaccepts] WHERE [jobid]=" + jobid.ToString() + " ORDER BY [{0}jobaccepts].[id] DESC";
			// Example: with prefix "fnt_" and jobid 5 this yields SELECT [fnt_jobaccepts].* FROM
			// [fnt_jobaccepts] WHERE [jobid]=5 ORDER BY [fnt_jobaccepts].[id] DESC.
			bindstr = string.Format(bindstr, BaseConfigs.GetTablePrefix);

			return bindstr;	
		}


		/// <summary>
		/// 获得全部抢单（jobaccepts）绑定的SQL语句
		/// </summary>
		/// <returns>SQL语句</returns>
		public string JobAcceptBindStr()
		{
			// This is the unfiltered form of the overload above, with the same newest-first order
			// and no WHERE clause.
			string bindstr = "SELECT [{0}jobaccepts].* FROM [{0}jobaccepts] ORDER BY [{0}jobaccepts].[id] DESC";
			bindstr = string.Format(bindstr, BaseConfigs.GetTablePrefix);

			return bindstr;	
		}

        #endregion








        #region QQ客服

        /// <summary>
		/// 增加一记录
		/// </summary>
		/// <param name="_qqkefuinfo">QQ客服实体</param>
		public void AddQQKefu(Focus.Entity.QQKefuInfo _qqkefuinfo) 
        {
            // The sizes given here (20, 30 and 255 characters) follow the nvarchar widths expected
            // for each column. @code is NText, so its size is 0.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@qq", (DbType)SqlDbType.NVarChar, 20, _qqkefuinfo.QQ),
				DbHelper.MakeInParam("@name",(DbType)SqlDbType.NVarChar, 30, _qqkefuinfo.Name),
				DbHelper.MakeInParam("@sign",(DbType)SqlDbType.NVarChar, 255, _qqkefuinfo.Sign),
				DbHelper.MakeInParam("@color",(DbType)SqlDbType.NVarChar, 20, _qqkefuinfo.Color),
				DbHelper.MakeInParam("@face",(DbType)SqlDbType.NVarChar, 255, _qqkefuinfo.Face),
				DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int, 4, _qqkefuinfo.Displayorder),
                DbHelper.MakeInParam("@code",(DbType)SqlDbType.NText, 0, _qqkefuinfo.Code)
								};

            // No id is written by the insert, and nothing is read back, so callers do not learn
            // the new row's id.
            string sqlstr = string.Format("INSERT INTO [{0}qqkefu] ([qq],[name],[sign],[color],[face],[displayorder],[code]) VALUES (@qq,@name,@sign,@color,@face,@displayorder,@code)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr, parms);
		}



		/// <summary>
		/// 按Id更新一条QQ客服信息
		/// </summary>
		/// <param name="_qqkefuinfo">QQ客服实体</param>
		public void UpdateQQKefu(Focus.Entity.QQKefuInfo _qqkefuinfo) 
		{
			 // Every editable column is rewritten from the entity, so fields the caller left unset
			 // overwrite stored values. @id selects the row.
			 DbParameter[] parms = { DbHelper.MakeInParam("@qq", (DbType)SqlDbType.NVarChar, 20, _qqkefuinfo.QQ),
				DbHelper.MakeInParam("@name", (DbType)SqlDbType.NVarChar, 30, _qqkefuinfo.Name),
				DbHelper.MakeInParam("@sign", (DbType)SqlDbType.NVarChar, 255, _qqkefuinfo.Sign),
				DbHelper.MakeInParam("@color", (DbType)SqlDbType.NVarChar, 20, _qqkefuinfo.Color),
				DbHelper.MakeInParam("@face", (DbType)SqlDbType.NVarChar, 255, _qqkefuinfo.Face),
				DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, _qqkefuinfo.Displayorder),
                DbHelper.MakeInParam("@code", (DbType)SqlDbType.NText, 0, _qqkefuinfo.Code),
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, _qqkefuinfo.Id)
								  };

			string sqlstr = string.Format("UPDATE [{0}qqkefu] SET [qq]=@qq,[name]=@name,[sign]=@sign,[color]=@color,[face]=@face,[displayorder]=@displayorder,[code]=@code WHERE [id]=@id",BaseConfigs.GetTablePrefix);

			// The affected-row count is discarded, so an id with no matching row passes silently.
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstr,parms);
		}


		/// <summary>
		/// 按Id更新QQ客服的显示顺序、QQ号和签名
		/// </summary>
		public void UpdateQQKefu(int displayorder, string qq, string sign, int id) 
		{
			 // This lighter overload touches only displayorder, qq and sign, leaving name, color,
			 // face and code unchanged.
			 DbParameter[] parms = { DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4, displayorder),
                                DbHelper.MakeInParam("@qq", (DbType)SqlDbType.NVarChar, 20, qq),
				                DbHelper.MakeInParam("@sign", (DbType)SqlDbType.NVarChar, 255, sign),				
                                DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id)
								  };

			string sqlstr = string.Format("UPDATE [{0}qqkefu] SET [displayorder]=@displayorder,[qq]=@qq,[sign]=@sign WHERE [id]=@id", BaseConfigs.GetTablePrefix);

			DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr, parms);
		}

		/// <summary>
		/// 删除QQ客服
		/// </summary>
		public void DeleteQQKefu(string idlist)
		{
			// The comma-separated id list is rebuilt from parsed integers only, so only numbers
			// ever reach the IN clause.
			StringBuilder ids = new StringBuilder();
			// A null idlist is treated as an empty string, so it yields no ids and the method
			// returns early.
			foreach (string item in (idlist ?? "").Split(','))
			{
				int value;
				// Blank or non-numeric items are skipped. Example: " 3, x,7" becomes "3,7".
				if (int.TryParse(item.Trim(), out value))
				{
					// A comma is written only between ids, never before the first one.
					if (ids.Length > 0)
						ids.Append(",");
					ids.Append(value);
				}
			}
			// Returning here avoids running DELETE ... IN() with an empty list.
			if (ids.Length == 0)
				return;

			string sqlstr = string.Format("DELETE FROM [{0}qqkefu] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, ids.ToString());

			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstr);
		}


		/// <summary>
		/// 按给定Id取出一条QQ客服信息
		/// </summary>
		public IDataReader GetQQKefuInfo(int id) 
		{
			// Looks up one entry by primary key. TOP 1 caps the result at a single row.
			DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
			
			string sqlstr = string.Format("SELECT TOP 1 * FROM [{0}qqkefu] WHERE [id]=@id", BaseConfigs.GetTablePrefix);

			// The reader is returned open, so the caller must close or dispose it.
			return DbHelper.ExecuteReader(CommandType.Text, sqlstr,parm);
		}

		/// <summary>
		/// 取得下一个显示顺序(当前最大显示顺序加1)
		/// </summary>
		public int GetQQKefuMaxDisplayOrder() 
		{			
			// MAX returns NULL when the table has no rows.
			string sqlstr = string.Format("SELECT MAX([displayorder]) FROM [{0}qqkefu]", BaseConfigs.GetTablePrefix);
            // The first cell of the result is converted with 0 as the default argument, then 1 is
            // added. Example: a current maximum of 5 gives 6. If the NULL converts to the default
            // 0, the result is 1.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sqlstr).Tables[0].Rows[0][0], 0) + 1;
		}

		/// <summary>
		/// 取得全部QQ客服列表
		/// </summary>
		public DataTable GetQQKefuList() 
		{
			// Rows come back in ascending displayorder, the value GetQQKefuMaxDisplayOrder
			// extends.
			string sqlstr = string.Format("SELECT * FROM [{0}qqkefu] ORDER BY [displayorder]", BaseConfigs.GetTablePrefix);

			return DbHelper.ExecuteDataset(CommandType.Text, sqlstr).Tables[0];
		}

		/// <summary>
		/// 取得QQ客服列表的SQL字符串
		/// </summary>
		public string GetQQKefuSqlString() 
		{
			// This is the same query as GetQQKefuList, returned as text for binding instead of
			// being run here.
			string sqlstr = string.Format("SELECT * FROM [{0}qqkefu] ORDER BY [displayorder]", BaseConfigs.GetTablePrefix);

			return sqlstr;
		}

        #endregion








        #region 投票舆情

        /// <summary>
        /// 创建表决
        /// </summary>
        /// <returns>新表决的Id</returns>
        public int CreatePoll(Focus.Entity.PollInfo _pollinfo)
        {
            // usernamelist is seeded with an empty string, so a new poll starts with no voters
            // recorded. @itemvaluelist is sent as non-Unicode Text, while @itemnamelist is NText.
            DbParameter[] parms = { DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, _pollinfo.Sortid), 
                                      DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4, _pollinfo.Typeid),
                                      DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4, _pollinfo.Uid),
                                      DbHelper.MakeInParam("@title", (DbType)SqlDbType.NVarChar, 50, _pollinfo.Title),
                                      DbHelper.MakeInParam("@polltype", (DbType)SqlDbType.Int, 4, _pollinfo.Polltype),
                                      DbHelper.MakeInParam("@itemcount", (DbType)SqlDbType.Int, 4, _pollinfo.Itemcount),
                                      DbHelper.MakeInParam("@itemnamelist", (DbType)SqlDbType.NText, 0, _pollinfo.ItemNamelist),
                                      DbHelper.MakeInParam("@itemvaluelist", (DbType)SqlDbType.Text, 0, _pollinfo.ItemValuelist),
                                      DbHelper.MakeInParam("@usernamelist", (DbType)SqlDbType.NText, 0, ""),
                                      DbHelper.MakeInParam("@postdatetime", (DbType)SqlDbType.DateTime, 8, _pollinfo.PostDatetime),
                                      DbHelper.MakeInParam("@enddatetime", (DbType)SqlDbType.SmallDateTime, 4, _pollinfo.EndDatetime),
                                      DbHelper.MakeInParam("@isrec", (DbType)SqlDbType.SmallInt, 2, _pollinfo.IsRec), 
                                      DbHelper.MakeInParam("@isindex", (DbType)SqlDbType.SmallInt, 2, _pollinfo.IsIndex),
                                      DbHelper.MakeInParam("@state", (DbType)SqlDbType.SmallInt, 2, _pollinfo.State) 
								    };

            // The INSERT and SELECT SCOPE_IDENTITY() run in one batch. This lets ExecuteScalar
            // return the id generated by this insert.
            string sqlstr = string.Format("INSERT INTO [{0}polls]" +
                "([sortid],[typeid],[uid],[title],[polltype],[itemcount],[itemnamelist],[itemvaluelist],[usernamelist],[postdatetime],[enddatetime],[isrec],[isindex],[state]) " +
                "VALUES(@sortid,@typeid,@uid,@title,@polltype,@itemcount,@itemnamelist,@itemvaluelist,@usernamelist,@postdatetime,@enddatetime,@isrec,@isindex,@state);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);

            // The scalar is stringified and converted. -1 is the default argument for a value that
            // does not convert to an int.
            return Utils.StrToInt((DbHelper.ExecuteScalar(CommandType.Text, sqlstr, parms)).ToString(), -1);
        }


        /// <summary>
        /// 更新
        /// </summary>
        public bool UpdatePoll(Focus.Entity.PollInfo _pollinfo)
        {
            // sortid, uid, usernamelist and postdatetime are not in this update, so they keep
            // their values from CreatePoll.
            DbParameter[] parms = { DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4, _pollinfo.Typeid),
                                      DbHelper.MakeInParam("@title", (DbType)SqlDbType.NVarChar, 50, _pollinfo.Title),
                                      DbHelper.MakeInParam("@polltype", (DbType)SqlDbType.Int, 4, _pollinfo.Polltype),
                                      DbHelper.MakeInParam("@itemcount", (DbType)SqlDbType.Int, 4, _pollinfo.Itemcount),
                                      DbHelper.MakeInParam("@itemnamelist", (DbType)SqlDbType.Text, 0, _pollinfo.ItemNamelist),
                                      DbHelper.MakeInParam("@itemvaluelist", (DbType)SqlDbType.Text, 0, _pollinfo.ItemValuelist),
                                      DbHelper.MakeInParam("@enddatetime", (DbType)SqlDbType.SmallDateTime, 4, _pollinfo.EndDatetime), 
                                      DbHelper.MakeInParam("@isrec", (DbType)SqlDbType.SmallInt, 2, _pollinfo.IsRec), 
                                      DbHelper.MakeInParam("@isindex", (DbType)SqlDbType.SmallInt, 2, _pollinfo.IsIndex),
                                      DbHelper.MakeInParam("@state", (DbType)SqlDbType.SmallInt, 4, _pollinfo.State), 
                                      DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, _pollinfo.Id), 
                                    };

            string sqlstr = string.Format("UPDATE [{0}polls] "+
                "SET [typeid]=@typeid,[title]=@title,[polltype]=@polltype,[itemcount]=@itemcount,[itemnamelist]=@itemnamelist,[itemvaluelist]=@itemvaluelist,[enddatetime]=@enddatetime,[isrec]=@isrec,[isindex]=@isindex,[state]=@state "+
                "WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            
            // Returns true when at least one row changed. A missing id yields false.
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr, parms) > 0;
        }


        /// <summary>
        /// 投票，返回值：0投票成功，-4更新失败
        /// </summary>
        public int UpdatePoll(int id, string usernamelist, System.Text.StringBuilder newselitemidlist)
        {
            // Both lists replace the stored ones wholesale, so the caller must pass complete
            // merged lists, not just the new vote. Surrounding whitespace is trimmed first.
            DbParameter[] parms = { DbHelper.MakeInParam("@itemvaluelist", (DbType)SqlDbType.Text, 0, newselitemidlist.ToString().Trim()), 
                                      DbHelper.MakeInParam("@usernamelist", (DbType)SqlDbType.Text, 0, usernamelist.ToString().Trim()), 
                                      DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id) 
								    };

            string sqlstr = string.Format("UPDATE [{0}polls] SET [itemvaluelist]=@itemvaluelist, [usernamelist]=@usernamelist WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The result codes are 0 when a row was updated and -4 when no row matched the id.
            if (DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr, parms) > 0)
            {
                return 0;
            }
            else
            {
                return -4;
            }
        }

        /// <summary>
        /// 获得投票信息
        /// </summary>
        public IDataReader GetPollInfo(int id)
        {
            // The id goes in as a parameter. TOP 1 limits the reader to one poll row.
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sqlstr = string.Format("SELECT TOP 1 * FROM [{0}polls] WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            // The caller owns the returned reader and must close it.
            return DbHelper.ExecuteReader(CommandType.Text, sqlstr, parm);
        }


        /// <summary>
        /// 获得投票信息(自定义查询表决表的字段,不通过投票表取得实体信息)
        /// </summary>
        public DataTable GetPoll(int id)
        {
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            // If the id does not exist, the returned DataTable has zero rows.
            string sqlstr = string.Format("SELECT TOP 1 [id],[title],[polltype], [itemcount], [itemnamelist], [itemvaluelist], [enddatetime] FROM [{0}polls] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            //修改了几个数据字段，为了减少数据读取量！大字段是不读取的，投票参加人员(usernamelist)过多会造成转换出错

            return DbHelper.ExecuteDataset(CommandType.Text, sqlstr, parm).Tables[0];
        }




        /// <summary>
        /// 获得投票截止时间
        /// </summary>
        public string GetPollEnddatetime(int id)
        {
            // Only the end time is read for the requested poll.
            DbParameter parm = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sqlstr = string.Format("SELECT TOP 1 [enddatetime] FROM [{0}polls] WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            // The raw scalar text is normalised by Utils.GetDate, with the result of
            // Utils.GetDate() passed as its second argument.
            return Utils.GetDate(DbHelper.ExecuteScalarToStr(CommandType.Text, sqlstr, parm), Utils.GetDate());
        }



        /// <summary>
        /// 获得某类别下的全部表决
        /// </summary>
        public DataTable GetPollList(int sortid)
        {
            // Polls are filtered to the category.
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            // Only rows with state=1 are listed. The column set matches GetPoll and leaves out
            // usernamelist.
            string sqlstr = string.Format("SELECT [id],[title],[polltype], [itemcount], [itemnamelist], [itemvaluelist], [enddatetime] FROM [{0}polls] WHERE [sortid]=@sortid AND [state]=1", BaseConfigs.GetTablePrefix);

            return DbHelper.ExecuteDataset(CommandType.Text, sqlstr, parm).Tables[0];
        }




        /// <summary>
        /// 获得某类别下的全部表决
        /// </summary>
        public DataTable GetPollList(int pagesize, int sortid, string condition)
        {
            // An empty condition is replaced so the trailing "AND {2}" still forms valid SQL.
            if (condition == "")
            {
                // [id]>0 acts as a pass-through filter for rows with positive ids. The prefix
                // argument has no placeholder to fill in this string.
                condition = string.Format("[id]>0", BaseConfigs.GetTablePrefix);
            }

            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            // pagesize becomes the TOP count, and condition is appended verbatim after AND.
            // Example: pagesize 10 with condition "[polltype]=1" selects up to 10 active polls of
            // that category matching it.
            string sqlstr = string.Format("SELECT TOP {1} [id],[title],[polltype], [itemcount], [itemnamelist], [itemvaluelist], [enddatetime] FROM [{0}polls] WHERE [sortid]=@sortid AND [state]=1 AND {2}",
                BaseConfigs.GetTablePrefix, pagesize, condition);

            return DbHelper.ExecuteDataset(CommandType.Text, sqlstr, parm).Tables[0];
        }

        /// <summary>
        /// 获得表决绑定的sql语句
        /// </summary>
        /// <returns>SQL语句</returns>
        public string GetPollSQL(int sortid)
        {
            // LEFT JOINs attach the type name and author username, so a poll with no matching
            // infotype or user row still appears, with NULLs in those columns. sortid is an int
            // concatenated into the text.
            string sqlstr = "SELECT [{0}polls].*,[{0}infotype].[typename],[{0}users].[username] FROM [{0}polls] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}polls].[typeid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}polls].[uid] WHERE [{0}polls].[sortid]=" + sortid.ToString() + " ORDER BY [{0}polls].[id] DESC";
            sqlstr = string.Format(sqlstr, BaseConfigs.GetTablePrefix);

            return sqlstr;
        }

        #endregion









        #region 在线用户管理


        /// <summary>
        /// 得到在线用户的数目
        /// </summary>
        public int GetOnlineAllUserCount()
        {
            // Counts every row in the online table, guests included.
            string sqlstr = string.Format("SELECT COUNT(olid) FROM [{0}online]", BaseConfigs.GetTablePrefix);
            // 1 is passed as the conversion default for the scalar count.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sqlstr), 1);
        }

        /// <summary>
        /// 建立在线用户表
        /// </summary>
        public int CreateOnlineTable()
        {
            // Any exception from building or running the batch is swallowed and reported as -1.
            try
            {
                StringBuilder sql = new StringBuilder();
                // An existing online table is dropped first, so every current session row is lost
                // and the IDENTITY counter restarts.
                sql.Append("IF EXISTS (SELECT * FROM SYSOBJECTS WHERE id = object_id(N'[fnt_online]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) DROP TABLE [fnt_online];");
                // olid is IDENTITY(1,1), so the first row inserted after a rebuild gets olid 1.
                // AddOnlineUser relies on this.
                sql.Append("CREATE TABLE [fnt_online] ([olid] [int] IDENTITY (1, 1) NOT NULL,[userid] [int] NOT NULL,[ip] [varchar] (15) NOT NULL,[username] [nvarchar] (20) NOT NULL,[password] [char] (32) NOT NULL,[realname] [nvarchar] (30) NOT NULL,[groupid] [smallint] NOT NULL,[lastupdatetime] [datetime] NOT NULL,[verifycode] [varchar] (10) NOT NULL ) ON [PRIMARY];");
                sql.Append("ALTER TABLE [fnt_online] WITH NOCHECK ADD CONSTRAINT [PK_fnt_online] PRIMARY KEY CLUSTERED ([olid]) ON [PRIMARY]; ");
                sql.Append("ALTER TABLE [fnt_online] ADD CONSTRAINT [DF_fnt_online_userid] DEFAULT ((-1)) FOR [userid],CONSTRAINT [DF_fnt_online_ip] DEFAULT ('0.0.0.0') FOR [ip],CONSTRAINT [DF_fnt_online_username] DEFAULT ('') FOR [username],CONSTRAINT [DF_fnt_online_realname] DEFAULT ('') FOR [realname],CONSTRAINT [DF_fnt_online_password] DEFAULT ('') FOR [password],CONSTRAINT [DF_fnt_online_groupid] DEFAULT (0) FOR [groupid],CONSTRAINT [DF_fnt_online_lastupdatetime] DEFAULT (getdate()) FOR [lastupdatetime],CONSTRAINT [DF_fnt_online_verifycode] DEFAULT ('') FOR [verifycode];");
                // This index on (userid, password) serves lookups like GetOnlineUser.
                sql.Append("CREATE INDEX [password] ON [fnt_online]([userid], [password]) ON [PRIMARY];");
                // This index on (userid, ip) serves GetOnlineUserByIP.
                sql.Append("CREATE INDEX [ip] ON [fnt_online]([userid], [ip]) ON [PRIMARY];");
                // Every "fnt_" in the batch, including constraint and key names, is replaced with
                // the configured prefix from GetBaseConfig().Tableprefix before execution.
                return DbHelper.ExecuteNonQuery(CommandType.Text, sql.Replace("fnt_", BaseConfigs.GetBaseConfig().Tableprefix).ToString());
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 获得在线用户列表
        /// </summary>
        public DataTable GetOnlineUserListTable()
        {
            // Loads the whole online table into memory as a DataTable.
            string sqlstr = string.Format("SELECT * FROM [{0}online]", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlstr).Tables[0];
        }

        /// <summary>
        /// 获得在线用户列表
        /// </summary>
        public IDataReader GetOnlineUserList()
        {
            // This is the same query as GetOnlineUserListTable, but it streams through a reader
            // the caller must close.
            string sqlstr = string.Format("SELECT * FROM [{0}online]", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteReader(CommandType.Text, sqlstr);
        }

        /// <summary>
        /// 根据用户Id获取用户信息
        /// </summary>
        public DataTable GetOnlineUser(int userid, string password, string ip)
        {
            // The password is a fixed 32-character Char value, matching the char(32) column.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@userid",(DbType)SqlDbType.Int,4, userid),
				DbHelper.MakeInParam("@password",(DbType)SqlDbType.Char,32,password),
				DbHelper.MakeInParam("@ip", (DbType)SqlDbType.VarChar, 15, ip)
			                      };
            // All three of userid, password and ip must match. A mismatch in any one returns an
            // empty table.
            string sqlstr = string.Format("SELECT TOP 1 * FROM [{0}online] WHERE [userid]=@userid AND [password]=@password AND [ip]=@ip", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlstr, parms).Tables[0];
        }

        /// <summary>
        /// 根据用户Id获取用户信息
        /// </summary>
        public DataTable GetOnlineUserByIP(int userid, string ip)
        {
            DbParameter[] parms = {
				DbHelper.MakeInParam("@userid",(DbType)SqlDbType.Int,4, userid),
				DbHelper.MakeInParam("@ip", (DbType)SqlDbType.VarChar, 15, ip)
			                      };
            // This is the same lookup as GetOnlineUser without the password test.
            string sqlstr = string.Format("SELECT TOP 1 * FROM [{0}online] WHERE [userid]=@userid AND [ip]=@ip", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteDataset(CommandType.Text, sqlstr, parms).Tables[0];
        }

        /// <summary>
        /// 检查验证码
        /// </summary>
        public bool CheckUserVerifyCode(int olid, string verifycode, string newverifycode)
        {
            // @verifycode is used first for the check and then reused for the update.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@olid",(DbType)SqlDbType.Int,4, olid),
				DbHelper.MakeInParam("@verifycode", (DbType)SqlDbType.VarChar, 10, verifycode)
			                      };
            // The check runs before the update. In the other order it would compare against the
            // new code and fail.
            DataTable dt = DbHelper.ExecuteDataset(CommandType.Text, string.Format("SELECT TOP 1 [olid] FROM [{0}online] WHERE [olid]=@olid and [verifycode]=@verifycode", BaseConfigs.GetTablePrefix), parms).Tables[0];
            // Reusing the array keeps @olid and swaps only @verifycode's value to the new code.
            parms[1].Value = newverifycode;
            // The code is rotated whether or not the old one matched, so each submitted code gets
            // a single attempt.
            DbHelper.ExecuteNonQuery(CommandType.Text, string.Format("UPDATE [{0}online] SET [verifycode]=@verifycode WHERE [olid]=@olid", BaseConfigs.GetTablePrefix), parms);
            // Example: stored "ab12", caller passes "ab12" and "cd34". The method returns true,
            // and the row now holds "cd34".
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 增加一条在线用户信息
        /// </summary>
        /// <param name="__onlineuserinfo">在线用户实体</param>
        /// <returns>新记录的 olid；在线表已重置时返回1</returns>
        public int AddOnlineUser(Focus.Entity.OnlineUserInfo __onlineuserinfo, int timeout)
        {
            // userlist accumulates SQL statements that are prefixed to the final INSERT and run as
            // a single batch.
            string userlist = "";

            // A positive timeout also marks a registered user (Userid > 0) as online. A zero or
            // negative timeout skips that step.
            if (timeout > 0)
            {
                if (__onlineuserinfo.Userid > 0)
                {
                    userlist = string.Format("{0}UPDATE [{1}users] SET [onlinestate]=1 WHERE [uid]={2};", userlist, BaseConfigs.GetTablePrefix, __onlineuserinfo.Userid.ToString());
                }
            }
            else
            {
                // The sign is flipped so the value can serve as the expiry window. Example: -20
                // becomes a 20-minute window with no onlinestate update.
                timeout = timeout * -1; //反为正
            }

            // The window is capped at 9999 minutes.
            if (timeout > 9999)
            {
                timeout = 9999;
            }

            // deluserlist collects every expired userid. olruserlist keeps only registered users
            // whose onlinestate must be cleared.
            StringBuilder deluserlist = new StringBuilder();
            StringBuilder olruserlist = new StringBuilder();

            // The cutoff is now minus timeout minutes, formatted to whole seconds and parsed back,
            // then embedded as a quoted literal. With timeout 0, the cutoff is the current second.
            using (IDataReader dr = DbHelper.ExecuteReader(CommandType.Text, string.Format("SELECT [userid] FROM [{0}online] WHERE [lastupdatetime]<'{1}'", BaseConfigs.GetTablePrefix, DateTime.Parse(DateTime.Now.AddMinutes(timeout * -1).ToString("yyyy-MM-dd HH:mm:ss")))))
            {
                while (dr.Read())
                {
                    // A comma is prepended before each id, and the leading one is removed after
                    // the loop.
                    deluserlist.Append(",");
                    deluserlist.Append(dr[0].ToString());

                    // A userid of -1 marks a guest row, which has no users record to update.
                    if (dr[0].ToString() != "-1")
                    {
                        olruserlist.Append(","); //如果不为-1(游客)则加入到需更新在线状态的用户列表中
                        olruserlist.Append(dr[0].ToString());
                    }
                }
            }
            // Example: expired ids 5, -1 and 8 give the delete list "5,-1,8" and the offline list
            // "5,8".
            if (deluserlist.Length > 0)
            {
                deluserlist.Remove(0, 1);
                // The DELETE matches by userid.
                userlist = string.Format("{0}DELETE FROM [{1}online] WHERE [userid] IN ({2});", userlist, BaseConfigs.GetTablePrefix, deluserlist.ToString());
            }

            if (olruserlist.Length > 0)
            {
                olruserlist.Remove(0, 1);
                // Registered users from the expired rows are set offline and stamped with
                // GETDATE() as lastactivity.
                userlist = string.Format("{0}UPDATE [{1}users] SET [onlinestate]=0,[lastactivity]=GETDATE() WHERE [uid] IN ({2});", userlist, BaseConfigs.GetTablePrefix, olruserlist.ToString());
            }

            // Lastupdatetime is stored as a string on the entity. DateTime.Parse throws a
            // FormatException if it is not a readable date.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@userid",(DbType)SqlDbType.Int,4, __onlineuserinfo.Userid),
				DbHelper.MakeInParam("@ip", (DbType)SqlDbType.VarChar, 15, __onlineuserinfo.Ip),
				DbHelper.MakeInParam("@username", (DbType)SqlDbType.NChar, 20, __onlineuserinfo.Username),
				DbHelper.MakeInParam("@realname", (DbType)SqlDbType.NChar, 20, __onlineuserinfo.Realname),
				DbHelper.MakeInParam("@password", (DbType)SqlDbType.Char, 32, __onlineuserinfo.Password),
				DbHelper.MakeInParam("@groupid", (DbType)SqlDbType.SmallInt, 2, __onlineuserinfo.Groupid),
				DbHelper.MakeInParam("@lastupdatetime", (DbType)SqlDbType.DateTime, 8, DateTime.Parse(__onlineuserinfo.Lastupdatetime)),
				DbHelper.MakeInParam("@verifycode", (DbType)SqlDbType.VarChar, 10, __onlineuserinfo.Verifycode)
			};

            // The batch is the onlinestate update, the sweep, then the INSERT and SELECT
            // SCOPE_IDENTITY(), so ExecuteScalar yields the new olid. A result that does not
            // convert uses 0 as the default.
            int olid = Utils.StrToInt((DbHelper.ExecuteScalar(CommandType.Text, userlist+@"INSERT INTO [" + BaseConfigs.GetTablePrefix + @"online] ([userid],[ip],[username],[realname],[password],[groupid],[lastupdatetime],[verifycode])VALUES(@userid,@ip,@username,@realname,@password,@groupid,@lastupdatetime,@verifycode);SELECT SCOPE_IDENTITY()", parms)).ToString(), 0);
            // The threshold leaves a margin below int.MaxValue (2147483647), the limit of the int
            // IDENTITY column olid.
            if (olid > 2147483000)
            {
                //自动重置
                CreateOnlineTable(); //重置
                // After the rebuild the table is empty, and the same batch and parameters are run
                // again to insert the visitor.
                DbHelper.ExecuteNonQuery(CommandType.Text, userlist + @"INSERT INTO [" + BaseConfigs.GetTablePrefix + @"online] ([userid],[ip],[username],[realname],[password],[groupid],[lastupdatetime],[verifycode])VALUES(@userid,@ip,@username,@realname,@password,@groupid,@lastupdatetime,@verifycode);SELECT SCOPE_IDENTITY()", parms);

                // The identity restarts at 1 after the rebuild, so the reinserted row is expected
                // to hold olid 1.
                return 1;
            }
            return olid;
        }



        /// <summary>
        /// 设置在线状态
        /// </summary>
        public int SetUserOnlineState(int uid, int onlinestate)
        {
            // uid and onlinestate are ints formatted into the text. lastactivity and lastvisit are
            // both set to the server's GETDATE(). Returns the rows updated.
            string sqlstr = string.Format("UPDATE [{0}users] SET [onlinestate]={1},[lastactivity]=GETDATE(),[lastvisit]=GETDATE() WHERE [uid]={2}", BaseConfigs.GetTablePrefix, onlinestate, uid);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr);
        }

        /// <summary>
        /// 删除过期在线用户缓存
        /// </summary>
        /// <param name="timeout">超时时间</param>
        public void DeleteExpriedOnlineCache(int timeout)
        {
            // The cutoff is now minus timeout minutes. Example: timeout 20 at 10:30:00 removes
            // rows last updated before 10:10:00. A negative timeout moves the cutoff into the
            // future.
            DbParameter parm = DbHelper.MakeInParam("@expiration", (DbType)SqlDbType.DateTime, 8, DateTime.Now.AddMinutes(timeout * -1).ToString("yyyy-MM-dd HH:mm:ss"));
            string sqlstr = string.Format("DELETE FROM [{0}online] WHERE [lastupdatetime]<@expiration", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr, parm);
        }


        /// <summary>
        /// 更新最后在线时间
        /// </summary>
        public void UpdateLastTime(int olid)
        {
            // The format-and-parse round trip drops fractional seconds. Refreshing this time keeps
            // the row out of the sweeps in AddOnlineUser and DeleteExpriedOnlineCache.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@lastupdatetime",(DbType)SqlDbType.DateTime,8, DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))),
				DbHelper.MakeInParam("@olid", (DbType)SqlDbType.Int, 4, olid)
			                      };
            string sqlstr = string.Format("UPDATE [{0}online] SET [lastupdatetime]=@lastupdatetime WHERE [olid]=@olid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr, parms);
        }

        /// <summary>
        /// 密码变更,用户更改资料等操作时被调用
        /// </summary>
        public void UpdatePassword(int olid, string password)
        {
            DbParameter[] parms = {
				DbHelper.MakeInParam("@password",(DbType)SqlDbType.Char,32,password),
				DbHelper.MakeInParam("@olid", (DbType)SqlDbType.Int, 4, olid)
			                      };
            // Only the online row changes. GetOnlineUser matches on password, so this keeps that
            // lookup working after a password change.
            string sqlstr = string.Format("UPDATE [{0}online] SET [password]=@password WHERE [olid]=@olid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlstr, parms);
        }
        #endregion
	}
}
