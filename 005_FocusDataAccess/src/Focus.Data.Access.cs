/*
 * Builds and runs SQL for user groups, orders, downloadable documents and QQ customer-service
 * entries. The SQL uses the Access dialect, with bracketed names, TOP, NOW() and DATEDIFF("d",
 * ...). Every table name is the configured prefix from BaseConfigs.GetTablePrefix joined to a
 * fixed suffix, and DbHelper runs each statement. Single values reach the database as parameters
 * made by DbHelper.MakeInParam. Comma-separated id lists are reduced to integer tokens by
 * SafeIdList and then written into IN clauses. A few methods run nothing and return SQL text for
 * the caller to execute.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Collections.Generic;
using Focus.DataBase;
using Focus.Entity;
using Focus.Config;
using Focus.Common;
using Focus.Data;
namespace Focus.Data.Access {
    public partial class DataProvider : IDataProvider {
        ///<summary>
        ///根据id更新用户组显示顺序
        ///</summary>
        public void UpdateDisplayorderInUserGroupById(int displayorder,int id){
            // The values are listed in the same order as their placeholders in the statement
            // below. Keep that order when adding columns, because OLE DB text commands bind
            // parameters by position rather than by name.
            DbParameter[] parms ={
                                     DbHelper.MakeInParam("@displayorder",(DbType)OleDbType.Integer,4,displayorder),
									 DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id)
								};
					// The prefix is written straight into the table name, so each row of the user
					// group table is addressed here by its groupid.
					string cmdText=string.Format(@"UPDATE [{0}usergroups] SET [displayorder]=@displayorder WHERE [groupid]=@id",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteDataset(CommandType.Text,cmdText ,parms);
            
        }
        ///<summary>
        ///用户组树形菜单
        ///</summary>
        public string GetUserGroupTree(){
					// Only the id, name and parent id are selected. That is enough for a caller to
					// link each group under its parentid and build a tree.
					string cmdText=string.Format(@"SELECT [groupid],[groupname],[parentid] FROM [{0}usergroups]",BaseConfigs.GetTablePrefix);
		// The query is not run here; the caller receives the SQL text and executes it.
		return cmdText;
        }
        ///<summary>
        ///更新用户组显示顺序de字段
        ///</summary>
        public void UpdateUserGroupDisplayOrder(int minDisplayOrder){
					// Shifts every group whose order is strictly greater than minDisplayOrder up
					// by one, which frees the slot minDisplayOrder+1. For example, with orders 1,
					// 2, 3 and minDisplayOrder=1, they become 1, 3, 4, leaving 2 free. The integer
					// is formatted into the text rather than passed as a parameter.
					string cmdText=string.Format(@"UPDATE [{0}usergroups] SET [displayorder]=[displayorder]+1  WHERE [displayorder]>{1}",BaseConfigs.GetTablePrefix,minDisplayOrder.ToString());
					DbHelper.ExecuteNonQuery(CommandType.Text,cmdText);
            
        }
        ///<summary>
        ///根据groupid更新父用户组de子组字段
        ///</summary>
        public void UpdateSubUserGroupCount(int id){
            DbParameter parms= DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id);
					// Adds exactly one to the parent's subgroup count on each call; nothing in
					// this class decrements it.
					string cmdText=string.Format(@"UPDATE [{0}usergroups] SET [subgroupcount]=[subgroupcount]+1  WHERE [groupid]=@id",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms);
        }
        ///<summary>
        ///根据groupid获取用户组详细信息
        ///</summary>
        public System.Data.DataRow GetUserGroup(int groupid){
            DbParameter parms= DbHelper.MakeInParam("@groupid",(DbType)OleDbType.Integer,4,groupid);
					string cmdText=string.Format(@"SELECT TOP 1 * FROM [{0}usergroups] WHERE [groupid]=@groupid",BaseConfigs.GetTablePrefix);
					// Rows[0] is read without a check, so a groupid that matches no row throws
					// rather than returning null.
					return DbHelper.ExecuteDataset(CommandType.Text,cmdText,parms).Tables[0].Rows[0];
        }
        ///<summary>
        ///根据上级用户组id获取下一级用户组id集合
        ///</summary>
        public System.Data.DataTable GetIdInUserGroupByParentid(int parentid){
            DbParameter parms= DbHelper.MakeInParam("@parentid",(DbType)OleDbType.Integer,4,parentid);
					// Child ids come back sorted by display order, so callers see the children in
					// their configured sequence.
					string cmdText=string.Format(@"SELECT [groupid] FROM [{0}usergroups] WHERE [parentid]=@parentid ORDER BY [displayorder] ASC",BaseConfigs.GetTablePrefix);
					return DbHelper.ExecuteDataset(CommandType.Text,cmdText,parms).Tables[0];
        }
        ///<summary>
        ///判断系统或模板用户组
        ///</summary>
        public bool IsSystemOrTemplateUserGroup(int groupid){
            DbParameter parms= DbHelper.MakeInParam("@groupid",(DbType)OleDbType.Integer,4,groupid);
					// A group counts as protected when either its system flag or its type column
					// equals 1. The id must also match.
					string cmdText=string.Format(@"SELECT TOP 1 *  FROM [{0}usergroups] WHERE ([system]=1 OR [type]=1) AND [groupid]=@groupid",BaseConfigs.GetTablePrefix);
					// The result is true when at least one row comes back; an unknown groupid
					// gives false.
					return DbHelper.ExecuteDataset(CommandType.Text,cmdText,parms).Tables[0].Rows.Count>0 ? true:false ;
        }
        ///<summary>
        ///添加订单
        ///</summary>
        public void PostOrder(OrderInfo _orderinfo){
            // The array matches the column order of the INSERT below. Content is a VarWChar with
            // size 0, so its length is not capped here, while most text fields are declared with
            // 50 characters.
            DbParameter[] parms ={
                                     DbHelper.MakeInParam("@uid",(DbType)OleDbType.Integer,4,_orderinfo.Uid),
									 DbHelper.MakeInParam("@sortid",(DbType)OleDbType.Integer,4,_orderinfo.Sortid),
									 DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,_orderinfo.Typeid),
									 DbHelper.MakeInParam("@productid",(DbType)OleDbType.VarChar,50,_orderinfo.Productid),
									 DbHelper.MakeInParam("@productname",(DbType)OleDbType.VarChar,50,_orderinfo.Productname),
									 DbHelper.MakeInParam("@price",(DbType)OleDbType.VarChar,10,_orderinfo.Price),
									 DbHelper.MakeInParam("@ordercount",(DbType)OleDbType.VarChar,50,_orderinfo.Ordercount),
									 DbHelper.MakeInParam("@name",(DbType)OleDbType.VarChar,50,_orderinfo.Name),
									 DbHelper.MakeInParam("@address",(DbType)OleDbType.VarChar,50,_orderinfo.Address),
									 DbHelper.MakeInParam("@email",(DbType)OleDbType.VarChar,50,_orderinfo.Email),
									 DbHelper.MakeInParam("@phone",(DbType)OleDbType.VarChar,50,_orderinfo.Phone),
									 DbHelper.MakeInParam("@fax",(DbType)OleDbType.VarChar,50,_orderinfo.Fax),
									 DbHelper.MakeInParam("@content",(DbType)OleDbType.VarWChar,0,_orderinfo.Content),
									 DbHelper.MakeInParam("@postdatetime",(DbType)OleDbType.DBTimeStamp,8,_orderinfo.Postdatetime),
									 DbHelper.MakeInParam("@state",(DbType)OleDbType.Integer,4,_orderinfo.State)
								};
					// No id column is supplied, so the table is expected to generate one; that
					// value is not returned to the caller.
					string cmdText=string.Format(@"INSERT INTO [{0}orders] ([uid],[sortid],[typeid],[productid],[productname],[price],[ordercount],[name],[address],[email],[phone],[fax],[content],[postdatetime],[state]) VALUES (@uid,@sortid,@typeid,@productid,@productname,@price,@ordercount,@name,@address,@email,@phone,@fax,@content,@postdatetime,@state)",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms); 
        }
        ///<summary>
        ///更新订单
        ///</summary>
        public void UpdateOrder(OrderInfo _orderinfo){
            // Uid, sortid, productid and postdatetime are not in the SET list, so an update keeps
            // the values they had when the order was posted. The id comes last because it belongs
            // to the WHERE clause after all the SET placeholders.
            DbParameter[] parms ={
                                     DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,_orderinfo.Typeid),
									 DbHelper.MakeInParam("@productname",(DbType)OleDbType.VarChar,50,_orderinfo.Productname),
									 DbHelper.MakeInParam("@price",(DbType)OleDbType.VarChar,10,_orderinfo.Price),
									 DbHelper.MakeInParam("@ordercount",(DbType)OleDbType.VarChar,50,_orderinfo.Ordercount),
									 DbHelper.MakeInParam("@name",(DbType)OleDbType.VarChar,50,_orderinfo.Name),
									 DbHelper.MakeInParam("@address",(DbType)OleDbType.VarChar,50,_orderinfo.Address),
									 DbHelper.MakeInParam("@email",(DbType)OleDbType.VarChar,50,_orderinfo.Email),
									 DbHelper.MakeInParam("@phone",(DbType)OleDbType.VarChar,50,_orderinfo.Phone),
									 DbHelper.MakeInParam("@fax",(DbType)OleDbType.VarChar,50,_orderinfo.Fax),
									 DbHelper.MakeInParam("@content",(DbType)OleDbType.VarWChar,0,_orderinfo.Content),
									 DbHelper.MakeInParam("@state",(DbType)OleDbType.Integer,4,_orderinfo.State),
									 DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,_orderinfo.Id)
								};
					string cmdText=string.Format(@"UPDATE [{0}orders] SET [typeid]=@typeid,[productname]=@productname,[price]=@price,[ordercount]=@ordercount,[name]=@name,[address]=@address,[email]=@email,[phone]=@phone,[fax]=@fax,[content]=@content,[state]=@state WHERE [id]=@id",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms); 
        }
        ///<summary>
        ///批量删除订单
        ///</summary>
        public void DeleteOrder(string idlist){
				// The id list goes through SafeIdList and is then written into the IN clause.
				// Input "4, 7,abc,9" becomes "4,7,9", so only those three orders are deleted.
				string cmdText=string.Format(@"DELETE FROM [{0}orders] WHERE [id] IN({1})",BaseConfigs.GetTablePrefix,SafeIdList(idlist));
				DbHelper.ExecuteNonQuery(CommandType.Text,cmdText);
        }
        ///<summary>
        ///获取单个订单信息
        ///</summary>
        public IDataReader GetOrderInfo(int id){
            DbParameter parms= DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id);
					// The caller owns the returned reader and should close or dispose it once the
					// single row has been read.
					string cmdText=string.Format(@"SELECT TOP 1 [{0}orders].* FROM [{0}orders] WHERE [{0}orders].[id]=@id",BaseConfigs.GetTablePrefix);
				 return DbHelper.ExecuteReader(CommandType.Text,cmdText,parms);    
        }
        ///<summary>
        ///更新多个订单状态
        ///</summary>
        public int UpdateOrderStatus(string idlist,int status){
				// Status is sent as a SmallInt even though the method takes an int, so it must fit
				// in 16 bits.
				DbParameter parms= DbHelper.MakeInParam("@status",(DbType)OleDbType.SmallInt,2,status);
					// Every order named in the filtered list gets the same state; the result of
					// ExecuteNonQuery is passed back to the caller.
					string cmdText=string.Format(@"UPDATE [{0}orders] SET [state]=@status  WHERE [id] IN({1})",BaseConfigs.GetTablePrefix,SafeIdList(idlist));
				return DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms);    
        }
        ///<summary>
        ///根据产品id获取订单表
        ///</summary>
        public string OrderBindStr(int pid){
					// The product id is formatted into the SQL text as an integer. Orders are
					// sorted newest id first, and the caller runs the returned string.
					string sqlstr=string.Format(@"SELECT [{0}orders].* FROM [{0}orders] WHERE [{0}orders].[productid]={1} ORDER BY [{0}orders].[id] DESC",BaseConfigs.GetTablePrefix,pid.ToString());
		return sqlstr;
        }
        ///<summary>
        ///获取所有订单表
        ///</summary>
        public string OrderBindStr(){
	    // Same ordering as the product-filtered overload, but with no WHERE clause, so all orders
	    // are returned.
	    string sqlstr=string.Format(@"SELECT [{0}orders].* FROM [{0}orders] ORDER BY [{0}orders].[id] DESC",BaseConfigs.GetTablePrefix);
		return sqlstr;
        }
        ///<summary>
        ///添加文档
        ///</summary>
        public int PostDownLoad(DownLoadInfo _downloadinfo){
            // Star, firstindex and state are SmallInt parameters, and note is an unbounded
            // VarWChar. The order must match the column list of the INSERT below.
            DbParameter[] parms ={
                                     DbHelper.MakeInParam("@uid",(DbType)OleDbType.Integer,4,_downloadinfo.Uid),
									 DbHelper.MakeInParam("@sortid",(DbType)OleDbType.Integer,4,_downloadinfo.Sortid),
									 DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,_downloadinfo.Typeid),
									 DbHelper.MakeInParam("@softname",(DbType)OleDbType.VarChar,100,_downloadinfo.Softname),
									 DbHelper.MakeInParam("@poster",(DbType)OleDbType.VarChar,20,_downloadinfo.Poster),
									 DbHelper.MakeInParam("@share",(DbType)OleDbType.VarChar,100,_downloadinfo.Share),
									 DbHelper.MakeInParam("@system",(DbType)OleDbType.VarChar,100,_downloadinfo.System),
									 DbHelper.MakeInParam("@star",(DbType)OleDbType.SmallInt,2,_downloadinfo.Star),
									 DbHelper.MakeInParam("@keyword",(DbType)OleDbType.VarChar,50,_downloadinfo.Keyword),
									 DbHelper.MakeInParam("@filesize",(DbType)OleDbType.VarChar,20,_downloadinfo.FileSize),
									 DbHelper.MakeInParam("@note",(DbType)OleDbType.VarWChar,0,_downloadinfo.Note),
									 DbHelper.MakeInParam("@download1",(DbType)OleDbType.VarChar,255,_downloadinfo.Download1),
									 DbHelper.MakeInParam("@download2",(DbType)OleDbType.VarChar,255,_downloadinfo.Download2),
									 DbHelper.MakeInParam("@postdatetime",(DbType)OleDbType.DBTimeStamp,8,_downloadinfo.Postdatetime),
									 DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar,50,_downloadinfo.Img),
									 DbHelper.MakeInParam("@firstindex",(DbType)OleDbType.SmallInt,2,_downloadinfo.Firstindex),
									 DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255,_downloadinfo.Attachments),
									 DbHelper.MakeInParam("@state",(DbType)OleDbType.SmallInt,2,_downloadinfo.State)
								};
					string cmdText=string.Format(@"INSERT INTO [{0}downloads] ([uid],[sortid],[typeid],[softname],[poster],[share],[system],[star],[keyword],[filesize],[note],[download1],[download2],[postdatetime],[img],[firstindex],[attachments],[state]) VALUES (@uid,@sortid,@typeid,@softname,@poster,@share,@system,@star,@keyword,@filesize,@note,@download1,@download2,@postdatetime,@img,@firstindex,@attachments,@state)",BaseConfigs.GetTablePrefix);
	 
                    // C# requires an out argument to be assigned by the called method, so this -1
                    // is always replaced by the value the out overload of ExecuteNonQuery writes.
                    int newid=-1;
					DbHelper.ExecuteNonQuery(out newid,CommandType.Text,cmdText,parms);
                    return newid;
        }
        ///<summary>
        ///更新文档
        ///</summary>
        public void UpdateDownLoad(DownLoadInfo _downloadinfo){
            // Uid and sortid are not in the SET list, so they keep their inserted values;
            // UpdateDownLoadSort is the method that changes the sortid. Softname is declared with
            // 50 characters here but 100 in PostDownLoad.
            DbParameter[] parms ={
                                     DbHelper.MakeInParam("@typeid",(DbType)OleDbType.Integer,4,_downloadinfo.Typeid),
									 DbHelper.MakeInParam("@softname",(DbType)OleDbType.VarChar,50,_downloadinfo.Softname),
									 DbHelper.MakeInParam("@poster",(DbType)OleDbType.VarChar,20,_downloadinfo.Poster),
									 DbHelper.MakeInParam("@share",(DbType)OleDbType.VarChar,100,_downloadinfo.Share),
									 DbHelper.MakeInParam("@system",(DbType)OleDbType.VarChar,100,_downloadinfo.System),
									 DbHelper.MakeInParam("@star",(DbType)OleDbType.SmallInt,2,_downloadinfo.Star),
									 DbHelper.MakeInParam("@keyword",(DbType)OleDbType.VarChar,50,_downloadinfo.Keyword),
									 DbHelper.MakeInParam("@filesize",(DbType)OleDbType.VarChar,20,_downloadinfo.FileSize),
									 DbHelper.MakeInParam("@note",(DbType)OleDbType.VarWChar,0,_downloadinfo.Note),
									 DbHelper.MakeInParam("@download1",(DbType)OleDbType.VarChar,255,_downloadinfo.Download1),
									 DbHelper.MakeInParam("@download2",(DbType)OleDbType.VarChar,255,_downloadinfo.Download2),
									 DbHelper.MakeInParam("@postdatetime",(DbType)OleDbType.Date,8,_downloadinfo.Postdatetime),
									 DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar,50,_downloadinfo.Img),
									 DbHelper.MakeInParam("@firstindex",(DbType)OleDbType.SmallInt,2,_downloadinfo.Firstindex),
									 DbHelper.MakeInParam("@attachments",(DbType)OleDbType.VarChar,255,_downloadinfo.Attachments),
									 DbHelper.MakeInParam("@state",(DbType)OleDbType.SmallInt,2,_downloadinfo.State),
									 DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,_downloadinfo.Id)
								};
					// The parameters are bound by position, so the SET placeholders must stay in
					// the order of the array above, with @id last.
					string cmdText=string.Format(@"UPDATE [{0}downloads] SET [typeid]=@typeid,[softname]=@softname,[poster]=@poster,[share]=@share,[system]=@system,[star]=@star,[keyword]=@keyword,[fileSize]=@fileSize,[note]=@note,[download1]=@download1,[download2]=@download2,[postdatetime]=@postdatetime,[img]=@img,[firstindex]=@firstindex,[attachments]=@attachments,[state]=@state WHERE [id]=@id",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms); 
        }
        ///<summary>
        ///更新文档栏目
        ///</summary>
        public int UpdateDownLoadSort(string idlist,int sortid){
					// Every listed document moves to the new sort.
					DbParameter parms= DbHelper.MakeInParam("@sortid",(DbType)OleDbType.Integer,4,sortid);
					// Moving documents also resets their typeid to 0, because a type chosen under
					// the old sort is not carried over.
					string cmdText=string.Format(@"UPDATE [{0}downloads] SET [sortid]=@sortid, [typeid]=0 WHERE [id] IN ({1})",BaseConfigs.GetTablePrefix,SafeIdList(idlist));
					return DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms); 
        }
        ///<summary>
        ///批量更新文档状态
        ///</summary>
        public int UpdateDownLoadStatus(string idlist,int state){
				DbParameter parms= DbHelper.MakeInParam("@state",(DbType)OleDbType.SmallInt,2,state);
					// The same state is applied to every id that survives SafeIdList.
					string cmdText=string.Format(@"UPDATE [{0}downloads] SET [state]=@state  WHERE [id] IN({1})",BaseConfigs.GetTablePrefix,SafeIdList(idlist));
				return DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms);    
        }
        ///<summary>
        ///更新文档评论数
        ///</summary>
        public int UpdateDownLoadCount(int id,int scount){
            DbParameter[] parms ={
                                    DbHelper.MakeInParam("@scount",(DbType)OleDbType.Integer,4,scount),
									DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id)
								};
					// The count is adjusted relative to its current value. For example, with
					// scount=1 a stored value of 5 becomes 6, and a negative scount lowers it.
					string cmdText=string.Format(@"UPDATE [{0}downloads]  SET [scount]= [scount] + @scount WHERE [id]=@id",BaseConfigs.GetTablePrefix);
					return DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms);
   
        }
        ///<summary>
        ///更新文档图片
        ///</summary>
        public void UpdateDownLoadImg(string img,int id){
            DbParameter[] parms ={
                                     DbHelper.MakeInParam("@img",(DbType)OleDbType.VarChar,50,img),
									 DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id)
								};
					// Only the image column changes; the rest of the document row is left as it
					// is.
					string cmdText=string.Format(@"UPDATE [{0}downloads] SET [img]=@img  WHERE [id]=@id",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms); 
        }
        ///<summary>
        ///批量删除文档
        ///</summary>
        public int DeleteDownLoad(string idlist){
				// Ids are filtered through SafeIdList before the DELETE, and the call's result is
				// returned to the caller.
				string cmdText=string.Format(@"DELETE FROM [{0}downloads] WHERE [id] IN ({1})",BaseConfigs.GetTablePrefix,SafeIdList(idlist));
				return DbHelper.ExecuteNonQuery(CommandType.Text,cmdText); 
        }
        ///<summary>
        ///获取文档信息
        ///</summary>
        public IDataReader GetDownLoadInfo(int id){
            // Reads one document row by id. As with GetOrderInfo, the caller must dispose the
            // returned reader.
            DbParameter parms= DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id);
					
					string cmdText=string.Format(@"SELECT TOP 1 * FROM [{0}downloads] WHERE [id]=@id",BaseConfigs.GetTablePrefix);
		
				 return DbHelper.ExecuteReader(CommandType.Text,cmdText,parms);    
        }
        ///<summary>
        ///获取文档名称
        ///</summary>
        public string GetDownLoadSoftName(int id){
            DbParameter parms= DbHelper.MakeInParam("@id",(DbType)OleDbType.Integer,4,id);
            string cmdText = String.Format(@"SELECT TOP 1 [softname] FROM [{0}downloads] WHERE [id]=@id", BaseConfigs.GetTablePrefix);
					// The first column of the first row is converted to a string. A DBNull value
					// gives an empty string, but a missing row throws.
					return DbHelper.ExecuteDataset(CommandType.Text,cmdText ,parms).Tables[0].Rows[0][0].ToString();
        
        }
        ///<summary>
        ///获取文档所属附件
        ///</summary>
        public string GetDownLoadAttachments(int did){
            DbParameter parms=DbHelper.MakeInParam("@did",(DbType)OleDbType.Integer,4,did);
            string cmdText = String.Format(@"SELECT TOP 1 [attachments] FROM [{0}downloads] WHERE [id]=@did", BaseConfigs.GetTablePrefix);
            // Reads the document's attachments column as one string; any splitting of that value
            // is left to the caller.
            return DbHelper.ExecuteDataset(CommandType.Text, cmdText, parms).Tables[0].Rows[0][0].ToString();
        
        }
        ///<summary>
        ///查询条件获取文档总数记录数
        ///</summary>
        public int GetDownLoadRecordCount(string condition){
            // An empty condition is replaced by an id>0 test, so the WHERE clause is never left
            // without an expression. A non-empty condition is inserted into the SQL exactly as
            // given.
            if (condition =="")
                condition=String.Format(@"[{0}downloads].[id]>0",BaseConfigs.GetTablePrefix); 

            string cmdText = String.Format(@"SELECT COUNT([id]) FROM [{0}downloads] WHERE {1}",BaseConfigs.GetTablePrefix ,condition); 
            // COUNT returns one row with one value, which is parsed back into an int.
            return Convert.ToInt32(DbHelper.ExecuteDataset(CommandType.Text, cmdText).Tables[0].Rows[0][0].ToString());
        }
        ///<summary>
        ///分页获取文档列表
        ///</summary>
        public DataTable GetDownLoadList(int pagesize, int currentpage, string condition){
            // This is the number of newest matching rows to skip. For example, with pagesize=10
            // and currentpage=3 it is 20.
            int talljump = (currentpage - 1) * pagesize;
            string cmdText;
            if (condition == "")
                condition = String.Format(@"[{0}downloads].[id]>0", BaseConfigs.GetTablePrefix); 
           
            cmdText= "";
            // The first page has nothing to skip, so a plain TOP query is enough.
            if( currentpage == 1 )
			{
				cmdText=string.Format(@"SELECT TOP {1} [{0}downloads].[id],[{0}downloads].[sortid],[{0}downloads].[typeid],[{0}downloads].[softname] ,[{0}downloads].[download1],[{0}downloads].[postdatetime],[{0}downloads].[img],[{0}downloads].[filesize] FROM [{0}downloads] WHERE [{0}downloads].[state]=1 AND {2}  ORDER BY [{0}downloads].[id] DESC",BaseConfigs.GetTablePrefix,pagesize.ToString(),condition);
			}
			else
			{
				// Later pages take the newest talljump matching ids, find the smallest of them,
				// and return the next pagesize rows with lower ids. With talljump=20 and
				// pagesize=10, the rows ranked 21 to 30 by descending id come back. The state
				// filter and the condition appear in both the inner and outer query so that both
				// rank the same set of rows.
				cmdText=String.Format(@"SELECT TOP {1} [{0}downloads].[id],[{0}downloads].[sortid],[{0}downloads].[typeid],[{0}downloads].[softname] ,[{0}downloads].[download1],[{0}downloads].[postdatetime],[{0}downloads].[img],[{0}downloads].[filesize] FROM [{0}downloads] WHERE [{0}downloads].[id] < (SELECT min([id])  FROM (SELECT TOP {3} [id] FROM [{0}downloads] WHERE [state]=1 AND {2}  ORDER BY [id] DESC) AS tblTmp ) AND [{0}downloads]. [state]=1 AND {2} ORDER BY [{0}downloads].[id] DESC",BaseConfigs.GetTablePrefix,pagesize.ToString(),condition,talljump.ToString());
             }  
            return DbHelper.ExecuteDataset(CommandType.Text,cmdText).Tables[0];
        }
        ///<summary>
        ///获取文档列表
        ///</summary>
        public DataTable GetDownLoadList(){
					// Returns every document with state 1 in ascending id order, with no paging.
					string cmdText=string.Format(@"SELECT * FROM [{0}downloads] WHERE [state]=1 ORDER BY [id]",BaseConfigs.GetTablePrefix);
					return DbHelper.ExecuteDataset(CommandType.Text,cmdText).Tables[0];
        }
        ///<summary>
        ///根据栏目获取文档列表
        ///</summary>
        public string GetSortDownLoad(int sortid){
					// Joins each document to its type name. The LEFT JOIN keeps documents whose
					// typeid has no infotype row, including those set to 0 by UpdateDownLoadSort;
					// for these typename is null.
					string sqlstr=String.Format(@"SELECT [{0}downloads].*,[{0}infotype].[typename] FROM [{0}downloads] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}downloads].[typeid] WHERE [{0}downloads].[sortid]={1} ORDER BY [{0}downloads].[id] DESC",BaseConfigs.GetTablePrefix,sortid.ToString());
		return sqlstr;
        }
        ///<summary>
        ///根据栏目获取文档列表
        ///</summary>
        public string DownLoadBindStr(string sortid){
					// SafeIdList reduces the sortid string to integer tokens before it is placed
					// after the equals sign. The query text is returned for the caller to run.
					string sqlstr=String.Format(@"SELECT [{0}downloads].*,[{0}infotype].[typename] FROM [{0}downloads] LEFT JOIN [{0}infotype] ON [{0}infotype].[id]=[{0}downloads].[typeid] WHERE [{0}downloads].[sortid]={1} ORDER BY [{0}downloads].[id] DESC",BaseConfigs.GetTablePrefix,SafeIdList(sortid.ToString()));
		return sqlstr;
        }
        // <summary>
        /// 按下载量获取热门软件
        /// </summary>
        public DataTable GetHotDownloadList(int days)
        {
            // The days value is the widest age, in whole days, of the documents that are kept.
            DbParameter parms = DbHelper.MakeInParam("@days", (DbType)OleDbType.Integer, 4, days);
					// DATEDIFF("d", postdatetime, NOW()) <= @days keeps documents posted within
					// the last days days. For example, days=7 keeps the past week, and the ten
					// with the highest counts are returned.
					string cmdText=string.Format(@"SELECT TOP 10 [id],[softname] FROM [{0}downloads] WHERE [state]=1 AND DATEDIFF(""d"",[postdatetime],NOW())<=@days ORDER BY [counts] DESC",BaseConfigs.GetTablePrefix);
					return DbHelper.ExecuteDataset(CommandType.Text,cmdText,parms).Tables[0];
        }
        // <summary>
        /// 根据更新时间倒叙获取近期更新软件文档列表
        /// </summary>
        public DataTable GetDaysDownloadList(int days)
        {
           DbParameter parms= DbHelper.MakeInParam("@days",(DbType)OleDbType.Integer,4,days);
					// Uses the same date window as GetHotDownloadList but sorts by newest posting
					// time instead of by counts.
					string cmdText=string.Format(@"SELECT TOP 10 [id],[softname] FROM [{0}downloads] WHERE [state]=1 AND DATEDIFF(""d"",[postdatetime],NOW())<=@days  ORDER BY [postdatetime] DESC",BaseConfigs.GetTablePrefix);
					return DbHelper.ExecuteDataset(CommandType.Text,cmdText,parms).Tables[0];
         
        }
        ///<summary>
        ///获取首页下载列表
        ///</summary>
        public DataTable GetIndexDownLoadList(int pagesize){
            // Only documents with state 1 and firstindex set to 1 appear, newest first. The
            // pagesize is written into TOP as an integer.
            string cmdText= String.Format(@"SELECT TOP {1} [id],[softname] FROM [{0}downloads]  WHERE [state]=1 AND [firstindex]=1  ORDER BY [postdatetime] DESC",BaseConfigs.GetTablePrefix,pagesize.ToString());
            return DbHelper.ExecuteDataset(CommandType.Text,cmdText).Tables[0];
        }
        ///<summary>
        ///添加QQ客服
        ///</summary>
        public void AddQQKefu(QQKefuInfo _qqkefuinfo){
            // Code is an unbounded VarWChar, while the other text fields are declared at 20 to 255
            // characters. The array order matches the INSERT column list.
            DbParameter[] parms ={
                                     DbHelper.MakeInParam("@qq",(DbType)OleDbType.VarChar,20,_qqkefuinfo.QQ),
									 DbHelper.MakeInParam("@name",(DbType)OleDbType.VarChar,30,_qqkefuinfo.Name),
									 DbHelper.MakeInParam("@sign",(DbType)OleDbType.VarChar,255,_qqkefuinfo.Sign),
									 DbHelper.MakeInParam("@color",(DbType)OleDbType.VarChar,20,_qqkefuinfo.Color),
									 DbHelper.MakeInParam("@face",(DbType)OleDbType.VarChar,255,_qqkefuinfo.Face),
									 DbHelper.MakeInParam("@displayorder",(DbType)OleDbType.Integer,4,_qqkefuinfo.Displayorder),
									 DbHelper.MakeInParam("@code",(DbType)OleDbType.VarWChar,0,_qqkefuinfo.Code)
								};
					// Displayorder is stored as given; unlike user groups, no existing rows are
					// shifted to make room.
					string cmdText=string.Format(@"INSERT INTO [{0}qqkefu] ([qq],[name],[sign],[color],[face],[displayorder],[code]) VALUES (@qq,@name,@sign,@color,@face,@displayorder,@code)",BaseConfigs.GetTablePrefix);
					DbHelper.ExecuteNonQuery(CommandType.Text,cmdText,parms); 
        }
        ///<summary>
        ///只保留逗号分隔的整数id
        ///</summary>
        private static string SafeIdList(string idlist){
            // Null or empty input is returned unchanged, so callers format it into the IN clause
            // as it is.
            if (string.IsNullOrEmpty(idlist))
                return idlist;
            List<string> ids = new List<string>();
            // Each comma-separated token is trimmed and parsed on its own. Tokens that are not
            // 32-bit integers are dropped instead of failing the whole list.
            foreach (string item in idlist.Split(','))
            {
                int value;
                // Writing back value.ToString() rather than the raw token normalises each id. For
                // example, " 007" becomes "7".
                if (int.TryParse(item.Trim(), out value))
                    ids.Add(value.ToString());
            }
            // For "1, x,3" the result is "1,3". If no token parses, the result is an empty string.
            return string.Join(",", ids.ToArray());
        }
    }
}
