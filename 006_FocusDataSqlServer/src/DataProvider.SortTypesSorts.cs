/*
 * Runs SQL Server statements against the statistics, sorttype and sorts tables, with each table
 * name built from BaseConfigs.GetTablePrefix. Most methods build one command text, bind their
 * inputs through DbHelper.MakeInParam and pass both to DbHelper, so they keep no state of their
 * own between calls. UpdateSort is the one multi-step path. It reads the current sort row and,
 * when the parent changes, the new parent row. It then adjusts subsortcount on the old and new
 * parents, shifts displayorder to free a slot, and calls GetSortTypeListPage to build the link
 * text stored in pathlist. Each statement is issued separately, and none of these methods opens a
 * transaction.
 */
using Focus.DataBase;
using Focus.Entity;
using Focus.Config;
using Focus.Common;
using System;
using System.Text;
using System.Data;
using System.Data.Common;
using System.IO;

namespace Focus.Data.SqlServer
{
    public partial class DataProvider : IDataProvider
    {
        /// <summary>
        /// Sets one named column of the statistics table to an integer and returns what
        /// DbHelper.ExecuteNonQuery returns. The statement has no WHERE clause, so it writes that
        /// column on every row in the table.
        /// </summary>
        public int UpdateStatistics(string param, int intValue)
        {
            StringBuilder strSql = new StringBuilder();
            // A null param throws NullReferenceException here. With an empty param nothing is
            // appended, so the command text handed to ExecuteNonQuery is an empty string, and the
            // outcome rests with DbHelper.
            if (!param.Equals(""))
            {
                // The column name is not bound as a parameter. It is wrapped by QuoteColumnName,
                // while the integer value is appended as literal text.
                strSql.Append("UPDATE [" + BaseConfigs.GetTablePrefix + "statistics] SET ");
                strSql.Append(QuoteColumnName(param));
                strSql.Append(" = ");
                strSql.Append(intValue);
            }
            // The command runs even when the builder is empty.
            return DbHelper.ExecuteNonQuery(CommandType.Text, strSql.ToString());
        }
        /// <summary>
        /// Same as the integer overload, but the value travels as an NVarChar(255) parameter rather
        /// than as literal text. Like that overload, it has no WHERE clause and so affects every
        /// row.
        /// </summary>
        public int UpdateStatistics(string param, string strValue)
        {
            StringBuilder strSql = new StringBuilder();
            if (!param.Equals(""))
            {
                strSql.Append("UPDATE [" + BaseConfigs.GetTablePrefix + "statistics] SET ");
                strSql.Append(QuoteColumnName(param));
                strSql.Append(" = @strValue");
            }
            // The parameter object is built even when param is empty and no statement text was
            // produced.
            DbParameter _param = DbHelper.MakeInParam("@strValue", (DbType)SqlDbType.NVarChar, 255, strValue);
            return DbHelper.ExecuteNonQuery(CommandType.Text, strSql.ToString(), _param);
        }
        /// <summary>
        /// Wraps a column name in square brackets for T-SQL. Any closing bracket inside the name is
        /// doubled, so the name cannot end the bracketed identifier early.
        /// </summary>
        private static string QuoteColumnName(string name)
        {
            // Worked example: a]b becomes [a]]b], which SQL Server reads as the single identifier
            // a]b.
            return "[" + name.Replace("]", "]]") + "]";
        }

