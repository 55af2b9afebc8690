/*
 * Builds and runs SQL Server statements against the message and advertisement tables, each table
 * name taking its prefix from BaseConfigs.GetTablePrefix. The message-list read returns one page
 * as an IDataReader. LiuyanBindStr and GetSortAdvs only return SELECT text for a caller to run.
 * The advertisement methods insert, edit, reorder, move, approve, delete and read ads through
 * DbHelper, mostly passing single values as DbParameters. Methods that take a comma-separated id
 * list check it with IsSafeIdList first and return 0 without a database call when it fails,
 * because that list is written straight into an IN clause.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using Focus.Common;
using Focus.DataBase;
using Focus.Entity;
using Focus.Config;

namespace Focus.Data.SqlServer
{
    /// <summary>
    /// 数据访问类:DataProvider
    /// </summary>
    public partial class DataProvider : IDataProvider
    {
        #region   获取留言录表信息

        /// <summary>
        /// 获得留言表列表
        /// </summary>
        public IDataReader GetLiuyanList(int pagesize, int currentpage, string condition)
        {
            // Rows to skip before the requested page: pagesize 10 and currentpage 3 give startNo
            // 20.
            int startNo = (currentpage - 1) * pagesize;
            string strSql;
            // An empty condition becomes [liuyans].[id]>0, so the WHERE clause below always has a
            // term before AND. Any other condition is placed into the SQL text as written.
            if (condition == "")
            {
                condition = string.Format("[{0}liuyans].[id]>0", BaseConfigs.GetTablePrefix);
            }
            // The first page skips nothing, so a plain TOP over the newest rows with state 1 is
            // enough.
            if (currentpage == 1)
            {
                strSql = string.Format("SELECT TOP {1} [{0}liuyans].* FROM [{0}liuyans] WHERE {2} AND [{0}liuyans].[state]=1 ORDER BY [{0}liuyans].[id] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString(), condition);
            }
            else
            {
                // Later pages take the TOP startNo ids in descending order, find the smallest of
                // them, and return the next pagesize rows below it. With 10 per page on page 3,
                // the inner query takes the 20 newest ids and the outer one returns the 10 after
                // them. The condition and the state=1 filter appear in both parts, so skipped and
                // returned rows come from the same set.
                strSql = string.Format("SELECT TOP {1} [{0}liuyans].* FROM [{0}liuyans] WHERE [{0}liuyans].[id] < (SELECT min([id])  FROM (SELECT TOP {2} [id] FROM [{0}liuyans] WHERE {3} AND [{0}liuyans].[state]=1  ORDER BY [id] DESC) AS tblTmp ) AND {3} AND [{0}liuyans].[state]=1  ORDER BY [{0}liuyans].[id] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString(), startNo.ToString(), condition);
            }
            return DbHelper.ExecuteReader(CommandType.Text, strSql);
        }

        public string LiuyanBindStr(string sortid)
        {
            // Only builds the query. sortid passes through Utils.StrToInt first, so only its
            // integer result appears in the SQL. The LEFT JOIN keeps messages whose typeid has no
            // infotype row, giving them a null typename.
            string sqlStr = string.Format("SELECT [{0}liuyans].*,[{0}infotype].[typename] FROM [{0}liuyans]  LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}liuyans].[typeid]  WHERE [{0}liuyans].[sortid]={1} ORDER BY [{0}liuyans].[id] DESC", BaseConfigs.GetTablePrefix, Utils.StrToInt(sortid, 0));
            return sqlStr;
        }

        #endregion 获取留言录表信息
        #region   获取广告表信息

        /// <summary>
        /// 增加广告记录
        /// </summary>
        public int AddAdvs(AdvsInfo _advsinfo)
        {
            // The fourteen parameters match the fourteen columns of the INSERT. DateTime.Parse
            // throws a FormatException before any database call if Starttime or Endtime is not a
            // readable date.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@uid", (DbType)SqlDbType.Int, 4,_advsinfo.Uid),
				DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4,_advsinfo.Sortid),
				DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4,_advsinfo.Typeid),
				DbHelper.MakeInParam("@title", (DbType)SqlDbType.NVarChar, 50,_advsinfo.Title),
				DbHelper.MakeInParam("@parameters", (DbType)SqlDbType.NVarChar, 10,_advsinfo.Parameters),
                DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4,_advsinfo.Displayorder),
				DbHelper.MakeInParam("@code", (DbType)SqlDbType.NText, 0,_advsinfo.Code),
				DbHelper.MakeInParam("@img", (DbType)SqlDbType.NVarChar, 255,_advsinfo.Img),
				DbHelper.MakeInParam("@url", (DbType)SqlDbType.NVarChar, 255,_advsinfo.Url),
				DbHelper.MakeInParam("@allowdatetime",(DbType)SqlDbType.SmallInt,2,_advsinfo.Allowdatetime),
				DbHelper.MakeInParam("@starttime",(DbType)SqlDbType.DateTime,8,DateTime.Parse(_advsinfo.Starttime)),
				DbHelper.MakeInParam("@endtime",(DbType)SqlDbType.DateTime,8,DateTime.Parse(_advsinfo.Endtime)),
				DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_advsinfo.Attachments),
				DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_advsinfo.State)};

            // SELECT SCOPE_IDENTITY() runs in the same batch, so it returns the identity value
            // this INSERT generated.
            string sqlStr = string.Format("INSERT INTO  [{0}advertisements] ([uid],[sortid],[typeid],[title],[parameters],[displayorder],[code],[img],[url],[allowdatetime],[starttime],[endtime],[attachments],[state]) VALUES(@uid,@sortid,@typeid,@title,@parameters,@displayorder,@code,@img,@url,@allowdatetime,@starttime,@endtime,@attachments,@state);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);
            // The scalar is converted to text and then to an int, giving the caller the new
            // advertisement's id.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sqlStr, parms).ToString(), 0);
        }


        /// <summary>
        /// 更新一条记录
        /// </summary>
        public void UpdateAdvsInfo(AdvsInfo _advsinfo)
        {
            // uid and sortid are not among these parameters, so editing an ad leaves its owner and
            // sort unchanged. Moving ads between sorts goes through the batch UpdateAdvs overload.
            DbParameter[] parms = {
				DbHelper.MakeInParam("@typeid", (DbType)SqlDbType.Int, 4,_advsinfo.Typeid),
				DbHelper.MakeInParam("@title", (DbType)SqlDbType.NVarChar, 50,_advsinfo.Title),
				DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4,_advsinfo.Displayorder),
				DbHelper.MakeInParam("@parameters", (DbType)SqlDbType.NVarChar, 10,_advsinfo.Parameters),
				DbHelper.MakeInParam("@code", (DbType)SqlDbType.NText, 0,_advsinfo.Code),
				DbHelper.MakeInParam("@img", (DbType)SqlDbType.NVarChar, 255,_advsinfo.Img),
				DbHelper.MakeInParam("@url", (DbType)SqlDbType.NVarChar, 255,_advsinfo.Url),
				DbHelper.MakeInParam("@allowdatetime",(DbType)SqlDbType.SmallInt,2,_advsinfo.Allowdatetime),
				DbHelper.MakeInParam("@starttime",(DbType)SqlDbType.DateTime,8,DateTime.Parse(_advsinfo.Starttime)),
				DbHelper.MakeInParam("@endtime",(DbType)SqlDbType.DateTime,8,DateTime.Parse(_advsinfo.Endtime)),
				DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_advsinfo.Attachments),
				DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_advsinfo.State),
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4,_advsinfo.Id)};

            string sqlStr = string.Format("UPDATE [{0}advertisements] SET [typeid]=@typeid,[title]=@title,[displayorder]=@displayorder,[parameters]=@parameters,[code]=@code,[img]=@img,[url]=@url,[allowdatetime]=@allowdatetime,[starttime]=@starttime,[endtime]=@endtime,[attachments]=@attachments,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }


        /// <summary>
        /// 设定排序
        /// </summary>
        public int UpdateAdvs(int id, int displayorder, string title)
        {
            // Changes only display order and title. It returns the number of rows updated, which
            // is 0 when no ad has that id.
            DbParameter[] parms = 
            {
				DbHelper.MakeInParam("@displayorder", (DbType)SqlDbType.Int, 4,displayorder),
				DbHelper.MakeInParam("@title", (DbType)SqlDbType.NVarChar, 50,title),
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4,id)
			};
            string sqlStr = string.Format("UPDATE [{0}advertisements] SET [displayorder]=@displayorder,[title]=@title WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 批量设定起始版块
        /// </summary>
        public int UpdateAdvs(string idlist, int sortid)
        {
            // A rejected list returns 0 without any database call, the same value as an update
            // that matched no rows.
            if (!IsSafeIdList(idlist))
                return 0;

            DbParameter param_sortid = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);

            // Moving ads to another sort also resets their typeid to 0. The id list is written
            // into the IN clause as given.
            string sqlStr = string.Format("UPDATE [{0}advertisements] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, idlist);

            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, param_sortid);
        }

        /// <summary>
        /// 更新广告图片信息
        /// </summary>
        public void UpdateAdvsImg(string img, int id)
        {
            DbParameter[] parms = {
				DbHelper.MakeInParam("@img", (DbType)SqlDbType.NVarChar, 50,img),
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4,id)};

            // Only img changes, and no row count is returned to the caller.
            string sqlStr = string.Format("UPDATE [{0}advertisements] SET [img]=@img  WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 审核
        /// </summary>
        public int UpdateAdvsState(string idlist, int state)
        {
            if (!IsSafeIdList(idlist))
                return 0;

            DbParameter[] parms = 
            {
				DbHelper.MakeInParam("@state", (DbType)SqlDbType.Int, 4,state)
				};

            // Applies one state value to every listed id. GetAdvsTable includes only rows whose
            // state is 1.
            string sqlStr = string.Format("UPDATE [{0}advertisements] SET [state]=@state  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, idlist);

            return DbHelper.ExecuteNonQuery(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        public int DeleteAdvs(string idlist)
        {
            if (!IsSafeIdList(idlist))
                return 0;

            StringBuilder strSql = new StringBuilder();
            // The id list is concatenated into the DELETE text with no parameters. The return
            // value is the number of rows deleted.
            strSql.Append("DELETE FROM [" + BaseConfigs.GetTablePrefix + "advertisements] WHERE [id] IN (" + idlist + ")");
            return DbHelper.ExecuteNonQuery(CommandType.Text, strSql.ToString());
        }

        /// <summary>
        /// 获取一条记录
        /// </summary>
        public IDataReader GetAdvsInfo(int id)
        {
            DbParameter[] parms = 
            {
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4,id)
			};

            // TOP 1 limits the reader to at most one row. With no matching id, the reader has no
            // rows.
            string sqlStr = string.Format("SELECT TOP 1 * FROM [{0}advertisements] WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            return DbHelper.ExecuteReader(CommandType.Text, sqlStr, parms);
        }

        /// <summary>
        /// 获取一条记录
        /// </summary>
        public string GetAdvsTitle(int id)
        {
            DbParameter[] parms = 
            {
				DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4,id)
			};

            string sqlStr = string.Format("SELECT TOP 1 [title] FROM [{0}advertisements] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // When no advertisement has this id, the result table is empty and Rows[0] throws an
            // IndexOutOfRangeException.
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parms).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 返回当前最大序号
        /// </summary>
        public int GetAdvsMaxDisplayOrder(int sortid)
        {
            DbParameter[] parms = 
            {
				DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4,sortid)
			};

            string sqlStr = string.Format("SELECT MAX([displayorder]) FROM [{0}advertisements]  WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);
            // Adds one to the highest display order in the sort, so a highest value of 5 yields 6
            // for the next ad.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parms).Tables[0].Rows[0][0], 0) + 1;
        }


        /// <summary>
        /// 当前生效的广告记录
        /// </summary>
        public DataTable GetAdvsTable()
        {
            // Rows with allowdatetime 0 are always included. Rows with allowdatetime 1 are
            // included only when today's date falls between starttime and endtime. The date is
            // written as a literal from ToShortDateString, which follows the current culture's
            // format and carries no time, so it compares as midnight today. Results are ordered by
            // ascending displayorder, with the newest id first among equal orders.
            string sqlStr = string.Format("SELECT [{0}advertisements].* FROM [{0}advertisements] WHERE [state]=1 AND ([allowdatetime]=0 OR( [allowdatetime]=1 AND [starttime] <='{1}' AND [endtime] >='{1}')) ORDER BY [displayorder] ASC, [id] DESC"
                , BaseConfigs.GetTablePrefix, DateTime.Now.ToShortDateString());
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr).Tables[0];
        }

        public string GetSortAdvs(int sortid)
        {
            // Only builds the query text for one sort's ads with their type names, ordered by
            // displayorder and then typeid. sortid is an int, so its text holds only digits and an
            // optional minus sign.
            string sqlStr = string.Format("SELECT [{0}advertisements].*,[{0}infotype].[typename] FROM [{0}advertisements] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}advertisements].[typeid] WHERE [{0}advertisements].[sortid]={1} ORDER BY [{0}advertisements].[displayorder] ASC,[{0}advertisements].[typeid] ASC"
                , BaseConfigs.GetTablePrefix, sortid.ToString());
            return sqlStr;
        }

        /// <summary>
        /// 附件
        /// </summary>
        public string GetAdvsAttachments(int id)
        {
            DbParameter[] parms = { DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id) };

            string sqlStr = string.Format("SELECT TOP 1 [attachments] FROM [{0}advertisements] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
            // As in GetAdvsTitle, an id with no matching row leaves the table empty, and Rows[0]
            // throws.
            return DbHelper.ExecuteDataset(CommandType.Text, sqlStr, parms).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 编号列表只允许数字、逗号、空格和负号
        /// </summary>
        private static bool IsSafeIdList(string idlist)
        {
            // Null or empty lists are rejected, so an empty IN () is never built.
            if (string.IsNullOrEmpty(idlist))
                return false;
            foreach (char ch in idlist)
            {
                // Accepts only digits, commas, spaces and minus signs: "3, 7,-1" passes, while
                // "3;7" or "3a" is rejected at the first other character.
                if ((ch < '0' || ch > '9') && ch != ',' && ch != ' ' && ch != '-')
                    return false;
            }
            return true;
        }

        #endregion 获取广告表信息

    }
}
