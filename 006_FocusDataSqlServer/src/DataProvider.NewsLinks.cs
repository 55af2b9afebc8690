/*
 * Reads and writes SQL Server rows for online-user records, news items and links, and adds one
 * cross-table check. Each method formats the configured table prefix into bracketed table names,
 * binds caller values through DbHelper.MakeInParam where it can, and runs the text or stored
 * procedure through one of DbHelper's Execute methods. Comma-separated id lists always pass
 * through SafeIdList before they reach an IN clause, and whole integers are formatted straight
 * into the SQL text. Methods returning IDataReader pass DbHelper's reader on to the caller. The
 * two NewsBindStr overloads build a query string and return it without running it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using Focus.Common;
using Focus.Data;
using Focus.DataBase;
using Focus.Config;
using Focus.Entity;


//Microsoft支持

namespace Focus.Data.SqlServer
{
    #region data-provider

    /// <summary>
    /// SQL SERVER数据库提供者
    /// </summary>
    public partial class DataProvider : IDataProvider
    {
        #region online-daoimpl

        /// <summary>
        /// 更新在线记录的IP
        /// </summary>
        public void UpdateIP(int olid, string ip)
        {
            // The declared length of 15 for @ip is the width of the longest dotted IPv4 address,
            // for example 255.255.255.255.
            DbParameter[] prams = {
                                    DbHelper.MakeInParam("@ip",(DbType)SqlDbType.VarChar,15,ip),
									DbHelper.MakeInParam("@olid",(DbType)SqlDbType.Int,4,olid)
                };

            string sql = string.Format("UPDATE [{0}online] SET [ip]=@ip WHERE [olid]=@olid", BaseConfigs.GetTablePrefix);

            DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 更新用户在线记录的小组id
        /// </summary>
        public void UpdateGroupid(int userid, int groupid)
        {
            // Both values are ints, so the formatted text can only be digits and a sign. For
            // example, userid 5 and groupid 3 give UPDATE ... SET [groupid]=3 WHERE [userid]=5,
            // which changes every online row for that user.
            string sql = string.Format("UPDATE [{0}online] SET [groupid]={1} WHERE [userid]={2}", BaseConfigs.GetTablePrefix, groupid.ToString(), userid.ToString());
            DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 通过IP删除在线列表
        /// </summary>
        public int DeleteRowsByIP(string ip)
        {
            // One parameter object serves both statements below, because each of them filters on
            // the same @ip.
            DbParameter prams = DbHelper.MakeInParam("@ip", (DbType)SqlDbType.VarChar, 15, ip);

            // Registered users (userid > 0) whose online rows carry this IP are marked offline,
            // and lastactivity is stamped with the database server's clock through GETDATE().
            // Their online rows stay in place, because the DELETE below only touches guest rows.
            string sql = string.Format("UPDATE [{0}users] SET [onlinestate]=0,[lastactivity]=GETDATE() WHERE [uid] IN (SELECT [userid] FROM [{0}online] WHERE [userid]>0 AND [ip]=@ip)", BaseConfigs.GetTablePrefix);
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);

            if (ip != "0.0.0.0")
            {
                sql = string.Format("DELETE FROM [{0}online] WHERE [userid]=-1 AND [ip]=@ip", BaseConfigs.GetTablePrefix);
                // The count returned covers only the guest rows (userid -1) that this statement
                // removed. The users UPDATE above is not counted.
                return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
            }
            return 0;
        }


        /// <summary>
        /// 删除符合条件的在线列表
        /// </summary>
        /// <param name="olid">主键</param>
        /// <returns>改变的行数</returns>
        public int DeleteRows(int olid)
        {

            // The result is 0 when no online row has this olid.
            DbParameter prams = DbHelper.MakeInParam("@olid", (DbType)SqlDbType.Int, 4, olid);

            string sql = string.Format("DELETE FROM [{0}online] WHERE [olid]=@olid", BaseConfigs.GetTablePrefix);
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        #endregion

        #region news-daoimpl

        /// <summary>
        /// 添加资讯
        /// </summary>
        /// <param name="_newsinfo">资讯对象</param>
        /// <returns>插入的新闻id</returns>
        public int PostNews(NewsInfo _newsinfo)
        {
            // The parameters follow the INSERT column order below. @content is NText with size 0,
            // so the body has no declared length limit.
            DbParameter[] prams = {
				        DbHelper.MakeInParam("@uid",(DbType)SqlDbType.Int,4,_newsinfo.Uid),
						DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,_newsinfo.Sortid),
						DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_newsinfo.Typeid),
						DbHelper.MakeInParam("@title",(DbType)SqlDbType.NVarChar,60,_newsinfo.Title),
						DbHelper.MakeInParam("@color",(DbType)SqlDbType.Char,7,_newsinfo.Color),
						DbHelper.MakeInParam("@keywords",(DbType)SqlDbType.NVarChar,50,_newsinfo.Keywords),
						DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_newsinfo.Otherurl),
						DbHelper.MakeInParam("@content",(DbType)SqlDbType.NText,0,_newsinfo.Content),
						DbHelper.MakeInParam("@introdution",(DbType)SqlDbType.NVarChar,200,_newsinfo.Introdution),
						DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,50,_newsinfo.Img),
						DbHelper.MakeInParam("@res",(DbType)SqlDbType.NVarChar,50,_newsinfo.Res),
						DbHelper.MakeInParam("@author",(DbType)SqlDbType.NVarChar,50,_newsinfo.Author),
						DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,_newsinfo.Postdatetime),
						DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_newsinfo.Attachments),
						DbHelper.MakeInParam("@editor",(DbType)SqlDbType.NVarChar,50,_newsinfo.Editor),
						DbHelper.MakeInParam("@auditer",(DbType)SqlDbType.NVarChar,20,_newsinfo.Auditer),
						DbHelper.MakeInParam("@auditdatetime",(DbType)SqlDbType.DateTime,8,_newsinfo.Auditdatetime),
						DbHelper.MakeInParam("@state",(DbType)SqlDbType.Int,4,_newsinfo.State),
						DbHelper.MakeInParam("@isrec",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsRec),
						DbHelper.MakeInParam("@istop",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsTop),
						DbHelper.MakeInParam("@isfocus",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsFocus),
						DbHelper.MakeInParam("@isnews",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsNews),
						DbHelper.MakeInParam("@isimgnews",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsImgnews),
						DbHelper.MakeInParam("@isindex",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsIndex),
						DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_newsinfo.AllowComment)
            };

            // SELECT SCOPE_IDENTITY() runs in the same batch as the INSERT. It therefore returns
            // the identity created by this statement in this scope, and not one created by another
            // session or by a trigger.
            string sql = string.Format("INSERT INTO [{0}news] ([uid],[sortid],[typeid],[title],[color],[keywords],[otherurl],[content],[introdution],[img],[res],[author],[postdatetime],[attachments],[editor],[auditer],[auditdatetime],[state],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex],[allowcomment]) VALUES (@uid,@sortid,@typeid,@title,@color,@keywords,@otherurl,@content,@introdution,@img,@res,@author,@postdatetime,@attachments,@editor,@auditer,@auditdatetime,@state,@isrec,@istop,@isfocus,@isnews,@isimgnews,@isindex,@allowcomment);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);

            // The scalar is turned into text and then parsed. An identity of 42 comes back as 42.
            // Text that does not parse as an int gives -1.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql, prams).ToString(), -1);
        }

        /// <summary>
        /// 更新资讯
        /// </summary>
        /// <param name="_newsinfo">资讯对象</param>
        public void UpdateNews(NewsInfo _newsinfo)
        {
            // This method never writes uid and sortid, so an edit keeps the original poster and
            // category. To move an item to another category, use the UpdateNews(idlist, sortid)
            // overload.
            DbParameter[] prams = {
						DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_newsinfo.Typeid),
						DbHelper.MakeInParam("@title",(DbType)SqlDbType.NVarChar,60,_newsinfo.Title),
						DbHelper.MakeInParam("@color",(DbType)SqlDbType.Char,7,_newsinfo.Color),
						DbHelper.MakeInParam("@keywords",(DbType)SqlDbType.NVarChar,50,_newsinfo.Keywords),
						DbHelper.MakeInParam("@otherurl",(DbType)SqlDbType.NVarChar,255,_newsinfo.Otherurl),
						DbHelper.MakeInParam("@content",(DbType)SqlDbType.NText,0,_newsinfo.Content),
						DbHelper.MakeInParam("@introdution",(DbType)SqlDbType.NVarChar,200,_newsinfo.Introdution),
						DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,50,_newsinfo.Img),
						DbHelper.MakeInParam("@res",(DbType)SqlDbType.NVarChar,50,_newsinfo.Res),
						DbHelper.MakeInParam("@author",(DbType)SqlDbType.NVarChar,50,_newsinfo.Author),
						DbHelper.MakeInParam("@postdatetime",(DbType)SqlDbType.DateTime,8,_newsinfo.Postdatetime),
						DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,255,_newsinfo.Attachments),
						DbHelper.MakeInParam("@editor",(DbType)SqlDbType.NVarChar,50,_newsinfo.Editor),
						DbHelper.MakeInParam("@auditer",(DbType)SqlDbType.NVarChar,20,_newsinfo.Auditer),
						DbHelper.MakeInParam("@auditdatetime",(DbType)SqlDbType.DateTime,8,_newsinfo.Auditdatetime),
						DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_newsinfo.State),
						DbHelper.MakeInParam("@isrec",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsRec),
                        DbHelper.MakeInParam("@istop",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsTop),
						DbHelper.MakeInParam("@isfocus",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsFocus),
						DbHelper.MakeInParam("@isnews",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsNews),
						DbHelper.MakeInParam("@isimgnews",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsImgnews),
						DbHelper.MakeInParam("@isindex",(DbType)SqlDbType.SmallInt,2,_newsinfo.IsIndex),
						DbHelper.MakeInParam("@allowcomment",(DbType)SqlDbType.SmallInt,2,_newsinfo.AllowComment),
                        DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_newsinfo.Id)
            };

            // When no row has this id, nothing changes and no error is raised. The method returns
            // nothing, so the caller cannot tell this case apart from a successful update.
            string sql = string.Format("UPDATE [{0}news] SET [typeid]=@typeid,[title]=@title,[color]=@color,[keywords]=@keywords,[otherurl]=@otherurl,[content]=@content,[introdution]=@introdution,[img]=@img,[res]=@res,[author]=@author,[postdatetime]=@postdatetime,[attachments]=@attachments,[editor]=@editor,[auditer]=@auditer,[auditdatetime]=@auditdatetime,[state]=@state,[isrec]=@isrec,[istop]=@istop,[isfocus]=@isfocus,[isnews]=@isnews,[isimgnews]=@isimgnews,[isindex]=@isindex,[allowcomment]=@allowcomment WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 批量修改资讯分类
        /// </summary>
        public int UpdateNews(string idlist, int sortid)
        {
            // Moving items to another category also resets typeid to 0 in the same statement.
            DbParameter prams = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            // For example, an idlist of "3, 7,x" is reduced by SafeIdList to "3,7", so the
            // statement becomes ... WHERE [id] IN (3,7).
            string sql = string.Format("UPDATE [{0}news] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            // The return value is the number of news rows moved.
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 更新资讯浏览数
        /// </summary>
        /// <param name="id">资讯id</param>
        /// <param name="viewcount">浏览数</param>
        /// <returns>受影响行数</returns>
        public int UpdateNewsViewCount(int id, int viewcount)
        {
            DbParameter[] prams = {
					DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id),
					DbHelper.MakeInParam("@viewcount",(DbType)SqlDbType.Int,4,viewcount)
                };

            // The stored procedure is named with the table prefix followed by updatenewsviewcount.
            // How it applies @viewcount is decided in the database, not here.
            string sql = BaseConfigs.GetTablePrefix + "updatenewsviewcount";

            return DbHelper.ExecuteNonQuery(CommandType.StoredProcedure, sql, prams);
        }

        /// <summary>
        /// 更新资讯评论数,增减
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="commentcount">评论数，正负数</param>
        /// <returns>改变的行数</returns>
        public int UpdateNewsCommentCount(int id, int commentcount)
        {
            DbParameter[] prams = {
					DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id),
					DbHelper.MakeInParam("@commentcount",(DbType)SqlDbType.Int,4,commentcount)
                };

            // The delta is applied inside the UPDATE, so no separate read happens whose result a
            // concurrent change could make stale. For example, 10 comments with a commentcount of
            // -2 leave 8.
            string sql = string.Format("UPDATE [{0}news]  SET [comments]= [comments] + @commentcount WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 更新新闻logo
        /// </summary>
        /// <param name="img">logo</param>
        /// <param name="newid">新闻编号</param>
        public void UpdateNewsImg(string img, int newid)
        {
            // The parameter @newid is the id of the news row whose image is replaced.
            DbParameter[] prams = {
									  DbHelper.MakeInParam("@img",(DbType)SqlDbType.NVarChar,50,img),
									  DbHelper.MakeInParam("@newid",(DbType)SqlDbType.Int,4,newid)
			};
            string sql = string.Format("UPDATE [{0}news] SET [img]=@img  WHERE [id]=@newid", BaseConfigs.GetTablePrefix);

            DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 更新资讯发布状态,开放ID列表范围修改
        /// </summary>
        /// <param name="idlist">编号列表</param>
        /// <param name="status">状态</param>
        /// <param name="auditer">审核人</param>
        /// <param name="auditdatetime">审核日期时间</param>
        /// <returns>改变的行数</returns>
        public int UpdateNewsStatus(string idlist, int status, string auditer, string auditdatetime)
        {
            // auditdatetime arrives as a string but is bound as DateTime. It must therefore be
            // text that converts to a date and time when the command runs.
            DbParameter[] prams = {
									DbHelper.MakeInParam("@status",(DbType)SqlDbType.SmallInt,2,status),
									DbHelper.MakeInParam("@auditer",(DbType)SqlDbType.NVarChar,20,auditer),
									 DbHelper.MakeInParam("@auditdatetime",(DbType)SqlDbType.DateTime,8,auditdatetime)
                };

            // Every listed id gets the same state, auditer and audit time. Ids with no matching
            // row are ignored.
            string sql = string.Format("UPDATE [{0}news] SET [state]=@status,[auditer]=@auditer,[auditdatetime]=@auditdatetime  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));

            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 删除资讯
        /// </summary>
        /// <param name="idlist">编号列表</param>
        public void DeleteNews(string idlist)
        {
            // News rows go first, then comments whose newsid is in the same list. Both statements
            // clean the same idlist through SafeIdList, so they target the same ids.
            string sql = string.Format("DELETE FROM [{0}news] WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            DbHelper.ExecuteNonQuery(CommandType.Text, sql);

            //删除资讯评论
            sql = string.Format("DELETE  FROM [{0}newscomments] WHERE  [newsid] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 获取新闻信息
        /// </summary>
        /// <param name="id">新闻编号</param>
        public IDataReader GetNewsInfo(int id)
        {
            // The stored procedure named with the prefix plus getnewsinfo decides which columns
            // the reader returns.
            DbParameter prams = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);

            string sql = BaseConfigs.GetTablePrefix + "getnewsinfo";

            return DbHelper.ExecuteReader(CommandType.StoredProcedure, sql, prams);
        }

        /// <summary>
        /// 获取资讯标题
        /// </summary>
        ///<param name="newsid">资讯编号</param>
        public string GetNewsTitle(int newsid)
        {
            DbParameter prams = DbHelper.MakeInParam("@newsid", (DbType)SqlDbType.Int, 4, newsid);
            // TOP 1 limits the result to a single row, even though id is expected to match at most
            // one.
            string sql = string.Format("SELECT TOP 1 [title] FROM [{0}news] WHERE [id]=@newsid", BaseConfigs.GetTablePrefix);

            // The id must exist, because Rows[0] is read without a check. A NULL title comes back
            // as an empty string through DBNull.ToString().
            return DbHelper.ExecuteDataset(CommandType.Text, sql, prams).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 根据新闻ID取出附件地址
        /// </summary>
        /// <param name="newsid">资讯ID</param>
        public string GetNewsAttachments(int newsid)
        {
            DbParameter prams = DbHelper.MakeInParam("@newsid", (DbType)SqlDbType.Int, 4, newsid);
            string sql = string.Format("SELECT TOP 1 [attachments] FROM [{0}news] WHERE [id]=@newsid", BaseConfigs.GetTablePrefix);

            return DbHelper.ExecuteDataset(CommandType.Text, sql, prams).Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 得到总记录数
        /// </summary>
        /// <param name="condition">条件</param>
        public int GetNewsRecordCount(string condition)
        {
            // Only the empty string is replaced. id>0 is used as an always-true filter, so the
            // WHERE clause below still has a left side for its AND. Any other condition is
            // inserted as raw SQL and must be a complete boolean expression.
            if (condition == "")
            {
                condition = string.Format("[{0}news].[id]>0", BaseConfigs.GetTablePrefix);
            }
            // Only rows with state 1 are counted, whatever condition is given.
            string sql = string.Format("SELECT COUNT([id]) FROM [{0}news] WHERE {1} AND [{0}news].state=1", BaseConfigs.GetTablePrefix, condition);

            // COUNT always returns exactly one row, so Rows[0][0] is present even when nothing
            // matches.
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, sql).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// 获取资讯列表
        /// </summary>
        public IDataReader GetNewsList(int pagesize, int currentpage, string condition)
        {
            // The same id>0 default as in GetNewsRecordCount. Here it is handed to the stored
            // procedure instead of being formatted in.
            if (condition == "")
            {
                condition = string.Format("[{0}news].[id]>0", BaseConfigs.GetTablePrefix);
            }
            // The condition travels as a VarChar of up to 1000 characters. The paging by pagesize
            // and currentpage happens inside the getnewslist procedure.
            DbParameter[] prams = {
			                   DbHelper.MakeInParam("@pagesize",(DbType)SqlDbType.Int,4,pagesize),
							   DbHelper.MakeInParam("@currentpage",(DbType)SqlDbType.Int,4,currentpage),
							   DbHelper.MakeInParam("@condition",(DbType)SqlDbType.VarChar,1000,condition)
		    };
            string sql = BaseConfigs.GetTablePrefix + "getnewslist";

            return DbHelper.ExecuteReader(CommandType.StoredProcedure, sql, prams);
        }

        /// <summary>
        /// 获取热门资讯
        /// </summary>
        /// <param name="days">天数</param>
        /// <param name="pagesize">抓取数量</param>
        public IDataReader GetHotNewsList(int days, int pagesize)
        {
            // Only days is bound as a parameter. pagesize is an int formatted into TOP, so it can
            // only be digits.
            DbParameter prams = DbHelper.MakeInParam("@days", (DbType)SqlDbType.Int, 4, days);

            // DATEDIFF(day, ...) counts day boundaries crossed. So days 0 keeps items posted
            // today, and days 7 also keeps items up to seven boundaries back. Only state 1 rows
            // are read, the most viewed come first, and the content column is left out.
            string sql = string.Format("SELECT TOP {1} [id],[sortid],[typeid],[title],[color],[keywords],[otherurl],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex] FROM [{0}news]  WHERE [state]=1 AND DATEDIFF(day,postdatetime,getdate())<=@days  ORDER BY [views] DESC", BaseConfigs.GetTablePrefix, pagesize.ToString());

            return DbHelper.ExecuteReader(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 得到资讯后台管理用的字符串
        /// </summary>
        /// <param name="sortid">分类编号</param>
        public string NewsBindStr(int sortid)
        {
            // The SQL is returned, not run. The LEFT JOINs keep news rows whose typeid or uid has
            // no match, with NULL typename, username and realname. Rows are sorted by state
            // ascending, then newest postdatetime, then highest id.
            string str = string.Format("SELECT [{0}news].[id],[{0}news].[sortid],[{0}news].[typeid],[{0}news].[title],[{0}news].[color],[{0}news].[keywords],[{0}news].[otherurl],[{0}news].[introdution],[{0}news].[img],[{0}news].[res],[{0}news].[author],[{0}news].[postdatetime],[{0}news].[views],[{0}news].[comments],[{0}news].[isrec],[{0}news].[istop],[{0}news].[isfocus],[{0}news].[isnews],[{0}news].[isimgnews],[{0}news].[isindex],[{0}news].[auditer],[{0}news].[auditdatetime],[{0}news].[state],[{0}infotype].[typename],[{0}users].[username],[{0}users].[realname] FROM [{0}news] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}news].[typeid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}news].[uid] WHERE [{0}news].[sortid]={1} ORDER BY [{0}news].[state] ASC,[{0}news].[postdatetime] DESC,[{0}news].[id] DESC", BaseConfigs.GetTablePrefix, sortid.ToString());
            return str;
        }

        /// <summary>
        /// 得到资讯后台管理用的字符串
        /// </summary>
        /// <param name="sortid">分类编号</param>
        /// <param name="uid">用户id</param>
        public string NewsBindStr(int sortid, int uid)
        {
            // Same query as the one-argument overload, with an extra filter on the author uid.
            // Both ints are formatted directly into the text.
            string str = string.Format("SELECT [{0}news].[id],[{0}news].[sortid],[{0}news].[typeid],[{0}news].[title],[{0}news].[color],[{0}news].[keywords],[{0}news].[otherurl],[{0}news].[introdution],[{0}news].[img],[{0}news].[res],[{0}news].[author],[{0}news].[postdatetime],[{0}news].[views],[{0}news].[comments],[{0}news].[isrec],[{0}news].[istop],[{0}news].[isfocus],[{0}news].[isnews],[{0}news].[isimgnews],[{0}news].[isindex],[{0}news].[auditer],[{0}news].[auditdatetime],[{0}news].[state],[{0}infotype].[typename],[{0}users].[username],[{0}users].[realname] FROM [{0}news] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}news].[typeid] LEFT JOIN [{0}users] ON [{0}users].[uid]=[{0}news].[uid] WHERE [{0}news].[sortid]={1} AND [{0}news].[uid]={2} ORDER BY [{0}news].[state] ASC,[{0}news].[postdatetime] DESC,[{0}news].[id] DESC", BaseConfigs.GetTablePrefix, sortid.ToString(), uid.ToString());
            return str;
        }

        #endregion

        #region link-daoimpl

        /// <summary>
        /// 添加一条链接，返回其编号
        /// </summary>
        /// <param name="_linksinfo">链接对象</param>
        public int AddLink(LinksInfo _linksinfo)
        {
            // The parameters follow the INSERT column order below. uid and sortid are written only
            // here, because the update methods leave them alone.
            DbParameter[] prams = {
					    DbHelper.MakeInParam("@uid",(DbType)SqlDbType.Int,4,_linksinfo.Uid),
						DbHelper.MakeInParam("@sortid",(DbType)SqlDbType.Int,4,_linksinfo.Sortid),
						DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_linksinfo.Typeid),
						DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,_linksinfo.Displayorder),
						DbHelper.MakeInParam("@name",(DbType)SqlDbType.NVarChar,100,_linksinfo.Name),
						DbHelper.MakeInParam("@url",(DbType)SqlDbType.NVarChar,255,_linksinfo.Url),
						DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,200,_linksinfo.Note),
						DbHelper.MakeInParam("@logo",(DbType)SqlDbType.NVarChar,100,_linksinfo.Logo),
						DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,50,_linksinfo.Attachments),
						DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_linksinfo.State)
			};

            // As in PostNews, SCOPE_IDENTITY in the same batch returns the id that this insert
            // created.
            string sql = string.Format("INSERT INTO [{0}links] ([uid],[sortid],[typeid],[displayorder],[name],[url],[note],[logo],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@displayorder,@name,@url,@note,@logo,@attachments,@state);SELECT SCOPE_IDENTITY()", BaseConfigs.GetTablePrefix);

            // Unlike PostNews, unparseable text falls back to 0 rather than -1.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, sql, prams).ToString(), 0);
        }

        /// <summary>
        /// 更新链接
        /// </summary>
        /// <param name="_linksinfo">链接对象</param>
        public void UpdateLinksInfo(LinksInfo _linksinfo)
        {
            // This full update leaves uid and sortid alone. The category changes only through
            // UpdateLink(idlist, sortid).
            DbParameter[] prams = {
					    DbHelper.MakeInParam("@typeid",(DbType)SqlDbType.Int,4,_linksinfo.Typeid),
						DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,_linksinfo.Displayorder),
						DbHelper.MakeInParam("@name",(DbType)SqlDbType.NVarChar,100,_linksinfo.Name),
						DbHelper.MakeInParam("@url",(DbType)SqlDbType.NVarChar,255,_linksinfo.Url),
						DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,200,_linksinfo.Note),
						DbHelper.MakeInParam("@logo",(DbType)SqlDbType.NVarChar,100,_linksinfo.Logo),
						DbHelper.MakeInParam("@attachments",(DbType)SqlDbType.NVarChar,50,_linksinfo.Attachments),
						DbHelper.MakeInParam("@state",(DbType)SqlDbType.SmallInt,2,_linksinfo.State),
                        DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,_linksinfo.Id)
			};

            // When no row has this id, nothing changes and nothing is reported.
            string sql = string.Format("UPDATE [{0}links] SET [typeid]=@typeid,[displayorder]=@displayorder,[name]=@name,[url]=@url,[note]=@note,[logo]=@logo,[attachments]=@attachments,[state]=@state WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 更新链接
        /// </summary>
        /// <param name="id">链接编号</param>
        /// <param name="displayorder">排序号</param>
        /// <param name="name">链接名称</param>
        /// <param name="url">链接地址</param>
        /// <param name="note">备注</param>
        /// <param name="logo">logo图片地址</param>
        public int UpdateLink(int id, int displayorder, string name, string url, string note, string logo)
        {
            // A narrower edit than UpdateLinksInfo: typeid, attachments and state keep their
            // stored values.
            DbParameter[] prams = {
					DbHelper.MakeInParam("@displayorder",(DbType)SqlDbType.Int,4,displayorder),
					DbHelper.MakeInParam("@name",(DbType)SqlDbType.NVarChar,100,name),
					DbHelper.MakeInParam("@url",(DbType)SqlDbType.NVarChar,255,url),
					DbHelper.MakeInParam("@note",(DbType)SqlDbType.NVarChar,200,note),
					DbHelper.MakeInParam("@logo",(DbType)SqlDbType.NVarChar,100,logo),
					DbHelper.MakeInParam("@id",(DbType)SqlDbType.Int,4,id)
                };

            // The affected-row count is returned, so 0 means no link with this id exists.
            string sql = string.Format("UPDATE [{0}links] SET [displayorder]=@displayorder,[name]=@name,[url]=@url,[note]=@note,[logo]=@logo WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 批量修改链接分类
        /// </summary>
        public int UpdateLink(string idlist, int sortid)
        {
            // As with news, moving links to another category also resets typeid to 0.
            DbParameter prams = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            string sql = string.Format("UPDATE [{0}links] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));

            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 修改链接的状态,审核或加入黑名单等
        /// </summary>
        /// <param name="idlist">编号列表</param>
        /// <param name="state">状态码</param>
        public int UpdateLinksAvailable(string idlist, int state)
        {
            // A single state code is applied to every listed link.
            DbParameter prams = DbHelper.MakeInParam("@state", (DbType)SqlDbType.Int, 4, state);

            string sql = string.Format("UPDATE [{0}links] SET [state]=@state  WHERE [id] IN({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));

            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, prams);
        }

        /// <summary>
        /// 删除链接
        /// </summary>
        /// <param name="idlist">编号列表</param>
        /// <returns>受影响的行数</returns>
        public int DeleteLink(string idlist)
        {
            // When idlist holds no valid integer, SafeIdList yields "0" and the statement becomes
            // IN (0). It then matches only a link whose id is 0.
            string sql = string.Format("DELETE FROM [{0}links] WHERE [id] IN ({1})", BaseConfigs.GetTablePrefix, SafeIdList(idlist));
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql);
        }

        /// <summary>
        /// 获得链接信息
        /// </summary>
        /// <param name="id">链接编号</param>
        public IDataReader GetLinksInfo(int id)
        {
            DbParameter prams = DbHelper.MakeInParam("@id", (DbType)SqlDbType.Int, 4, id);

            // The reader yields at most one row, with every column of the links table.
            string sql = string.Format("SELECT TOP 1 * FROM [{0}links] WHERE [id]=@id", BaseConfigs.GetTablePrefix);

            return DbHelper.ExecuteReader(CommandType.Text, sql, prams);
        }

        /// <summary>
        ///  返回该分类链接排序号的最大值加1
        /// </summary>
        public int GetLinkMaxDisplayOrder(int sortid)
        {
            // MAX is taken only over links in the given sortid.
            DbParameter prams = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);

            string sql = string.Format("SELECT MAX([displayorder]) FROM [{0}links]  WHERE [sortid]=@sortid", BaseConfigs.GetTablePrefix);

            // A current maximum of 5 gives 6. MAX returns NULL for a sort with no links, and the
            // result is 1 when StrToInt falls back to its default of 0 for that value.
            return Utils.StrToInt(DbHelper.ExecuteDataset(CommandType.Text, sql, prams).Tables[0].Rows[0][0], 0) + 1;
        }

        #endregion

        /// <summary>
        /// 编号列表中的信息是否都属于给定栏目
        /// </summary>
        /// <param name="tablename">信息表名(不含前缀)</param>
        /// <param name="idlist">逗号分隔的编号列表</param>
        /// <param name="sortid">栏目编号</param>
        public bool IsInfoInSort(string tablename, string idlist, int sortid)
        {
            // tablename is appended to the prefix as raw text inside the brackets, so it must be a
            // plain table name without a prefix.
            DbParameter parm = DbHelper.MakeInParam("@sortid", (DbType)SqlDbType.Int, 4, sortid);
            // The query counts listed rows whose sortid differs from the given one. For ids 3 and
            // 7 with sortid 2, the method returns true when both rows have sortid 2. It returns
            // false when row 7 has sortid 4, because the count is then 1.
            string strSql = string.Format("SELECT COUNT([id]) FROM [{0}{1}] WHERE [id] IN({2}) AND [sortid]<>@sortid", BaseConfigs.GetTablePrefix, tablename, SafeIdList(idlist));
            // Ids with no row are not counted. So a list of nonexistent ids, or one that
            // SafeIdList reduces to "0", still yields true.
            return Utils.StrToInt(DbHelper.ExecuteScalar(CommandType.Text, strSql, parm), 0) == 0;
        }

        /// <summary>
        /// 只保留编号列表中的整数编号
        /// </summary>
        /// <param name="idlist">逗号分隔的编号列表</param>
        private static string SafeIdList(string idlist)
        {
            // Entries are collected as re-formatted ints, so the list later joined into SQL can
            // hold only digits, minus signs and commas.
            List<string> ids = new List<string>();
            if (idlist != null)
            {
                // Splitting on commas alone means spaces around entries are handled by the Trim
                // below, and an empty entry such as one between ",," is simply dropped.
                foreach (string item in idlist.Split(','))
                {
                    int id;
                    // Text that is not a whole number, or that is out of int range such as
                    // 99999999999, fails TryParse and is skipped.
                    if (int.TryParse(item.Trim(), out id))
                    {
                        // Formatting the parsed value back to text normalizes entries, so " 007"
                        // becomes "7". Duplicates are kept.
                        ids.Add(id.ToString());
                    }
                }
            }
            // When nothing survives, "0" is returned instead of an empty string, so callers' IN
            // (...) clauses stay valid SQL. For example, "3, x,  12" gives "3,12", while null or
            // "a,b" gives "0".
            return ids.Count > 0 ? string.Join(",", ids.ToArray()) : "0";
        }

    }

    #endregion
}