        #region SortType 表
        /// <summary>
        /// 返回获取一个栏目类型列表的SQL语句字符串
        /// </summary>
        public string GetSortTypeListStr()
        {
            // Only builds and returns the SELECT text for sort types; nothing is executed here, so
            // the caller decides how to run it.
            string sql = string.Format("SELECT [id],[typename],[managepage],[listpage],[viewpage] FROM [{0}sorttype]", BaseConfigs.GetTablePrefix);
            return sql;
        }
        /// <summary>
        /// 增加栏目类型
        /// </summary>
        public void AddSortType(string typename, string managepage, string listpage, string viewpage)
        {
            // The sizes 50 and 100 set the NVarChar lengths of the parameters, and values longer
            // than these limits are not checked here.
            DbParameter[] parms ={
				DbHelper.MakeInParam("@typename",(DbType)SqlDbType.NVarChar,50,typename),
				DbHelper.MakeInParam("@managepage",(DbType)SqlDbType.NVarChar,100,managepage),
				DbHelper.MakeInParam("@listpage",(DbType)SqlDbType.NVarChar,100,listpage),
				DbHelper.MakeInParam("@viewpage",(DbType)SqlDbType.NVarChar,100,viewpage)
			                     };
            // No id column is listed, and the system flag is not set by this insert.
            string strSql = string.Format("INSERT INTO [{0}sorttype] ([typename],[managepage],[listpage],[viewpage]) VALUES(@typename,@managepage,@listpage,@viewpage)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }
        /// <summary>
        /// 是否已经建立内置栏目类型
        /// </summary>
        public bool IsSystemSortType(int id)
        {
            // Returns true only when a row has the given id and also has system equal to 1. A
            // missing id and an id with any other system value both give false.
            DbParameter _param = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("SELECT TOP 1 *  FROM [{0}sorttype] WHERE [system]=1 AND [id]=@id", BaseConfigs.GetTablePrefix);
            // TOP 1 with a row count is enough here, because only the existence of a match
            // matters.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, _param).Tables[0].Rows.Count > 0;
        }
        /// <summary>
        /// 删除栏目类型
        /// </summary>
        public void DeleteSortType(int id)
        {
            // Deletes by id without checking the system flag or any sorts that reference this
            // type. Callers that need such checks must run them first, for example with
            // IsSystemSortType.
            DbParameter _param = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("DELETE FROM [{0}sorttype] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, _param);
        }

        /// <summary>
        /// 更新栏目类型
        /// </summary>
        public void UpdateSortType(string typename, string managepage, string listpage, string viewpage, int typeid)
        {
            // The same field lengths as AddSortType, plus the id used in the WHERE clause.
            DbParameter[] parms ={
				DbHelper.MakeInParam("@typename",(DbType)SqlDbType.NVarChar,50,typename),
				DbHelper.MakeInParam("@managepage",(DbType)SqlDbType.NVarChar,100,managepage),
				DbHelper.MakeInParam("@listpage",(DbType)SqlDbType.NVarChar,100,listpage),
				DbHelper.MakeInParam("@viewpage",(DbType)SqlDbType.NVarChar,100,viewpage),
                DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,typeid)
			                     };
            // An id that matches no row makes this a no-op with no error raised.
            string strSql = string.Format("UPDATE [{0}sorttype] SET [typename]=@typename ,[managepage]=@managepage,[listpage]=@listpage,[viewpage]=@viewpage Where [id]=@typeid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);
        }
        /// <summary>
        /// 获取栏目列表页面名称
        /// </summary>
        public string GetSortTypeListPage(int id)
        {
            // Returns the listpage value of one sort type. UpdateSort uses it to build breadcrumb
            // links.
            DbParameter _param = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("SELECT TOP 1 [listpage] FROM [{0}sorttype] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // Rows[0] throws IndexOutOfRangeException when no sort type has this id. A database
            // NULL in listpage becomes an empty string through ToString.
            return DbHelper.ExecuteDataset(CommandType.Text, sql, _param).Tables[0].Rows[0][0].ToString();
        }
        #endregion

        #region Sorts 表
        /// <summary>
        /// 增加栏目
        /// </summary>
        public int AddSort(SortInfo _sortinfo)
        {
            // Binds every insertable field of SortInfo. The counts column is not in the list, and
            // the database assigns id.
            DbParameter[] parms ={
                              DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_sortinfo.Typeid),
                              DbHelper.MakeInParam("@parentid",(DbType)SqlDbType.Int,4,_sortinfo.Parentid),
                              DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,255,_sortinfo.Parentidlist),
                              DbHelper.MakeInParam("@pathlist",(DbType)SqlDbType.NVarChar,255,_sortinfo.Pathlist),
                              DbHelper.MakeInParam("@sortname",(DbType)SqlDbType.NVarChar,50,_sortinfo.Sortname),
                              DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,_sortinfo.Layer),
                              DbHelper.MakeInParam("@subsortcount",(DbType)SqlDbType.Int,4,_sortinfo.Subsortcount),
                              DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,_sortinfo.Displayorder),
                              DbHelper.MakeInParam("@disablewatermark",(DbType)SqlDbType.SmallInt,2,_sortinfo.Disablewatermark),
                              DbHelper.MakeInParam("@groupflag",(DbType)SqlDbType.NVarChar,255,_sortinfo.Groupflag),
                              DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Otherurl),
							  DbHelper.MakeInParam("@navurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Navurl),
                              DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,_sortinfo.Pagesize),
                              DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,255,_sortinfo.Img),
                              DbHelper.MakeInParam("@system",(DbType)SqlDbType.SmallInt,2,_sortinfo.System),
                              DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_sortinfo.Properties),
                              DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,50,_sortinfo.Attachments),
                              DbHelper.MakeInParam("@hidden",(DbType)SqlDbType.SmallInt,2,_sortinfo.Hidden),
                              DbHelper.MakeInParam("@decomposition",(DbType)SqlDbType.SmallInt,2,_sortinfo.Decomposition),
                              DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_sortinfo.Allowcomment),
                              DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,_sortinfo.Postdatetime),
                              DbHelper.MakeInParam("@updatetime",(DbType)SqlDbType.DateTime,8,_sortinfo.Updatetime)
							 };
            // SELECT SCOPE_IDENTITY() in the same batch returns the identity created by this
            // INSERT, so ExecuteScalar yields the new sort id.
            string sql = string.Format("INSERT INTO [{0}sorts]([typeid],[parentid],[parentidlist],[pathlist],[sortname],[layer],[subsortcount],[displayorder],[disablewatermark],[groupflag],[otherurl],[navurl],[pagesize],[img],[system],[properties],[attachments],[hidden],[decomposition],[allowcomment],[postdatetime],[updatetime])VALUES(@typeid,@parentid,@parentidlist,@pathlist,@sortname,@layer,@subsortcount,@displayorder,@disablewatermark,@groupflag,@otherurl,@navurl,@pagesize,@img,@system,@properties,@attachments,@hidden,@decomposition,@allowcomment,@postdatetime,@updatetime);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);
            // The scalar's text is converted with Utils.StrToInt, and -1 is passed as its fallback
            // value.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql, parms).ToString(), -1);
        }
        /// <summary>
        /// 修改栏目
        /// </summary>
        public void UpdateSort(SortInfo _sortinfo)
        {
            // The config is read up front but used only for the file extension in pathlist links.
            GeneralConfigInfo config = GeneralConfigs.GetConfig();
            // The id is an int formatted straight into the text, which matches the numeric WHERE
            // clause.
            string sql = string.Format("SELECT TOP 1 * FROM [{0}sorts] WHERE [id]={1}", BaseConfigs.GetTablePrefix, _sortinfo.Id);
            // Rows[0] throws when no sort has this id, so the method requires an existing row.
            DataRow _dr = DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0];
            // There are four paths: the new parent is non-zero or zero, and the parent is changed
            // or unchanged. Only a change of parent rewrites parentid, parentidlist, pathlist,
            // layer and displayorder.
            if (_sortinfo.Parentid != 0)
            {
                // The stored parentid is compared with the requested one, so a sort resubmitted
                // with its current parent takes the lighter update below.
                if (Convert.ToInt32(_dr["parentid"].ToString()) != _sortinfo.Parentid)
                {
                    // The new parent row supplies the layer, displayorder, parentidlist, pathlist,
                    // typeid and sortname used below. It is read before any counter changes, and
                    // Rows[0] throws when that parent does not exist.
                    sql = string.Format("SELECT TOP 1 *  FROM [{0}sorts] WHERE [id]={1}", BaseConfigs.GetTablePrefix, _sortinfo.Parentid.ToString());
                    DataRow drp = DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0];
                    // Decrements the old parent's child count. When the old parentid is 0, this
                    // matches a row only if some sort has id 0.
                    sql = string.Format("UPDATE [{0}sorts] SET [subsortcount]=[subsortcount]-1 WHERE [id]={1}", BaseConfigs.GetTablePrefix, _dr["parentid"].ToString());
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql);
                    // Frees the position right after the new parent by moving every sort at or
                    // past it down one. Worked example: if the parent's displayorder is 7, rows at
                    // 8 or more become 9 or more, and this row is later written with 8. The
                    // parent, at 7, is not shifted, and the row being moved is shifted like any
                    // other before being overwritten.
                    sql = string.Format("UPDATE [{0}sorts] SET [displayorder]=[displayorder]+1 WHERE [displayorder]>={1}", BaseConfigs.GetTablePrefix, Convert.ToString(Convert.ToInt32(drp["displayorder"].ToString()) + 1));
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql);
                    // Increments the new parent's child count. This update writes no subsortcount
                    // into the moved row itself.
                    sql = string.Format("UPDATE [{0}sorts] SET [subsortcount]=[subsortcount]+1 WHERE [id]={1}", BaseConfigs.GetTablePrefix, _sortinfo.Parentid);
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql);
                    // The ancestor list extends the parent's list with the parent id. Worked
                    // example: a parent with parentidlist 0,3 and id 5 gives 0,3,5.
                    string Parentidlist = drp["parentidlist"].ToString().Trim() + "," + _sortinfo.Parentid.ToString();
                    string Pathlist;
                    // Each breadcrumb link is the parent type's list page name without its
                    // extension, then a hyphen, the parent id, a dot and config.Extname. Worked
                    // example: list.aspx, parent 5 and extension html give list-5.html. When the
                    // parent's pathlist is empty, the link stands alone with no leading >>
                    // separator.
                    if (drp["pathlist"].ToString() != "")
                        Pathlist = drp["pathlist"] + " >> <a href=\"" + Path.GetFileNameWithoutExtension(GetSortTypeListPage(int.Parse(drp["typeid"].ToString()))) + "-" + _sortinfo.Parentid.ToString() + "." + config.Extname + "\" target=\"_top\">" + drp["sortname"] + "</a>";
                    else
                        Pathlist = "<a href=\"" + Path.GetFileNameWithoutExtension(GetSortTypeListPage(int.Parse(drp["typeid"].ToString()))) + "-" + _sortinfo.Parentid.ToString() + "." + config.Extname + "\" target=\"_top\">" + drp["sortname"] + "</a>";
                    // The layer is the parent's plus one and the displayorder is the parent's plus
                    // one, matching the gap opened above. postdatetime and subsortcount are left
                    // as stored.
                    DbParameter[] parms1 ={
                              DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_sortinfo.Typeid),
                              DbHelper.MakeInParam("@parentid",(DbType)SqlDbType.Int,4,_sortinfo.Parentid),
                              DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,255,Parentidlist),
                              DbHelper.MakeInParam("@pathlist",(DbType)SqlDbType.NVarChar,255,Pathlist),
                              DbHelper.MakeInParam("@sortname",(DbType)SqlDbType.NVarChar,50,_sortinfo.Sortname),
                              DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,Convert.ToInt32(drp["layer"].ToString()) + 1),
                              DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,Convert.ToInt32(drp["displayorder"].ToString().Trim()) + 1),
                              DbHelper.MakeInParam("@disablewatermark",(DbType)SqlDbType.SmallInt,2,_sortinfo.Disablewatermark),
                              DbHelper.MakeInParam("@groupflag",(DbType)SqlDbType.NVarChar,255,_sortinfo.Groupflag),
                              DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Otherurl),
							  DbHelper.MakeInParam("@navurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Navurl),
                              DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,_sortinfo.Pagesize),
                              DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,255,_sortinfo.Img),
                              DbHelper.MakeInParam("@system",(DbType)SqlDbType.SmallInt,2,_sortinfo.System),
                              DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_sortinfo.Properties),
                              DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,50,_sortinfo.Attachments),
                              DbHelper.MakeInParam("@hidden",(DbType)SqlDbType.SmallInt,2,_sortinfo.Hidden),
                              DbHelper.MakeInParam("@decomposition",(DbType)SqlDbType.SmallInt,2,_sortinfo.Decomposition),
                              DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_sortinfo.Allowcomment),
                              DbHelper.MakeInParam("@updatetime",(DbType)SqlDbType.DateTime,8,_sortinfo.Updatetime),
                              DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_sortinfo.Id)
							 };
                    // Only this row is rewritten. Rows beneath it keep the parentidlist, pathlist
                    // and layer already stored for them.
                    sql = string.Format("UPDATE [{0}sorts] SET [typeid]=@typeid,[parentid]=@parentid,[parentidlist]=@parentidlist,[pathlist]=@pathlist,[sortname]=@sortname,[layer]=@layer,[displayorder]=@displayorder,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms1);
                }
                else
                {
                    // The parent is unchanged, so the tree fields and displayorder stay as stored,
                    // and only the descriptive and flag fields are written.
                    DbParameter[] parms1 ={
                              DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_sortinfo.Typeid),
                              DbHelper.MakeInParam("@sortname",(DbType)SqlDbType.NVarChar,50,_sortinfo.Sortname),
                              DbHelper.MakeInParam("@disablewatermark",(DbType)SqlDbType.SmallInt,2,_sortinfo.Disablewatermark),
                              DbHelper.MakeInParam("@groupflag",(DbType)SqlDbType.NVarChar,255,_sortinfo.Groupflag),
                              DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Otherurl),
							  DbHelper.MakeInParam("@navurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Navurl),
                              DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,_sortinfo.Pagesize),
                              DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,255,_sortinfo.Img),
                              DbHelper.MakeInParam("@system",(DbType)SqlDbType.SmallInt,2,_sortinfo.System),
                              DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_sortinfo.Properties),
                              DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,50,_sortinfo.Attachments),
                              DbHelper.MakeInParam("@hidden",(DbType)SqlDbType.SmallInt,2,_sortinfo.Hidden),
                              DbHelper.MakeInParam("@decomposition",(DbType)SqlDbType.SmallInt,2,_sortinfo.Decomposition),
                              DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_sortinfo.Allowcomment),
                              DbHelper.MakeInParam("@updatetime",(DbType)SqlDbType.DateTime,8,_sortinfo.Updatetime),
                              DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_sortinfo.Id)
							 };
                    sql = string.Format("UPDATE [{0}sorts] SET [typeid]=@typeid,[sortname]=@sortname,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms1);
                }
            }
            else
            {
                // Here the requested parent is 0, so a changed parent means the sort moves to the
                // top level.
                if (Convert.ToInt32(_dr["parentid"].ToString()) != _sortinfo.Parentid)
                {
                    // The old parent's child count drops by one, and no new parent count is
                    // raised, since the sort now has no parent.
                    sql = string.Format("UPDATE [{0}sorts] SET [subsortcount]=[subsortcount]-1 WHERE [id]={1}", BaseConfigs.GetTablePrefix, _dr["parentid"].ToString());
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql);
                    // A top-level sort gets parentid 0, parentidlist 0, an empty pathlist and
                    // layer 0. Its displayorder comes from GetSortMaxDisplayOrder, and no other
                    // rows are shifted on this path.
                    DbParameter[] parms1 ={
                              DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_sortinfo.Typeid),
                              DbHelper.MakeInParam("@parentid",(DbType)SqlDbType.Int,4,0),
                              DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,255,"0"),
                              DbHelper.MakeInParam("@pathlist",(DbType)SqlDbType.NVarChar,255,""),
                              DbHelper.MakeInParam("@sortname",(DbType)SqlDbType.NVarChar,50,_sortinfo.Sortname),
                              DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,0),
                              DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,GetSortMaxDisplayOrder()),
                              DbHelper.MakeInParam("@disablewatermark",(DbType)SqlDbType.SmallInt,2,_sortinfo.Disablewatermark),
                              DbHelper.MakeInParam("@groupflag",(DbType)SqlDbType.NVarChar,255,_sortinfo.Groupflag),
                              DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Otherurl),
							  DbHelper.MakeInParam("@navurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Navurl),
                              DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,_sortinfo.Pagesize),
                              DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,255,_sortinfo.Img),
                              DbHelper.MakeInParam("@system",(DbType)SqlDbType.SmallInt,2,_sortinfo.System),
                              DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_sortinfo.Properties),
                              DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,50,_sortinfo.Attachments),
                              DbHelper.MakeInParam("@hidden",(DbType)SqlDbType.SmallInt,2,_sortinfo.Hidden),
                              DbHelper.MakeInParam("@decomposition",(DbType)SqlDbType.SmallInt,2,_sortinfo.Decomposition),
                              DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_sortinfo.Allowcomment),
                              DbHelper.MakeInParam("@updatetime",(DbType)SqlDbType.DateTime,8,_sortinfo.Updatetime),
                              DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_sortinfo.Id)
							 };
                    sql = string.Format("UPDATE [{0}sorts] SET [typeid]=@typeid,[parentid]=@parentid,[parentidlist]=@parentidlist,[pathlist]=@pathlist,[sortname]=@sortname,[layer]=@layer,[displayorder]=@displayorder,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms1);
                }
                else
                {
                    // The sort is already top-level and stays there, so as in the other unchanged
                    // case only non-tree fields are written.
                    DbParameter[] parms1 ={
                              DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_sortinfo.Typeid),
                              DbHelper.MakeInParam("@sortname",(DbType)SqlDbType.NVarChar,50,_sortinfo.Sortname),
                              DbHelper.MakeInParam("@disablewatermark",(DbType)SqlDbType.SmallInt,2,_sortinfo.Disablewatermark),
                              DbHelper.MakeInParam("@groupflag",(DbType)SqlDbType.NVarChar,255,_sortinfo.Groupflag),
                              DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Otherurl),
							  DbHelper.MakeInParam("@navurl",(DbType)SqlDbType.NVarChar,255,_sortinfo.Navurl),
                              DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,_sortinfo.Pagesize),
                              DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,255,_sortinfo.Img),
                              DbHelper.MakeInParam("@system",(DbType)SqlDbType.SmallInt,2,_sortinfo.System),
                              DbHelper.MakeInParam("@properties",(DbType)SqlDbType.SmallInt,2,_sortinfo.Properties),
                              DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,50,_sortinfo.Attachments),
                              DbHelper.MakeInParam("@hidden",(DbType)SqlDbType.SmallInt,2,_sortinfo.Hidden),
                              DbHelper.MakeInParam("@decomposition",(DbType)SqlDbType.SmallInt,2,_sortinfo.Decomposition),
                              DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_sortinfo.Allowcomment),
                              DbHelper.MakeInParam("@updatetime",(DbType)SqlDbType.DateTime,8,_sortinfo.Updatetime),
                              DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_sortinfo.Id)
							 };
                    sql = string.Format("UPDATE [{0}sorts] SET [typeid]=@typeid,[sortname]=@sortname,[disablewatermark]=@disablewatermark,[groupflag]=@groupflag,[otherurl]=@otherurl,[navurl]=@navurl,[pagesize]=@pagesize,[img]=@img,[system]=@system,[properties]=@properties,[attachments]=@attachments,[hidden]=@hidden,[decomposition]=@decomposition,[allowcomment]=@allowcomment,[updatetime]=@updatetime WHERE [id]=@id", BaseConfigs.GetTablePrefix);
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms1);
                }
            }
        }
        /// <summary>
        /// 更新栏目文章数
        /// </summary>
        public void UpdateSortCounts(int sortid, int values)
        {
            // Adjusts the counts column by a delta rather than setting it. Worked example: counts
            // of 10 with values -3 becomes 7.
            DbParameter[] parms ={
				DbHelper.MakeInParam("@values",(DbType)SqlDbType.Int,4,values),
				DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,sortid)
			                     };
            // The addition happens inside SQL Server, so the value read and the value written
            // belong to one statement.
            string sql = string.Format("UPDATE [{0}sorts] SET [counts]=[counts]+@values WHERE [id]=@sortid", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 设置栏目层次和路径
        /// </summary>
        public void SetSortlayer(int layer, string parentidlist, int id)
        {
            // Separate parameter arrays are built because each array is passed to its own command.
            DbParameter[] parms ={
				DbHelper.MakeInParam("@layer",(DbType)SqlDbType.SmallInt,2,layer),
				DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id)
			                     };
            DbParameter[] parms1 ={
				DbHelper.MakeInParam("@parentidlist",(DbType)SqlDbType.NVarChar,1000,parentidlist),
				DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id)
			                     };
            // The layer and the parentidlist are written by two statements. If the second one
            // fails, the new layer stays in place.
            DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [layer]=@layer WHERE [id]=@id", parms);
            DbHelper.ExecuteNonQuery(CommandType.Text, "UPDATE [" + BaseConfigs.GetTablePrefix + "sorts] SET [parentidlist]=@parentidlist WHERE [id]=@id", parms1);
        }
        /// <summary>
        /// 栏目转移@子栏目数量自动加1
        /// </summary>
        public void UpdateSubSortCount(int id)
        {
            // Adds one to the child count of the given sort. It does not check whether that sort
            // exists or whether the child actually moved.
            DbParameter _param = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);
            string sql = string.Format("UPDATE [{0}sorts] Set [subsortcount]=[subsortcount]+1  WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, _param);
        }
        /// <summary>
        /// 更改栏目@子栏目数量
        /// </summary>
        public void UpdateSubSortCount(int subsortcount, int id)
        {
            // Sets the child count to an absolute value, unlike the single-argument overload,
            // which adds one.
            DbParameter[] parms ={
				DbHelper.MakeInParam("@subsortcount",(DbType)SqlDbType.Int,4,subsortcount),
				DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id)
			                     };
            string sql = string.Format("UPDATE [{0}sorts] SET [subsortcount]=@subsortcount WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // The UPDATE is sent through ExecuteDataset, so no affected-row count reaches the
            // caller, and the method returns nothing.
            DbHelper.ExecuteDataset(CommandType.Text, sql, parms);
        }
        /// <summary>
        /// 更新显示排序字段
        /// </summary>
        public void UpdateDisplayorderInSortById(int displayorder, int id)
        {
            // Writes an absolute displayorder for one sort. Other rows are not renumbered, so two
            // sorts can end up with the same value.
            DbParameter[] parms ={
				DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,displayorder),
				DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id)
			                     };
            // Like UpdateSubSortCount, this runs through ExecuteDataset and ignores the result.
            string sql = string.Format("UPDATE [{0}sorts] SET [displayorder]=@displayorder WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteDataset(CommandType.Text, sql, parms);
        }
        #endregion
    }
}
