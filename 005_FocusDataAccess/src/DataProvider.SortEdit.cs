/*
 * Maintains a category table (the configured prefix plus "sorts") in an OLE DB database. It
 * updates a category and, when its parent changes, rebuilds its ancestor list, breadcrumb path,
 * layer and place in the order. It also adjusts counters, deletes a category with all its
 * descendants and their content in one transaction, and reads names and totals. Every method
 * builds SQL text with the prefix from BaseConfigs and runs it through DbHelper. The methods share
 * two column conventions: displayorder is one global sequence across all rows, shifted up to open
 * a slot and down to close one, and parentidlist is a comma-separated chain of ancestor ids that
 * the delete matches with LIKE.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using Focus.Common;
using Focus.Config;
using Focus.DataBase;
using Focus.Entity;

namespace Focus.Data.Access
{
	/// <summary>
	/// 数据逻辑基础类。
	/// </summary>
	public partial class DataProvider : IDataProvider
	{
		#region IDataProvider members

		/// <summary>
		/// 更新分类信息
		/// </summary>
		/// <param name="_sortinfo">分类信息</param>
		public void UpdateSort(SortInfo _sortinfo)
		{
			// Only Extname is read from the general config, for the breadcrumb links built further
			// down.
			GeneralConfigInfo gcinfo = GeneralConfigs.GetConfig();
			string strSql = "";
			// Loads the stored row so the current parent can be compared with the requested one.
			// If no category has this id, Rows[0] throws before anything is written.
			strSql = "SELECT TOP 1 *  FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [id]=" + _sortinfo.Id;
			DataRow _dr = DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0];

			//判断是否分类是否要改变父级
			if (_sortinfo.Parentid != 0)
			{
				// A nonzero Parentid places the category under another category, and the hierarchy
				// is rebuilt only when that parent differs from the stored one.
				if (Convert.ToInt32(_dr["parentid"].ToString()) != _sortinfo.Parentid)
				{
					// The new parent's row supplies the layer, display order, ancestor list,
					// breadcrumb, typeid and name used to derive the moved category's values.
					strSql = "SELECT TOP 1 *  FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [id]=" + _sortinfo.Parentid.ToString();
					DataRow _drp = DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0];

					// The old parent, read from the stored row, loses one child.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [subsortcount]=[subsortcount]-1 WHERE [id]=" + _dr["parentid"].ToString();
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql);

					// Opens the display slot directly after the new parent by pushing every row
					// from parent+1 upward. With the parent at 5, rows at 6, 7 and 8 become 7, 8
					// and 9, and the full update below writes 6 for this category. That update
					// must come after this shift, or the shift would push the category off its
					// slot.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [displayorder]=[displayorder]+1 WHERE [displayorder]>=" + Convert.ToString(Convert.ToInt32(_drp["displayorder"].ToString()) + 1);
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql);

					// The new parent gains one child, mirroring the decrement above.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [subsortcount]=[subsortcount]+1 WHERE [id]=" + _sortinfo.Parentid.ToString();
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql);

					// The ancestor chain is the parent's chain plus the parent's id. A parent 12
					// whose list is "0,3" gives "0,3,12".
					string parentidlist = _drp["parentidlist"].ToString().Trim() + "," + _sortinfo.Parentid.ToString();
					string pathlist = "";
					// The breadcrumb ends at the parent, not at this category. The parent's link
					// is appended after " >> ". Its href is the list page of the parent's type
					// without extension, then "-", the parent id, "." and the configured
					// extension. A list page "list.aspx", parent 12 and extension "html" give
					// "list-12.html".
					if (_drp["pathlist"].ToString() != "")
					{
						pathlist = _drp["pathlist"].ToString() + " >> <a href=\"" + Path.GetFileNameWithoutExtension(this.GetSortTypeListPage(int.Parse(_drp["typeid"].ToString()))) + "-" + _sortinfo.Parentid.ToString() + "." + gcinfo.Extname + "\" target=\"_top\">" + _drp["sortname"].ToString() + "</a>";
					}
					else
					{
						// A parent with an empty breadcrumb is treated as top level, so its link
						// alone starts the path.
						pathlist = "<a href=\"" + Path.GetFileNameWithoutExtension(this.GetSortTypeListPage(int.Parse(_drp["typeid"].ToString()))) + "-" + _sortinfo.Parentid.ToString() + "." + gcinfo.Extname + "\" target=\"_top\">" + _drp["sortname"].ToString() + "</a>";
					}

					// OLE DB binds these parameters by position, not by name, so the array order
					// must match the order of the @ placeholders in the statement below. Layer and
					// display order are the parent's values plus one, which puts the category into
					// the slot opened above.
					DbParameter[] parms = {
					DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer,4, _sortinfo.Typeid),
					DbHelper.MakeInParam("@parentid", (DbType)OleDbType.Integer,4, _sortinfo.Parentid),
					DbHelper.MakeInParam("@parentidlist", (DbType)OleDbType.VarChar,255, parentidlist),
					DbHelper.MakeInParam("@pathlist", (DbType)OleDbType.VarChar,255,pathlist),
                    DbHelper.MakeInParam("@sortname", (DbType)OleDbType.VarChar,50, _sortinfo.Sortname),
					DbHelper.MakeInParam("@layer", (DbType)OleDbType.SmallInt,2, Convert.ToInt32(_drp["layer"].ToString()) + 1),
					DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer,4, Convert.ToInt32(_drp["displayorder"].ToString().Trim())+1),
					
					DbHelper.MakeInParam("@disablewatermark",(DbType)OleDbType.SmallInt,2, _sortinfo.Disablewatermark),
					DbHelper.MakeInParam("@groupflag",(DbType)OleDbType.VarChar,255, _sortinfo.Groupflag),
					DbHelper.MakeInParam("@otherurl", (DbType)OleDbType.VarChar,255, _sortinfo.Otherurl),
					DbHelper.MakeInParam("@navurl", (DbType)OleDbType.VarChar,255, _sortinfo.Navurl),
					DbHelper.MakeInParam("@pagesize", (DbType)OleDbType.Integer,4, _sortinfo.Pagesize),


					DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar,255, _sortinfo.Img),
					DbHelper.MakeInParam("@system", (DbType)OleDbType.SmallInt,2, _sortinfo.System),
					DbHelper.MakeInParam("@properties", (DbType)OleDbType.SmallInt,2, _sortinfo.Properties),
					DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar,50,_sortinfo.Attachments),
					DbHelper.MakeInParam("@hidden", (DbType)OleDbType.SmallInt,2, _sortinfo.Hidden),
					
					DbHelper.MakeInParam("@decomposition", (DbType)OleDbType.SmallInt,2, _sortinfo.Decomposition),
					DbHelper.MakeInParam("@allowcomment",(DbType)OleDbType.SmallInt,2, _sortinfo.Allowcomment),
					
					DbHelper.MakeInParam("@updatetime",(DbType)OleDbType.DBTimeStamp,8,_sortinfo.Updatetime),
					DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, _sortinfo.Id)
					

				};

					// Writes the editable fields together with all rebuilt hierarchy columns in a
					// single statement keyed by id.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [typeid]=@typeid,[parentid]=@parentid,[parentidlist]=@parentidlist,[pathlist]=@pathlist,[sortname]=@sortname,[layer]=@layer,[displayorder]=@displayorder,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id";
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
				}
				else
				{
					// The parent is unchanged, so parentid, parentidlist, pathlist, layer and
					// displayorder are left as stored. Only the editable fields are bound, in the
					// same order as the placeholders in the statement below.
					DbParameter[] parms = {

					DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer,4, _sortinfo.Typeid),
					DbHelper.MakeInParam("@sortname", (DbType)OleDbType.VarChar,50, _sortinfo.Sortname),

					DbHelper.MakeInParam("@disablewatermark",(DbType)OleDbType.SmallInt,2, _sortinfo.Disablewatermark),
					DbHelper.MakeInParam("@groupflag",(DbType)OleDbType.VarChar,255, _sortinfo.Groupflag),
					DbHelper.MakeInParam("@otherurl", (DbType)OleDbType.VarChar,255, _sortinfo.Otherurl),
					DbHelper.MakeInParam("@navurl", (DbType)OleDbType.VarChar,255, _sortinfo.Navurl),
					DbHelper.MakeInParam("@pagesize", (DbType)OleDbType.Integer,4, _sortinfo.Pagesize),


					DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar,255, _sortinfo.Img),
					DbHelper.MakeInParam("@system", (DbType)OleDbType.SmallInt,2, _sortinfo.System),
					DbHelper.MakeInParam("@properties", (DbType)OleDbType.SmallInt,2, _sortinfo.Properties),
					DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar,50,_sortinfo.Attachments),
					DbHelper.MakeInParam("@hidden", (DbType)OleDbType.SmallInt,2, _sortinfo.Hidden),
					
					DbHelper.MakeInParam("@decomposition", (DbType)OleDbType.SmallInt,2, _sortinfo.Decomposition),
					DbHelper.MakeInParam("@allowcomment", (DbType)OleDbType.SmallInt,2, _sortinfo.Allowcomment),
					
					DbHelper.MakeInParam("@updatetime",(DbType)OleDbType.DBTimeStamp,8,_sortinfo.Updatetime),
					DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, _sortinfo.Id)
				};
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [typeid]=@typeid,[sortname]=@sortname,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id";
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);

				}
			}
			else
			{
				// A Parentid of 0 moves the category to top level, and this happens only when it
				// was not already at top level.
				if (Convert.ToInt32(_dr["parentid"].ToString()) != _sortinfo.Parentid)
				{
					// The old parent loses one child, as in the branch that moves to a new parent.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [subsortcount]=[subsortcount]-1 WHERE [id]=" + _dr["parentid"].ToString();
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql);

					// Top-level values are fixed: parent 0, ancestor list "0", an empty breadcrumb
					// and layer 0. The display order comes from GetSortMaxDisplayOrder, and no
					// slot is opened, so other rows keep their order. No parent is incremented on
					// this path.
					DbParameter[] parms = {

						DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer,4, _sortinfo.Typeid),
						DbHelper.MakeInParam("@parentid", (DbType)OleDbType.Integer,4, 0),
						DbHelper.MakeInParam("@parentidlist", (DbType)OleDbType.VarChar,255, "0"),
						DbHelper.MakeInParam("@pathlist", (DbType)OleDbType.VarChar,255,""),
						DbHelper.MakeInParam("@sortname", (DbType)OleDbType.VarChar,50, _sortinfo.Sortname),
						DbHelper.MakeInParam("@layer", (DbType)OleDbType.SmallInt,2, 0),
						DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer,4, this.GetSortMaxDisplayOrder()),
					
						DbHelper.MakeInParam("@disablewatermark",(DbType)OleDbType.SmallInt,2, _sortinfo.Disablewatermark),
						DbHelper.MakeInParam("@groupflag",(DbType)OleDbType.VarChar,255, _sortinfo.Groupflag),
						DbHelper.MakeInParam("@otherurl", (DbType)OleDbType.VarChar,255, _sortinfo.Otherurl),
						DbHelper.MakeInParam("@navurl", (DbType)OleDbType.VarChar,255, _sortinfo.Navurl),
						DbHelper.MakeInParam("@pagesize", (DbType)OleDbType.Integer,4, _sortinfo.Pagesize),

						DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar,255, _sortinfo.Img),
						DbHelper.MakeInParam("@system", (DbType)OleDbType.SmallInt,2, _sortinfo.System),
						DbHelper.MakeInParam("@properties", (DbType)OleDbType.SmallInt,2, _sortinfo.Properties),
						DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar,50,_sortinfo.Attachments),
						DbHelper.MakeInParam("@hidden", (DbType)OleDbType.SmallInt,2, _sortinfo.Hidden),
					
						DbHelper.MakeInParam("@decomposition", (DbType)OleDbType.SmallInt,2, _sortinfo.Decomposition),
						DbHelper.MakeInParam("@allowcomment", (DbType)OleDbType.SmallInt,2, _sortinfo.Allowcomment),
					
						DbHelper.MakeInParam("@updatetime",(DbType)OleDbType.DBTimeStamp,8,_sortinfo.Updatetime),
						DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, _sortinfo.Id)
					

				};

					// Same full statement and placeholder order as the move under a new parent,
					// with the top-level values bound.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [typeid]=@typeid,[parentid]=@parentid,[parentidlist]=@parentidlist,[pathlist]=@pathlist,[sortname]=@sortname,[layer]=@layer,[displayorder]=@displayorder,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id";
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);

				}
				else
				{
					// Stays at top level, so only the editable fields are written, as in the
					// same-parent case above.
					DbParameter[] parms = {

					DbHelper.MakeInParam("@typeid", (DbType)OleDbType.Integer,4, _sortinfo.Typeid),
					DbHelper.MakeInParam("@sortname", (DbType)OleDbType.VarChar,50, _sortinfo.Sortname),

					DbHelper.MakeInParam("@disablewatermark",(DbType)OleDbType.SmallInt,2, _sortinfo.Disablewatermark),
					DbHelper.MakeInParam("@groupflag",(DbType)OleDbType.VarChar,255, _sortinfo.Groupflag),
					DbHelper.MakeInParam("@otherurl", (DbType)OleDbType.VarChar,255, _sortinfo.Otherurl),
					DbHelper.MakeInParam("@navurl", (DbType)OleDbType.VarChar,255, _sortinfo.Navurl),
					DbHelper.MakeInParam("@pagesize", (DbType)OleDbType.Integer,4, _sortinfo.Pagesize),


					DbHelper.MakeInParam("@img", (DbType)OleDbType.VarChar,255, _sortinfo.Img),
					DbHelper.MakeInParam("@system", (DbType)OleDbType.SmallInt,2, _sortinfo.System),
					DbHelper.MakeInParam("@properties", (DbType)OleDbType.SmallInt,2, _sortinfo.Properties),
					DbHelper.MakeInParam("@attachments", (DbType)OleDbType.VarChar,50,_sortinfo.Attachments),
					DbHelper.MakeInParam("@hidden", (DbType)OleDbType.SmallInt,2, _sortinfo.Hidden),
					
					DbHelper.MakeInParam("@decomposition", (DbType)OleDbType.SmallInt,2, _sortinfo.Decomposition),
					DbHelper.MakeInParam("@allowcomment", (DbType)OleDbType.SmallInt,2, _sortinfo.Allowcomment),
					
					DbHelper.MakeInParam("@updatetime",(DbType)OleDbType.DBTimeStamp,8,_sortinfo.Updatetime),
					DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4, _sortinfo.Id)

				};
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [typeid]=@typeid,[sortname]=@sortname,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id";
					DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);

				}
			}
		}



		/// <summary>
		/// 添加分类统计数
		/// </summary>
		/// <param name="sortid"></param>
		/// <param name="values"></param>
		public void UpdateSortCounts(int sortid, int values)
		{
			// The value is added to the stored count, so a negative value lowers it. For example,
			// counts 10 with values -3 gives 7.
			DbParameter[] parms = {
                DbHelper.MakeInParam("@values", (DbType)OleDbType.Integer,4,values),
	            DbHelper.MakeInParam("@sortid", (DbType)OleDbType.Integer,4,sortid)
				};

			string strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [counts]=[counts]+@values WHERE [id]=@sortid";
			DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);

		}



		/// <summary>
		/// 设置分类层级关系
		/// </summary>
		/// <param name="layer"></param>
		/// <param name="id"></param>
		public void SetSortlayer(int layer, string parentidlist, int id)
		{
			// Layer and ancestor list are written by two separate statements, each with its own
			// array whose order matches that statement's placeholders. The list parameter is sized
			// 1000.
			DbParameter[] parms1 = {
                DbHelper.MakeInParam("@layer", (DbType)OleDbType.SmallInt,2,layer),
                DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4,id)
				};

			DbParameter[] parms2 = {
                DbHelper.MakeInParam("@parentidlist", (DbType)OleDbType.VarChar,1000,parentidlist),
				DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4,id)
				};
			string strSql1 = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [layer]=@layer WHERE [id]=@id";
			string strSql2 = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [parentidlist]=@parentidlist WHERE [id]=@id";

			DbHelper.ExecuteNonQuery(CommandType.Text, strSql1, parms1);
			DbHelper.ExecuteNonQuery(CommandType.Text, strSql2, parms2);
		}

		/// <summary>
		/// 更新分类子分类数
		/// </summary>
		/// <param name="id"></param>
		public void UpdateSubSortCount(int id)
		{
			// Adds exactly one child to the count. The two-argument overload below replaces the
			// count with a given value instead.
			string strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [subsortcount]=[subsortcount]+1  WHERE [id]=" + id.ToString();
			DbHelper.ExecuteNonQuery(CommandType.Text, strSql);
		}

		/// <summary>
		/// 更新分类信息中的子分类数
		/// </summary>
		/// <param name="subsortcount"></param>
		/// <param name="id"></param>
		public void UpdateSubSortCount(int subsortcount, int id)
		{
			// Sets the child count to an absolute value rather than adjusting it.
			DbParameter[] parms = {
                DbHelper.MakeInParam("@subsortcount", (DbType)OleDbType.Integer,4,subsortcount),
                DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4,id)
			};

			string strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [subsortcount]=@subsortcount WHERE [id]=@id";
			DbHelper.ExecuteDataset(CommandType.Text, strSql, parms);
		}

		/// <summary>
		/// 更新排序码
		/// </summary>
		/// <param name="displayorder"></param>
		/// <param name="id"></param>
		public void UpdateDisplayorderInSortById(int displayorder, int id)
		{
			// Writes one row's display order directly and shifts no other rows, so keeping the
			// sequence free of duplicates is up to the caller.
			DbParameter[] parms = {
                DbHelper.MakeInParam("@displayorder", (DbType)OleDbType.Integer,4,displayorder),
                DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4,id)
			};
			string strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [displayorder]=@displayorder WHERE [id]=@id";
			DbHelper.ExecuteDataset(CommandType.Text, strSql, parms);
		}

		/// <summary>
		/// 更新多条分类排序码
		/// </summary>
		/// <param name="minDisplayOrder"></param>
		public void UpdateSortDisplayOrder(int minDisplayOrder)
		{
			// The strict ">" leaves the row at minDisplayOrder in place and frees
			// minDisplayOrder+1. With 4, rows at 5 and 6 become 6 and 7, leaving 5 open.
			string strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [displayorder]=[displayorder]+1  WHERE [displayorder]>" + minDisplayOrder.ToString();
			DbHelper.ExecuteNonQuery(CommandType.Text, strSql);
		}

		/// <summary>
		/// 更新分类中的pathlist
		/// </summary>
		/// <param name="pathlist"></param>
		/// <param name="id"></param>
		public void UpdateSortPathList(string pathlist, int id)
		{
			// Replaces the stored breadcrumb HTML for one category. The breadcrumbs of its
			// descendants are not touched here.
			DbParameter[] parms = {
                DbHelper.MakeInParam("@pathlist", (DbType)OleDbType.VarChar,3000,pathlist),
                DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer,4,id)
			};

			string strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [pathlist]=@pathlist  WHERE [id]=@id";
			DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
		}

		/// <summary>
		/// 删除分类
		/// </summary>
		/// <param name="id"></param>
		public void DeleteSortById(string id)
		{
			// A non-numeric id becomes 0 through the default passed to StrToInt.
			int sortid = Utils.StrToInt(id, 0);

			// The connection is opened here so that every statement can run on the one transaction
			// below, and all deletes and counter changes commit or roll back together.
			OleDbConnection conn = new OleDbConnection(DbHelper.ConnectionString);
			conn.Open();

			using (OleDbTransaction trans = conn.BeginTransaction())
			{
				try
				{

					string strSql = "SELECT TOP 1 * FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [id]=" + sortid;
					// The category's row is read inside the transaction for its display order and
					// parent. A missing row throws here and ends in the rollback.
					DataRow dr = DbHelper.ExecuteDataset(trans, CommandType.Text, strSql).Tables[0].Rows[0];

					// Closes the gap the deleted row leaves in the global order. Deleting the row
					// at 6 moves rows at 7 and 8 down to 6 and 7.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [displayorder]=[displayorder]-1 WHERE " +
						" [displayorder]>" + dr["displayorder"].ToString();
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					// The deleted category's parent loses one child.
					strSql = "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [subsortcount]=[subsortcount]-1 WHERE " +
						" [id]=" + dr["parentid"].ToString();
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);


					// Content of the descendants (direct children by parentid, deeper levels by
					// their parentidlist) is removed through a subquery on sorts. This has to run
					// before the descendant category rows are deleted at the end, or the subquery
					// would find none.
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "news] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					// Wrapping parentidlist in commas makes LIKE match whole ids only. For id 3,
					// ",0,3,12," contains ",3," but ",0,13," does not.
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					// The category's own content is removed separately, because the subquery above
					// finds only its descendants.
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "news] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					// The same pair of deletes, descendants first and then the category itself,
					// repeats for every content table keyed by sortid. A new table of that kind
					// needs its own pair, placed before the sorts rows are deleted.
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "products] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "products] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);


					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "jobs] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "links] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "links] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "liuyans] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "liuyans] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "advertisements] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "advertisements] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "instr] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "instr] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "downloads] WHERE [sortid] IN(SELECT [id] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%')";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "downloads] WHERE [sortid]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					// The descendants go before the category itself, so that no grandchild is
					// left behind under a deleted parent.
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [parentid]=" + sortid + " OR ','+[parentidlist]+',' LIKE '%," + sortid + ",%'";
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);
					// The category row itself goes last, after its content and its descendants.
					strSql = "DELETE  FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE [id]=" + sortid;
					DbHelper.ExecuteNonQuery(trans, CommandType.Text, strSql);

					// The commit is reached only if every statement above succeeded.
					trans.Commit();
				}
				catch
				{
					// Any exception, including the missing row, undoes all changes. It is not
					// rethrown, so the method returns normally whether or not anything was
					// deleted.
					trans.Rollback();
				}

			}
			// The transaction has already been disposed by the using block, and the connection is
			// closed after it.
			conn.Close();
		}




		/// <summary>
		/// 获取分类名称
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public string GetSortName(int id)
		{
			DbParameter parms = DbHelper.MakeInParam("@id", (DbType)OleDbType.Integer, 4, id);

			string strSql = "SELECT TOP 1 [sortname] FROM [" + BaseConfigs.GetTablePrefix + "sorts] WHERE " +
				" [id]=@id";
			// Returns the first column of the single row. Rows[0] throws if no category has this
			// id.
			return DbHelper.ExecuteDataset(CommandType.Text, strSql, parms).Tables[0].Rows[0][0].ToString();
		}



		/// <summary>
		/// 取得栏目统计数中最大值
		/// </summary>
		/// <returns>栏目统计数中最大值</returns>
		public int GetSortMaxCounts()
		{
			string strSql = "SELECT MAX(counts) FROM [" + BaseConfigs.GetTablePrefix + "sorts]";
			// MAX over every row, converted by Utils.StrToInt with 0 as the default it is given.
			return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0], 0);
		}

		/// <summary>
		/// 计算栏目的内容总数
		/// </summary>
		/// <returns>栏目的内容总数</returns>
		public int GetSumSortCounts()
		{
			string strSql = "SELECT SUM(counts) FROM [" + BaseConfigs.GetTablePrefix + "sorts]";
			// Sums counts over all rows. On an empty table SUM yields NULL, which ToString turns
			// into an empty string before it reaches StrToInt with the default 0.
			return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, strSql).Tables[0].Rows[0][0].ToString(), 0);
		}
		#endregion
	}
}
