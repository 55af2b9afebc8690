/*
 * Reads and writes product rows, sort-type rows and sort rows in an OLE DB database. Each table
 * name carries the prefix from BaseConfigs.GetTablePrefix. Single-value lookups run a
 * parameterized query through DbHelper.ExecuteDataset and return the first cell of the first row,
 * while writes go through DbHelper.ExecuteNonQuery. GetProductRecordCount and GetProductList
 * accept the same raw WHERE fragment, so a caller can count the matching products and then page
 * through that same set. ProductBindStr and GetSortTypeListStr only build SQL text and leave
 * running it to the caller.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using Microsoft.VisualBasic;
using Focus.Entity;
using Focus.Common;
using Focus.DataBase;
using Focus.Config;
namespace Focus.Data.Access
{
	/// <summary>
	/// 数据访问类
	/// </summary>
	public partial class DataProvider: IDataProvider
	{
		/// <summary>
		/// Returns the sortid of product id by converting the cell text with Utils.StrToInt,
		/// passing 0 as the second argument; when no row matches, indexing Rows[0] on the empty
		/// table throws instead of returning a value.
		/// </summary>
		public int GetProductSortid(int id)
		{
			DbParameter parms=DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4,id);
			var sqlText="SELECT TOP 1 [sortid] FROM [{0}products] WHERE  [id]=@id";
			// The {0} placeholder takes the configured prefix, so a prefix of "f_" makes the query
			// read from [f_products].
			sqlText=string.Format(sqlText,BaseConfigs.GetTablePrefix);
			return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text,sqlText,parms).Tables[0].Rows[0][0].ToString(),0);
		}
		public string GetProductName(int pid)
		{
			DbParameter parms=DbHelper.MakeInParam("@pid", (DbType)OleDbType.Integer,4,pid);
			var sqlText = "SELECT TOP 1 [productname] FROM [{0}products] WHERE [id]=@pid";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			// A NULL productname comes back as an empty string, because DBNull.ToString returns
			// empty; a missing row throws at Rows[0].
			return DbHelper.ExecuteDataset(CommandType.Text,sqlText,parms).Tables[0].Rows[0][0].ToString();
		}
		public string GetProductAttachments(int pid)
		{
			DbParameter parms=DbHelper.MakeInParam("@pid", (DbType)OleDbType.Integer,4,pid);
			var sqlText = "SELECT TOP 1 [attachments] FROM [{0}products] WHERE [id]=@pid";
			sqlText = string.Format(sqlText,BaseConfigs.GetTablePrefix);
			// Gives the attachments text of one product in the same way as GetProductName, so a
			// NULL column yields an empty string.
			return DbHelper.ExecuteDataset(CommandType.Text,sqlText,parms).Tables[0].Rows[0][0].ToString();
		}
		public int GetProductRecordCount(string condition)
		{
			// An empty condition is replaced by an always-true id>0 test, so the text after "AND"
			// is still a valid term; callers pass a bare fragment without a leading AND.
			if(condition=="")
			{
				condition=string.Format("[{0}products].[id]>0",BaseConfigs.GetTablePrefix);
			}
			// Only rows with state>0 are counted, and GetProductList applies the same filter, so
			// the count matches the rows the pages can show.
			var sqlText = "SELECT COUNT([id]) FROM [{0}products] WHERE [{0}products].[state]>0 AND {1}";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix, condition);
			// COUNT returns exactly one row even when nothing matches, so Rows[0][0] is safe to
			// read here, and it yields 0 in that case.
			return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text,sqlText).Tables[0].Rows[0][0].ToString());
		}
		public IDataReader GetProductList(int pagesize,int currentpage,string condition)
		{
			// The number of rows on earlier pages; with pagesize 20 and currentpage 3, startindex
			// is 40.
			var startindex = (currentpage-1)*pagesize;
			if(condition=="")
			{
				condition=string.Format("[{0}products].[id]>0",BaseConfigs.GetTablePrefix);
			}
			string sqlText;
			// Only page 1 takes the plain TOP form; every other value of currentpage goes through
			// the skip query below.
			if(currentpage==1)
			{
				sqlText="SELECT TOP {1} [{0}products].[id],[{0}products].[uid],[{0}products].[sortid],[{0}products].[typeid],[{0}products].[productname],[{0}products].[keywords],[{0}products].[prouctno],[{0}products].[otherurl],[{0}products].[abstract],[{0}products].[orders],[{0}products].[img],[{0}products].[postdatetime],[{0}products].[preprice],[{0}products].[nowprice],[{0}products].[views],[{0}products].[isrec],[{0}products].[isindex],[{0}products].[state],[{0}products].[attachments],[{0}infotype].[typename] FROM [{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid]  WHERE [{0}products].[state]>0 AND {2}  Order by [{0}products].[id] DESC";
				sqlText=string.Format(sqlText,BaseConfigs.GetTablePrefix,pagesize.ToString(),condition);
			}
			else
			{
				// The inner query takes the first startindex ids in descending order, and the
				// outer query takes the next pagesize rows whose id lies below the smallest of
				// those. For pagesize 20 and page 3, the inner query returns 40 ids, and the outer
				// one returns the 20 rows just below the 40th, which are rows 41 to 60. The
				// condition appears in both queries, so the skipped rows and the returned rows
				// come from one filtered set.
				sqlText="SELECT TOP {1} [{0}products].[id],[{0}products].[uid],[{0}products].[sortid],[{0}products].[typeid],[{0}products].[productname],[{0}products].[keywords],[{0}products].[prouctno],[{0}products].[otherurl],[{0}products].[abstract],[{0}products].[orders],[{0}products].[img],[{0}products].[postdatetime],[{0}products].[preprice],[{0}products].[nowprice],[{0}products].[views],[{0}products].[isrec],[{0}products].[isindex],[{0}products].[state],[{0}products].[attachments],[{0}infotype].[typename] FROM [{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid] WHERE [{0}products].[id] < (SELECT min([id])  FROM (SELECT TOP {2} [id] FROM [{0}products] WHERE [{0}products].[state]>0 AND {3} ORDER BY [id] DESC) AS tblTmp ) AND [{0}products].[state]>0 AND {3} ORDER BY [{0}products].[id] DESC";
				sqlText=string.Format(sqlText,BaseConfigs.GetTablePrefix,pagesize.ToString(),startindex.ToString(),condition);
			}
			// The reader is handed back open, and the caller reads it and then disposes it.
			return DbHelper.ExecuteReader(CommandType.Text,sqlText);
		}
		public string ProductBindStr(int sortid)
		{
			// Returns query text only. The sortid is formatted into the string as an integer.
			// Parenthesizing the first join lets the second LEFT JOIN chain onto its result. Rows
			// sort by state ascending, then newest id first.
			var sqlText = "SELECT [{0}products].*,[{0}infotype].[typename],[{0}users].[username] FROM ([{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}products].[uid] WHERE [{0}products].[sortid]={1} ORDER BY [{0}products].[state] ASC,[{0}products].[id] DESC";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix,sortid.ToString());
			return sqlText;
		}
		public string ProductBindStr(int sortid,int uid)
		{
			// Same query as the single-argument overload, with an added filter on the owning uid.
			var sqlText = "SELECT [{0}products].*,[{0}infotype].[typename],[{0}users].[username] FROM ([{0}products] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}products].[typeid]) LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}products].[uid] WHERE [{0}products].[sortid]={1}  AND [{0}products].[uid]={2} ORDER BY [{0}products].[state] ASC, [{0}products].[id] DESC";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix,sortid.ToString(),uid.ToString());
			return sqlText;
		}
		public string GetSortTypeListStr()
		{
			// Returns unexecuted SQL that selects every sort type, with no ORDER BY.
			var sqlText = "SELECT [id],[typename],[managepage],[listpage],[viewpage] FROM [{0}sorttype]";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			return sqlText;
		}
		public void AddSortType(string typename,string managepage,string listpage,string viewpage)
		{
			// OLE DB binds parameters by position rather than by name, so this array must keep the
			// order of the placeholders in the VALUES list.
			DbParameter[] parms={
									DbHelper.MakeInParam("@typename",(DbType)OleDbType.VarChar,50,typename),
									DbHelper.MakeInParam("@managepage",(DbType)OleDbType.VarChar,100,managepage),
									DbHelper.MakeInParam("@listpage",(DbType)OleDbType.VarChar,100,listpage),
									DbHelper.MakeInParam("@viewpage",(DbType)OleDbType.VarChar,100,viewpage)
							};

			var sqlText = "INSERT INTO [{0}sorttype] ([typename],[managepage],[listpage],[viewpage]) VALUES (@typename,@managepage,@listpage,@viewpage)";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlText,parms);
		}
		public bool IsSystemSortType(int id)
		{
			DbParameter parms = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
			// A sort type counts as a system type when its system column equals 1, and the method
			// returns true if any such row exists for id.
			var sqlText = "SELECT TOP 1 * FROM [{0}sorttype] WHERE [system]=1 AND [id]=@id";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			return DbHelper.ExecuteDataset(CommandType.Text, sqlText, parms).Tables[0].Rows.Count>0;
		}
		/// <summary>
		/// 删除类别
		/// </summary>
		public void DeleteSortType(int id)
		{
			// Deletes unconditionally, and IsSystemSortType is a separate call, so a caller that
			// must protect system types checks it first.
			DbParameter parms = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
			var sqlText = "DELETE FROM [{0}sorttype] WHERE [id]=@id";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text, sqlText, parms);
		}

		public void UpdateSortType(string typename,string managepage,string listpage,string viewpage,int typeid)
		{
			// @typeid comes last because, under positional binding, it must match the WHERE
			// placeholder, which follows the four SET placeholders.
			DbParameter[] parms = {
				DbHelper.MakeInParam("@typename",(DbType)OleDbType.VarChar,50,typename),
				DbHelper.MakeInParam("@managepage",(DbType)OleDbType.VarChar,100,managepage),
				DbHelper.MakeInParam("@listpage",(DbType)OleDbType.VarChar,100,listpage),
				DbHelper.MakeInParam("@viewpage",(DbType)OleDbType.VarChar,100,viewpage),
				DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,typeid)
			};
			var sqlText = "UPDATE [{0}sorttype] SET [typename]=@typename ,[managepage]=@managepage,[listpage]=@listpage,[viewpage]=@viewpage Where [id]=@typeid";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			DbHelper.ExecuteNonQuery(CommandType.Text,sqlText,parms);
		}
		public string GetSortTypeListPage(int id)
		{
			DbParameter parms = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);
			var sqlText = "SELECT TOP 1 [listpage] FROM [{0}sorttype] WHERE  [id]=@id";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			// Returns the listpage value of sort type id, and throws at Rows[0] when the id does
			// not exist.
			return DbHelper.ExecuteDataset(CommandType.Text,sqlText,parms).Tables[0].Rows[0][0].ToString();
		}
		/// <summary>
		/// 添加类别
		/// </summary>
		public int AddSort(SortInfo _sortinfo)
		{
			// There are 22 parameters, and they must follow the column order of the INSERT
			// statement below, since binding is positional. The text lengths (50 or 255) and the
			// SmallInt flags set the declared sizes.
			DbParameter[] parms={
									DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,_sortinfo.Typeid),
									DbHelper.MakeInParam("@parentid",(DbType)OleDbType.Integer,4,_sortinfo.Parentid),
									DbHelper.MakeInParam("@parentidlist",(DbType)OleDbType.VarChar,255,_sortinfo.Parentidlist),
									DbHelper.MakeInParam("@pathlist",(DbType)OleDbType.VarChar,255,_sortinfo.Pathlist),
									DbHelper.MakeInParam("@sortname",(DbType)OleDbType.VarChar,50,_sortinfo.Sortname),
									DbHelper.MakeInParam("@layer",(DbType)OleDbType.SmallInt,2,_sortinfo.Layer),
									DbHelper.MakeInParam("@subsortcount",(DbType)OleDbType.Integer,4,_sortinfo.Subsortcount),
									DbHelper.MakeInParam("@displayorder",(DbType)OleDbType.Integer,4,_sortinfo.Displayorder),
									DbHelper.MakeInParam("@disablewatermark",(DbType)OleDbType.SmallInt,2,_sortinfo.Disablewatermark),
									DbHelper.MakeInParam("@groupflag",(DbType)OleDbType.VarChar,255,_sortinfo.Groupflag),
									DbHelper.MakeInParam("@otherurl",(DbType)OleDbType.VarChar,255,_sortinfo.Otherurl),
									DbHelper.MakeInParam("@navurl",(DbType)OleDbType.VarChar,255,_sortinfo.Navurl),
									DbHelper.MakeInParam("@pagesize",(DbType)OleDbType.Integer,4,_sortinfo.Pagesize),
									DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar,255,_sortinfo.Img),
									DbHelper.MakeInParam("@system",(DbType)OleDbType.SmallInt,2,_sortinfo.System),
									DbHelper.MakeInParam("@properties",(DbType)OleDbType.SmallInt,2,_sortinfo.Properties),
									DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,50,_sortinfo.Attachments),
									DbHelper.MakeInParam("@hidden", (DbType)OleDbType.SmallInt, 2, _sortinfo.Hidden),
                                    DbHelper.MakeInParam("@decomposition", (DbType)OleDbType.SmallInt, 2, _sortinfo.Decomposition),
                                    DbHelper.MakeInParam("@allowcomment", (DbType)OleDbType.SmallInt, 2, _sortinfo.Allowcomment),
                                    DbHelper.MakeInParam("@postdatetime",(DbType)OleDbType.DBTimeStamp,8,_sortinfo.Postdatetime),
									DbHelper.MakeInParam("@updatetime",(DbType)OleDbType.DBTimeStamp,8,_sortinfo.Updatetime)
							};
			var sqlText = "INSERT INTO [{0}sorts]([typeid],[parentid],[parentidlist],[pathlist],[sortname],[layer],[subsortcount],[displayorder],[disablewatermark],[groupflag],[otherurl],[navurl],[pagesize],[img],[system],[properties],[attachments],[hidden],[decomposition],[allowcomment],[postdatetime],[updatetime])VALUES(@typeid,@parentid,@parentidlist,@pathlist,@sortname,@layer,@subsortcount,@displayorder,@disablewatermark,@groupflag,@otherurl,@navurl,@pagesize,@img,@system,@properties,@attachments,@hidden,@decomposition,@allowcomment,@postdatetime,@updatetime)";
			sqlText = string.Format(sqlText, BaseConfigs.GetTablePrefix);
			// An out argument must be assigned by the method it is passed to, so the -1 is always
			// replaced by whatever this ExecuteNonQuery overload writes, and that value is
			// returned as the result of AddSort.
			int returnid=-1;
			DbHelper.ExecuteNonQuery(out returnid,CommandType.Text, sqlText, parms);
			return returnid;
		}
	}
}
