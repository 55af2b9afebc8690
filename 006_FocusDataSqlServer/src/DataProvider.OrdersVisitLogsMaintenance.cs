/*
 * Builds and runs the SQL Server statements for the product list, orders, the admin visit log and
 * database upkeep, all table names taking the configured table prefix. Reads return an
 * IDataReader, a DataTable or a scalar. The "BindStr" methods only return SQL text for a caller to
 * run. Condition builders (DelVisitLogCondition, SearchVisitLog) produce WHERE fragments that the
 * DeleteVisitLogs, GetVisitLogList and GetVisitLogCount overloads paste in verbatim. Maintenance
 * methods shrink the log, run batch scripts, report sizes and restore a zipped backup through
 * SQLDMO after killing the sessions on the target database.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using SQLDMO;

namespace Focus.Data.SqlServer
{
	/// <summary>
	/// 数据基础类
	/// </summary>
	public partial class DataProvider:IDataProvider
	{
		#region 商品信息
		/// <summary>
		/// 获得商品列表
		/// </summary>
		/// <param name="pagesize">每页数量</param>
		/// <param name="currentpage">当前页</param>
		/// <param name="condition">sql条件语句</param>
		/// <returns></returns>
		public IDataReader GetProductList(int pagesize,int currentpage,string condition)
		{
			// Rows to skip before this page. For example, pagesize 20 and currentpage 3 give 40,
			// so the page is rows 41 to 60. currentpage must be at least 1, or the count goes
			// negative.
			int startrow=(currentpage-1)*pagesize;
			string sqlstring;
			// An empty condition becomes an always-true id test, so the fixed "AND {2}" in both
			// queries stays valid SQL.
			if(condition=="")
			{
				condition=string.Format("[{0}products].[id]>0",
					BaseConfigs.GetTablePrefix);
			}
			// The first page is a plain TOP query. Later pages take the smallest id among the
			// first startrow ids (newest first) and return the next TOP pagesize rows below it.
			// This assumes ids are unique and the order is by id descending.
			if(currentpage==1)
			{
				sqlstring=string.Format(@"SELECT TOP {1} [{0}products].[id],[{0}products].[uid],[{0}products].[sortid],[{0}products].[typeid],[{0}products].[productname],[{0}products].[keywords],[{0}products].[prouctno],[{0}products].[otherurl],[{0}products].[abstract],[{0}products].[orders],[{0}products].[img],[{0}products].[postdatetime],[{0}products].[preprice],[{0}products].[nowprice],[{0}products].[views],[{0}products].[isrec],[{0}products].[isindex],[{0}products].[state],[{0}products].[attachments],[{0}infotype].[typename] FROM [{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid]  WHERE [{0}products].[state]>0 AND {2}  Order by [{0}products].[id] DESC",
					BaseConfigs.GetTablePrefix,pagesize.ToString(),condition);
			}
			else
			{
				sqlstring=string.Format(@"SELECT TOP {1} [{0}products].[id],[{0}products].[uid],[{0}products].[sortid],[{0}products].[typeid],[{0}products].[productname],[{0}products].[keywords],[{0}products].[prouctno],[{0}products].[otherurl],[{0}products].[abstract],[{0}products].[orders],[{0}products].[img],[{0}products].[postdatetime],[{0}products].[preprice],[{0}products].[nowprice],[{0}products].[views],[{0}products].[isrec],[{0}products].[isindex],[{0}products].[state],[{0}products].[attachments],[{0}infotype].[typename] FROM [{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid] WHERE [{0}products].[id] < (SELECT min([id])  FROM (SELECT TOP {2} [id] FROM [{0}products] WHERE [{0}products].[state]>0 AND {3} ORDER BY [id] DESC) AS tblTmp ) AND [{0}products].[state]>0 AND {3} ORDER BY [{0}products].[id] DESC",
					BaseConfigs.GetTablePrefix,pagesize.ToString(),startrow.ToString(),condition);
			}
			// The condition is inserted as raw SQL text, so it must already be a well-formed
			// predicate over the products and infotype columns.
			return DbHelper.ExecuteReader(CommandType.Text, sqlstring);
		}

		/// <summary>
		/// [产品管理]绑定字符串
		/// </summary>
		/// <param name="sortid"></param>
		/// <returns></returns>
		public string ProductBindStr(int sortid)
		{
			string sqlstring;
			// Only the SQL text is built; nothing runs here. Rows of the given column come back
			// with the lowest state first and then the newest id, with the type name and author
			// name joined in. The LEFT JOINs keep products whose type or user row is missing.
			sqlstring=string.Format(@"SELECT [{0}products].*,[{0}infotype].[typename],[{0}users].[username] FROM [{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}products].[uid] WHERE [{0}products].[sortid]={1} ORDER BY [{0}products].[state] ASC,[{0}products].[id] DESC",
				BaseConfigs.GetTablePrefix,sortid.ToString());

			return sqlstring;
		}

		/// <summary>
		/// [产品管理]绑定字符串
		/// </summary>
		/// <param name="sortid">栏目ID</param>
		/// <param name="uid">用户ID</param>
		/// <returns></returns>
		public string ProductBindStr(int sortid,int uid)
		{
			string sqlstring;
			// Same query as the single-argument overload, further limited to products posted by
			// the given uid.
			sqlstring=string.Format(@"SELECT [{0}products].*,[{0}infotype].[typename],[{0}users].[username] FROM [{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}products].[uid] WHERE [{0}products].[sortid]={1}  AND [{0}products].[uid]={2} ORDER BY [{0}products].[state] ASC,[{0}products].[id] DESC",
				BaseConfigs.GetTablePrefix,sortid.ToString(),uid.ToString());

			return sqlstring;
		}
        #endregion


        /// <summary>
        /// 添加订单信息
        /// </summary>
        /// <param name="_orderinfo">订单信息实体类</param>
		public void PostOrder(Focus.Entity.OrderInfo _orderinfo)
		{
			// Price and ordercount are passed as text (NVarChar), not numbers. Content uses NText
			// with size 0, so its length is not capped here.
			DbParameter[] parms = {
					   DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4,_orderinfo.Uid),
					   DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4,_orderinfo.Sortid),
					   DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4,_orderinfo.Typeid),
                                           DbHelper.MakeInParam("@productid", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Productid),
                                           DbHelper.MakeInParam("@productname", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Productname),
					   DbHelper.MakeInParam("@price", (DbType)SqlDbType.NVarChar, 10,_orderinfo.Price),
					   DbHelper.MakeInParam("@ordercount", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Ordercount),
					   DbHelper.MakeInParam("@name", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Name),
					   DbHelper.MakeInParam("@address", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Address),
					   DbHelper.MakeInParam("@email", (DbType)SqlDbType.NVarChar,50,_orderinfo.Email),
					   DbHelper.MakeInParam("@phone", (DbType)SqlDbType.NVarChar,50,_orderinfo.Phone),
					   DbHelper.MakeInParam("@fax", (DbType)SqlDbType.NVarChar,50,_orderinfo.Fax),
					   DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0,_orderinfo.Content),
					   DbHelper.MakeInParam("@postdatetime", (DbType)SqlDbType.DateTime, 8,_orderinfo.Postdatetime),
				DbHelper.MakeInParam("@state", (DbType)SqlDbType.Int, 4,_orderinfo.State)};
			// Every listed column is written from the entity. The id column is not in the list, so
			// its value comes from the table itself.
			string sqlstring=string.Format(@"INSERT INTO [{0}orders] ([uid],[sortid],[typeid],[productid],[productname],[price],[ordercount],[name],[address],[email],[phone],[fax],[content],[postdatetime],[state]) VALUES (@uid,@sortid,@typeid,@productid,@productname,@price,@ordercount,@name,@address,@email,@phone,@fax,@content,@postdatetime,@state)",
				BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstring,parms);
		}
		
		/// <summary>
        /// 更新订单信息
        /// </summary>
        /// <param name="_orderinfo">订单信息实体类</param>
		public void UpdateOrder(Focus.Entity.OrderInfo _orderinfo)
		{
			// The update covers the editable fields only. uid, sortid, productid and postdatetime
			// are not in the SET list, so they keep the values stored by PostOrder.
			DbParameter[] parms = {
					   DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4,_orderinfo.Typeid),
                                           DbHelper.MakeInParam("@productname", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Productname),
					   DbHelper.MakeInParam("@price", (DbType)SqlDbType.NVarChar, 10,_orderinfo.Price),
					   DbHelper.MakeInParam("@ordercount", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Ordercount),
					   DbHelper.MakeInParam("@name", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Name),
					   DbHelper.MakeInParam("@address", (DbType)SqlDbType.NVarChar, 50,_orderinfo.Address),
					   DbHelper.MakeInParam("@email", (DbType)SqlDbType.NVarChar,50,_orderinfo.Email),
					   DbHelper.MakeInParam("@phone", (DbType)SqlDbType.NVarChar,50,_orderinfo.Phone),
                                               DbHelper.MakeInParam("@fax", (DbType)SqlDbType.VarChar,50,_orderinfo.Fax),
					   DbHelper.MakeInParam("@content", (DbType)SqlDbType.NText, 0,_orderinfo.Content),
				DbHelper.MakeInParam("@state", (DbType)SqlDbType.Int, 4,_orderinfo.State),
			DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4,_orderinfo.Id)};
			string sqlstring=string.Format(@"UPDATE [{0}orders] SET [typeid]=@typeid,[productname]=@productname,[price]=@price,[ordercount]=@ordercount,[name]=@name,[address]=@address,[email]=@email,[phone]=@phone,[fax]=@fax,[content]=@content,[state]=@state WHERE [id]=@id",
				BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstring,parms);
		}

		/// <summary>
		/// 删除订单
		/// </summary>
		/// <param name="idlist">ID列表</param>
		public void DeleteOrder(string idlist)
		{
			// ToIdList re-parses every id as an integer before the list is inserted into IN(...).
			// A non-numeric entry throws, and no DELETE is run.
			string sqlstring=string.Format(@"DELETE FROM [{0}orders] WHERE [id] IN({1})",
				BaseConfigs.GetTablePrefix,ToIdList(idlist));
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstring);
		}

		/// <summary>
		/// 获得订单信息
		/// </summary>
		/// <param name="id">订单ID</param>
		/// <returns></returns>
		public IDataReader GetOrderInfo(int id)
		{
			// TOP 1 limits the reader to at most one row. If no order has this id, the reader is
			// empty rather than null.
			DbParameter parm=DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4,id);
			string sqlstring=string.Format(@"SELECT TOP 1 [{0}orders].* FROM [{0}orders] WHERE [{0}orders].[id]=@id",
				BaseConfigs.GetTablePrefix);

			return DbHelper.ExecuteReader(CommandType.Text,sqlstring,parm);
		}
		/// <summary>
		/// 更新审核状态
		/// </summary>
		/// <param name="idlist">ID列表</param>
		/// <param name="status">状态</param>
		/// <returns></returns>
		public int UpdateOrderStatus(string idlist,int status)
		{
			// The status is sent as SmallInt, so values outside the SmallInt range fail when the
			// command runs.
			DbParameter parm=DbHelper.MakeInParam("@status", (DbType)SqlDbType.SmallInt, 2,status);
			string sqlstring=string.Format(@"UPDATE [{0}orders] SET [state]=@status  WHERE [id] IN({1})",
				BaseConfigs.GetTablePrefix,ToIdList(idlist));
			
			// Returns the number of rows whose state was changed, which can be 0 when none of the
			// ids exist.
			return DbHelper.ExecuteNonQuery(CommandType.Text,sqlstring,parm);
		}

		/// <summary>
		/// [订单管理]绑定字符串
		/// </summary>
		/// <param name="pid"></param>
		/// <returns></returns>
		public string OrderBindStr(int pid)
		{
			string sqlstring;
			
				// Returns only SQL text for the orders of one product, newest first. The number is
				// written into the text unquoted.
				sqlstring=string.Format(@"SELECT [{0}orders].* FROM [{0}orders]  WHERE [{0}orders].[productid]={1} ORDER BY [{0}orders].[id] DESC",
					BaseConfigs.GetTablePrefix,pid.ToString());

			return sqlstring;
		}
		

		/// <summary>
		/// [订单管理]绑定字符串
		/// </summary>
		/// <returns></returns>
		public string OrderBindStr()
		{
			string sqlstring;
			
			// Returns SQL text listing every order, newest id first, with no filter.
			sqlstring=string.Format(@"SELECT [{0}orders].* FROM [{0}orders]  ORDER BY [{0}orders].[id] DESC",
				BaseConfigs.GetTablePrefix);
			return sqlstring;
		}

		/// <summary>
		/// Normalizes a comma-separated id list. For example, " 3, 07,12" becomes "3,7,12". An
		/// empty or non-integer entry makes int.Parse throw FormatException, so callers get either
		/// a list of pure integers or an exception.
		/// </summary>
		private static string ToIdList(string idlist)
		{
			string[] ids=idlist.Split(',');
			for(int i=0;i<ids.Length;i++)
			{
				ids[i]=int.Parse(ids[i].Trim()).ToString();
			}
			return string.Join(",",ids);
		}

		/// <summary>
		/// Appends postdatetime bounds to an existing condition. Dates are written in yyyy-MM-dd
		/// HH:mm:ss form inside quotes.
		/// </summary>
		string GetSqlstringByPostDatetime(string sqlstring,DateTime postdatetimeStart,DateTime postdatetimeEnd)
		{
			if(postdatetimeStart.ToString()!="")
			{
				sqlstring+=" AND [postdatetime]>='"+postdatetimeStart.ToString("yyyy-MM-dd HH:mm:ss")+"'";
			}
			if(postdatetimeEnd.ToString()!="")
			{
				// One day is added to the end bound so the whole end day is included. For example,
				// an end of midnight on a day becomes midnight of the next day, and the test uses
				// <= on that value.
				sqlstring+=" AND [postdatetime]<='"+postdatetimeEnd.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss")+"'";
			}
			return sqlstring;
		}

		#region 访问记录
		/// <summary>
		/// 增加访问日志
		/// </summary>
		/// <param name="uid">用户ID</param>
		/// <param name="username">用户名</param>
		/// <param name="groupid">用户组ID</param>
		/// <param name="grouptitle">用户组名称</param>
		/// <param name="ip">IP地址</param>
		/// <param name="actions">操作</param>
		/// <param name="others">备注</param>
		/// <param name="state">状态</param>
		public void AddVisitLog(int uid,string username,int groupid,string grouptitle,string ip,string actions,string others,string state)
		{
			// The sizes cap each field. The ip parameter holds 15 characters, which is the longest
			// dotted IPv4 address.
			DbParameter[] parms = {
					   DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4,uid),
					   DbHelper.MakeInParam("@username", (DbType)SqlDbType.VarChar, 50,username),
					   DbHelper.MakeInParam("@groupid", (DbType)SqlDbType.Int, 4,groupid),
					   DbHelper.MakeInParam("@grouptitle", (DbType)SqlDbType.VarChar, 50,grouptitle),
					   DbHelper.MakeInParam("@ip", (DbType)SqlDbType.VarChar, 15,ip),
					   DbHelper.MakeInParam("@actions", (DbType)SqlDbType.VarChar, 100,actions),
					   DbHelper.MakeInParam("@others", (DbType)SqlDbType.VarChar, 200,others),
					   DbHelper.MakeInParam("@state", (DbType)SqlDbType.VarChar, 30,state)
								   };
			// visitid and postdatetime are not supplied, so the table provides them. The delete,
			// paging and date filters in this region rely on those two columns.
			string sqlstring=string.Format(@"INSERT INTO [{0}adminvisitlog] ([uid],[username],[groupid],[grouptitle],[ip],[actions],[others],[state]) VALUES (@uid,@username,@groupid,@grouptitle,@ip,@actions,@others,@state)",
				BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstring,parms);
		}

		/// <summary>
		/// 删除访问日志
		/// </summary>
		public void DeleteVisitLogs()
		{
			// Removes every row of the visit log with no condition.
			string sqlstring=string.Format(@"DELETE FROM [{0}adminvisitlog]",
				BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstring);
		}

		/// <summary>
		/// 按条件删除访问日志
		/// </summary>
		/// <param name="condition"></param>
		public void DeleteVisitLogs(string condition)
		{
			// The condition is inserted verbatim after WHERE. A null or empty condition, which
			// DelVisitLogCondition can return, leaves "WHERE" with nothing after it, and the
			// statement fails.
			string sqlstring=string.Format(@"DELETE FROM [{0}adminvisitlog] WHERE {1}",
				BaseConfigs.GetTablePrefix,condition);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlstring);
		}

		/// <summary>
		///构造删除访问日志SQL查询条件
		/// </summary>
		/// <param name="deletemod">删除模式:chkall,deleteNum,deleteFrom</param>
		/// <param name="visitid">VisitID</param>
		/// <param name="deletenum"></param>
		/// <param name="deletefrom"></param>
		/// <returns></returns>
		public string DelVisitLogCondition(string deletemod,string visitid,string deletenum,string deletefrom)
		{
			// Stays null when the mode is unknown or its input is empty or invalid, so callers
			// must check before passing it to DeleteVisitLogs.
			string condition=null;

			switch(deletemod)
			{
				case "chkall":
					// The selected visit ids go through ToIdList, so a bad id throws instead of
					// producing SQL.
					if(visitid!="")condition=" [visitid] IN("+ToIdList(visitid)+")";
					break;

				case "deleteNum":
					// Keeps the newest deletenum rows by visitid and deletes the rest.
					// Utils.IsNumeric gates the value before it is written into the TOP clause.
					if(deletenum!="" && Utils.IsNumeric(deletenum))
						condition=" [visitid] NOT IN (SELECT TOP "+deletenum+" [visitid] FROM ["+BaseConfigs.GetTablePrefix+"adminvisitlog] ORDER BY [visitid] DESC)";
					break;

				case "deleteFrom":
					// Deletes rows posted strictly before the given text. Single quotes are
					// doubled so the value stays inside its SQL string literal.
					if(deletefrom!="")condition=" [postdatetime]<'"+deletefrom.Replace("'","''")+"'";
					break;
			}
			return condition;
		}


		/// <summary>
		/// 返回访问日志的数据集
		/// </summary>
		/// <param name="pagesize">每页数量</param>
		/// <param name="currentpage">当前页</param>
		/// <returns></returns>
		public DataTable GetVisitLogList(int pagesize,int currentpage)
		{
			// Same paging scheme as GetProductList, keyed on visitid. Page 1 is a plain TOP, and
			// later pages read below the smallest of the first startrow visitids.
			int startrow=(currentpage-1)*pagesize;
			string sqlstring;
			if(currentpage==1)
				sqlstring="SELECT TOP "+pagesize.ToString()+" * FROM ["+BaseConfigs.GetTablePrefix+"adminvisitlog] ORDER BY [visitid] DESC";
			else
				sqlstring="SELECT TOP "+pagesize.ToString()+" * FROM ["+BaseConfigs.GetTablePrefix+"adminvisitlog]  WHERE [visitid] < (SELECT MIN([visitid]) FROM (SELECT TOP "+startrow+" [visitid] FROM ["+BaseConfigs.GetTablePrefix+"adminvisitlog] ORDER BY [visitid] DESC) AS tblTmp )  ORDER BY [visitid] DESC";

			// Only the first result table is returned. It is empty when the page lies past the
			// last row.
			return DbHelper.ExecuteDataset(CommandType.Text, sqlstring).Tables[0];
		}

		/// <summary>
		/// 返回指定记录范围的数据集
		/// </summary>
		/// <param name="pagesize">每页数量</param>
		/// <param name="currentpage">当前页</param>
		/// <param name="condition">SQL过滤条件</param>
		/// <returns></returns>
		public DataTable GetVisitLogList(int pagesize,int currentpage,string condition)
		{
			int startrow=(currentpage-1)*pagesize;
			string sqlstring;
			// The condition appears twice on later pages, in the inner TOP subquery and in the
			// outer WHERE, so both select from the same filtered set. It must be a non-empty
			// predicate.
			if(currentpage==1)
				sqlstring="SELECT TOP "+pagesize.ToString()+" * FROM ["+BaseConfigs.GetTablePrefix+"adminvisitlog] WHERE "+condition+" ORDER BY [visitid] DESC";
			else
				sqlstring="SELECT TOP "+pagesize.ToString()+" * FROM ["+BaseConfigs.GetTablePrefix+"adminvisitlog]  WHERE [visitid] < (SELECT MIN([visitid])  FROM (SELECT TOP "+startrow+" [visitid] FROM ["+BaseConfigs.GetTablePrefix+"adminvisitlog] WHERE "+condition+" ORDER BY [visitid] DESC) AS tblTmp ) AND "+condition+" ORDER BY [visitid] DESC";

			return DbHelper.ExecuteDataset(CommandType.Text, sqlstring).Tables[0];
		}

		/// <summary>
		/// 取得日志总数
		/// </summary>
		/// <returns></returns>
		public int GetVisitLogCount()
		{
			string sqlstring=string.Format(@"SELECT COUNT(visitid) FROM [{0}adminvisitlog]",
				BaseConfigs.GetTablePrefix);

			// COUNT returns exactly one row, so the first cell of the first table is the total.
			return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sqlstring).Tables[0].Rows[0][0].ToString());
		}

		/// <summary>
		/// 取得日志总数
		/// </summary>
		/// <returns></returns>
		public int GetVisitLogCount(string condition)
		{
			// Counts the rows matching a condition built by SearchVisitLog or
			// DelVisitLogCondition. It pairs with the three-argument GetVisitLogList to work out
			// the page count.
			string sqlstring=string.Format(@"SELECT COUNT(visitid) FROM [{0}adminvisitlog] WHERE {1}",
				BaseConfigs.GetTablePrefix,condition);

			return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sqlstring).Tables[0].Rows[0][0].ToString());
		}

		/// <summary>
		/// 搜索访问日志
		/// </summary>
		/// <param name="postdatetimeStart">开始时间</param>
		/// <param name="postdatetimeEnd">结束时间</param>
		/// <param name="Username">管理员</param>
		/// <param name="others">备注</param>
		/// <returns></returns>
		public string SearchVisitLog(DateTime postdatetimeStart,DateTime postdatetimeEnd,string Username,string others)
		{
			string condition=null;

			// Starts with an always-true test so that every later clause can be appended with a
			// leading AND.
			condition+=" [visitid]>0";
			condition=GetSqlstringByPostDatetime(condition,postdatetimeStart,postdatetimeEnd);
			if(others!="")
			{
				// The remark text is passed through Utils.RegEsc and has its quotes doubled before
				// it goes inside the LIKE pattern.
				condition+=" AND [others] LIKE '%"+Utils.RegEsc(others).Replace("'", "''")+"%'";
			}

			if(Username!="")
			{
				// A comma-separated Username gives an OR group of LIKE tests. For example, "a,b"
				// gives " AND ( [username] LIKE '%a%' OR  [username] LIKE '%b%' )". Blank names
				// are skipped.
				condition+=" AND (";
				foreach(string username in Username.Split(','))
				{
					if(username.Trim()!="")condition+=" [username] LIKE '%"+Utils.RegEsc(username).Replace("'", "''")+"%' OR ";
				}
				// Drops the trailing "OR " (3 characters) left by the last name and closes the
				// bracket.
				condition=condition.Substring(0,condition.Length-3)+")";
			}
			return condition;
		}
		#endregion

		#region 数据库管理 书签
		/// <summary>
		/// 收缩数据库
		/// </summary>
		public void ShrinkDataBase()
		{
			// The configured database name is used both for USE and to form the log file's logical
			// name, dbname + "_log".
			string dbname=BaseConfigs.GetDbPath;
			
			string sqlstring=null;
			// The script is built as one string of space-joined lines. Each "--" comment runs to
			// the end of the whole string unless more text follows on the same line, so every
			// fragment keeps its own SQL on the same piece.
			sqlstring+="SET NOCOUNT ON ";
			sqlstring+="DECLARE @LogicalFileName sysname, @MaxMinutes INT, @NewSize INT ";
			sqlstring+="USE ["+dbname+"] -- 要操作的数据库名 ";
			sqlstring+="SELECT @LogicalFileName = '"+dbname+"_log', -- 日志文件名 ";
			// The shrink loop may run for at most 10 minutes, and the target log size is 1 MB.
			sqlstring+="@MaxMinutes = 10, -- Limit on time allowed to wrap log. ";
			sqlstring+="@NewSize = 1 -- 你想设定的日志文件的大小(M) ";
			sqlstring+="-- Setup / initialize ";
			sqlstring+="DECLARE @OriginalSize int ";
			sqlstring+="SELECT @OriginalSize = 0";
			sqlstring+="FROM sysfiles ";
			sqlstring+="WHERE name = @LogicalFileName ";
			sqlstring+="SELECT 'Original Size of ' + db_name() + ' LOG is ' + ";
			sqlstring+="CONVERT(VARCHAR(30),@OriginalSize) + ' 8K pages or ' + ";
			// File sizes in sysfiles are counted in 8 KB pages, so pages * 8 / 1024 gives MB. For
			// example, 1280 pages give 10 MB.
			sqlstring+="CONVERT(VARCHAR(30),(@OriginalSize*8/1024)) + 'MB' ";
			sqlstring+="FROM sysfiles ";
			sqlstring+="WHERE name = @LogicalFileName ";
			sqlstring+="CREATE TABLE DummyTrans ";
			sqlstring+="(DummyColumn char (8000) not null) ";
			sqlstring+="DECLARE @Counter INT, ";
			sqlstring+="@StartTime DATETIME, ";
			sqlstring+="@TruncLog VARCHAR(255) ";
			sqlstring+="SELECT @StartTime = GETDATE(), ";
			sqlstring+="@TruncLog = 'BACKUP LOG ' + db_name() + ' WITH TRUNCATE_ONLY' ";
			// The script first shrinks the log file and then backs up the log with TRUNCATE_ONLY.
			sqlstring+="DBCC SHRINKFILE (@LogicalFileName, @NewSize) ";       
			sqlstring+="EXEC (@TruncLog) ";
			sqlstring+="-- Wrap the log if necessary. ";
			// The outer loop repeats only while time remains, the size is unchanged since the
			// start, and that size is still above the target.
			sqlstring+="WHILE @MaxMinutes > DATEDIFF (mi, @StartTime, GETDATE()) -- time has not expired ";
			sqlstring+="AND @OriginalSize = (SELECT size FROM sysfiles WHERE name = @LogicalFileName) ";
			sqlstring+="AND (@OriginalSize * 8 /1024) > @NewSize ";
			sqlstring+="BEGIN -- Outer loop. ";
			sqlstring+="SELECT @Counter = 0 ";
			// Each pass inserts and deletes one 8000-byte row at most OriginalSize/16 times,
			// capped at 50000. It then truncates the log again so the shrink can move past the
			// active part.
			sqlstring+="WHILE ((@Counter < @OriginalSize / 16) AND (@Counter < 50000)) ";
			sqlstring+="BEGIN -- update ";
			sqlstring+="INSERT DummyTrans VALUES ('Fill Log') ";
			sqlstring+="DELETE DummyTrans ";
			sqlstring+="SELECT @Counter = @Counter + 1 ";
			sqlstring+="END ";
			sqlstring+="EXEC (@TruncLog) ";
			sqlstring+="END ";
			sqlstring+="SELECT 'Final Size of ' + db_name() + ' LOG is ' + ";
			sqlstring+="CONVERT(VARCHAR(30),size) + ' 8K pages or ' + ";
			sqlstring+="CONVERT(VARCHAR(30),(size*8/1024)) + 'MB' ";
			sqlstring+="FROM sysfiles ";
			sqlstring+="WHERE name = @LogicalFileName ";
			// The helper table is dropped at the end, so a failed run can leave DummyTrans behind,
			// and then the next CREATE TABLE fails.
			sqlstring+="DROP TABLE DummyTrans ";
			sqlstring+="SET NOCOUNT OFF ";
			
			// ExecuteDataset is used because the script returns SELECT results for the original
			// and final sizes. Those results are not read here.
			DbHelper.ExecuteDataset(CommandType.Text, sqlstring);
		}

		/// <summary>
		/// 执行清除日志
		/// </summary>
		public void ClearDBLog()
		{
			string dbname=Focus.Config.BaseConfigs.GetDbPath;
			DbParameter mydbname=DbHelper.MakeInParam("@DBName", (DbType)SqlDbType.VarChar,50,dbname);
			// Runs the stored procedure named by the table prefix plus "shrinklog" with the
			// database name. What it does is defined in the database, not here.
			DbHelper.ExecuteNonQuery(CommandType.StoredProcedure,Focus.Config.BaseConfigs.GetTablePrefix+"shrinklog",mydbname);
		}

		/// <summary>
		/// 执行sql语句
		/// </summary>
		/// <param name="sql"></param>
		/// <returns></returns>
		public string RunSql(string sql)
		{
			string result=string.Empty;
			if(sql!="")
			{
				SqlConnection myConnection=new SqlConnection(DbHelper.ConnectionString);
				myConnection.Open();
				// A script is split into batches at lines ending in "GO" or "go" followed by CRLF.
				// A GO with only LF, or in mixed case, is not split.
				string[] sqls=sql.Split(new string[]{"GO\r\n","go\r\n"},StringSplitOptions.RemoveEmptyEntries);
				foreach(string sqlstr in sqls)
				{
					// Each batch gets its own transaction, and a failed batch does not stop the
					// ones after it. Its message is added to the result.
					SqlTransaction navTran=myConnection.BeginTransaction();
					try
					{
						// A blank batch hits continue inside the try, so the finally block still
						// disposes its transaction.
						if(sqlstr.Trim()=="")continue;
						try
						{
							DbHelper.ExecuteNonQuery(CommandType.Text,sqlstr);
							navTran.Commit();
						}
						catch(Exception ex)
						{	
							navTran.Rollback();
							// Quotes become spaces, backslashes become slashes, and line breaks
							// become literal \r and \n text, so each message stays on one line.
							// Messages are joined with "<br>".
							string errstring=ex.Message.Replace("'"," ");
							errstring=errstring.Replace("\\","/");
							errstring=errstring.Replace("\r\n","\\r\\n");
							errstring=errstring.Replace("\r","\\r");
							errstring=errstring.Replace("\n","\\n");
							result+=errstring+"<br>";
						}
					}
					finally
					{
						if(navTran!=null)navTran.Dispose();
						
					}
					
				}
				myConnection.Close();
			}
			// An empty string means every batch ran without error, or that sql was empty.
			return result;
		}

		/// <summary>
		/// 取得数据库最大可用空间大小　若为－1表示不限大小
		/// </summary>
		/// <returns></returns>
		public long GetDbSpace()
		{
			string sqlstring="sp_helpdb "+BaseConfigs.GetDbPath;
			string dbsize="-1";
			// The second result set of sp_helpdb lists the files. maxsize is read from its first
			// row only, as either "Unlimited" or a number followed by " KB".
			dbsize=DbHelper.ExecuteDataset(CommandType.Text, sqlstring).Tables[1].Rows[0]["maxsize"].ToString().Replace(" KB","");
			if(dbsize=="Unlimited")
			{
				return -1;
			}
			else
			{
				// Converts KB to bytes. For example, "10240 KB" becomes 10485760.
				return long.Parse(dbsize)*1024;
			}
		}

		/// <summary>
		/// 取得数据库的实际大小
		/// </summary>
		/// <returns></returns>
		public  long GetDbSize()
		{
			// The sum of reserved pages covers heaps (indid 0), clustered indexes (1) and text
			// data (255), and is multiplied by the page size in bytes from master's spt_values.
			// The result is one row per table.
			string sqlstring="SELECT OBJECT_NAME(ID) AS TableName,SIZE = sum(reserved) * CONVERT(FLOAT, (SELECT LOW FROM MASTER.DBO.SPT_VALUES WHERE NUMBER = 1 AND TYPE = 'E')) FROM [sysindexes] WHERE [indid] IN (0,1,255) GROUP BY ID ORDER BY SIZE DESC";
			long dbsize=0;
			DataTable dt=DbHelper.ExecuteDataset(CommandType.Text, sqlstring).Tables[0];
			foreach(DataRow dr in dt.Rows)
			{
				// The per-table sizes are added up to give the total in bytes.
				dbsize+=long.Parse(dr["size"].ToString());
			}
			return dbsize;
		}
	

		/// <summary>
		/// 恢复数据库
		/// </summary>
		/// <param name="backupfile">文件名</param>
		/// <returns>失败信息 成功时返回空</returns>
		public string RestoreDatabase(string backupfile)
		{
			// Backups are read from the site's backup folder and extracted into cache/temp, both
			// mapped from the configured web path.
			string backuppath=Focus.Common.Utils.GetMapPath(Focus.Config.BaseConfigs.GetWebpath+"backup/");
			string temppath=Focus.Common.Utils.GetMapPath(Focus.Config.BaseConfigs.GetWebpath+"cache/temp/");

			if(System.IO.File.Exists(backuppath+backupfile)==false)
			{
				return "备份文件已不存在。";
			}

			string sqlserver="";
			string username="";
            string password = "";
			string dbname="";
			SQLDMO.SQLServer server=new SQLDMO.SQLServerClass();

			string connString=Focus.Config.BaseConfigs.GetDBConnectString;

			// The connection string is split on ';' and each key is matched by substring,
			// case-insensitively. The value is the segment after the first '=', trimmed. The first
			// matching test wins, so the order of the checks decides which field a part fills.
			foreach(string sss in connString.Split(';'))
			{
				if(sss.ToLower().IndexOf("data source")>=0 || sss.ToLower().IndexOf("server")>=0)
				{
					sqlserver=sss.Split('=')[1].Trim();
					continue;
				}
				if(sss.ToLower().IndexOf("user id")>=0 || sss.ToLower().IndexOf("uid")>=0)
				{
					username=sss.Split('=')[1].Trim();
					continue;
				}
				if(sss.ToLower().IndexOf("password")>=0 || sss.ToLower().IndexOf("pwd")>=0)
				{
					password=sss.Split('=')[1].Trim();
					continue;
				}
				if(sss.ToLower().IndexOf("initial catalog")>=0 || sss.ToLower().IndexOf("database")>=0)
				{
					dbname=sss.Split('=')[1].Trim();
					continue;
				}
			}

			try
			{
				if(System.IO.Directory.Exists(temppath)==false)
				{
					// The temp folder is created if missing, before the backup is extracted into
					// it.
					Focus.Common.Utils.CreateDir(temppath);
				}
				Focus.Common.Zips zip=new Zips();
				zip.UnZipFile((backuppath+backupfile),temppath);

				//防止有进程占用数据库
				server.Connect(sqlserver, username, password);
				// EnumProcesses(-1) lists all server sessions. SPID and DBNAME are found by column
				// name because the column position is not assumed.
				SQLDMO.QueryResults qr=server.EnumProcesses(-1);  

				int pidCol=-1, dbnameCol=-1;
				// SQLDMO result columns and rows are numbered from 1, which is why both loops
				// start at 1 and use <=.
				for(int i=1; i<= qr.Columns; i++)
				{
					string colname=qr.get_ColumnName(i);
					if(colname.ToUpper().Trim()=="SPID" )
					{
						pidCol=i;
					}
					else if(colname.ToUpper().Trim()=="DBNAME" )
					{
						dbnameCol=i;
					}
					if(pidCol!=-1 && dbnameCol!=-1) break;
				}
				for(int i=1; i<=qr.Rows; i++)
				{
					int pid= qr.GetColumnLong(i, pidCol);
					string db_name= qr.GetColumnString(i, dbnameCol);
					// Every session on the target database, compared ignoring case, is killed so
					// the restore can get exclusive use of it.
					if(db_name.ToUpper()==dbname.ToUpper()) server.KillProcess(pid);
				}

				//还原数据库
				SQLDMO.Restore res=new SQLDMO.RestoreClass();
				res.Action=SQLDMO.SQLDMO_RESTORE_TYPE.SQLDMORestore_Database;
				// The extracted file name comes from the archive name. For example,
				// "site.zip.config" becomes temppath + "site.bak".
				string backupfilename=temppath+backupfile.Replace(".zip.config","")+".bak";
				res.Files=backupfilename;
				res.Database = dbname;
				// ReplaceDatabase lets the restore overwrite the existing database of the same
				// name.
				res.ReplaceDatabase=true;
				res.SQLRestore(server);
				//还原前结束的连接还在连接池中, 丢掉它们
				SqlConnection.ClearAllPools();

				if(System.IO.File.Exists(temppath+backupfile.Replace(".zip.config","")+".bak"))
				{
					// The extracted .bak is deleted only after a successful restore. On failure it
					// stays in the temp folder.
					System.IO.File.Delete(temppath+backupfile.Replace(".zip.config","")+".bak");
				}

				// An empty string means success. Any exception is turned into its cleaned message
				// below.
				return string.Empty;
			}
			catch(Exception ex)
			{
				// Quotes become spaces, line feeds become spaces and backslashes become slashes,
				// so the message stays on one line.
				string errstring=ex.Message.Replace("'"," ");
				errstring=errstring.Replace("\n"," ");
				errstring=errstring.Replace("\\","/");
				return errstring;
			}
			finally 
			{
				// The server disconnect runs on every path after Connect, including failures. It
				// also runs if unzipping fails before Connect was called.
				server.DisConnect();
			}
		}
		#endregion
	}
}
