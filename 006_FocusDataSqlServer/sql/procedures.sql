-- Focus BMS 存储过程 (SQL Server)，在 schema.sql 之后执行
-- 分页过程: @condition 是调用方拼好的 WHERE 条件 (列写作 [fnt_表].[列])，
-- 第 N 页 = 排除前 (N-1)*@pagesize 条后的前 @pagesize 条

-- 资讯列表分页 (DataProvider.GetNewsList)
CREATE PROCEDURE [fnt_getnewslist]
    @pagesize int,
    @currentpage int,
    @condition varchar(1000)
AS
DECLARE @sql varchar(8000)
IF @currentpage < 1
    SET @currentpage = 1
SET @sql = 'SELECT TOP ' + CONVERT(varchar(10), @pagesize) + ' [id],[sortid],[typeid],[title],[color],[keywords],[otherurl],[introdution],[img],[res],[author],[postdatetime],[views],[comments],[isrec],[istop],[isfocus],[isnews],[isimgnews],[isindex] FROM [fnt_news] WHERE [state]=1 AND (' + @condition + ') AND [id] NOT IN (SELECT TOP ' + CONVERT(varchar(10), (@currentpage - 1) * @pagesize) + ' [id] FROM [fnt_news] WHERE [state]=1 AND (' + @condition + ') ORDER BY [postdatetime] DESC,[id] DESC) ORDER BY [postdatetime] DESC,[id] DESC'
EXEC(@sql)
GO

-- 下载列表分页 (DataProvider.GetDownLoadList)
CREATE PROCEDURE [fnt_getdownloadlist]
    @pagesize int,
    @currentpage int,
    @condition varchar(1000)
AS
DECLARE @sql varchar(8000)
IF @currentpage < 1
    SET @currentpage = 1
SET @sql = 'SELECT TOP ' + CONVERT(varchar(10), @pagesize) + ' * FROM [fnt_downloads] WHERE [state]=1 AND (' + @condition + ') AND [id] NOT IN (SELECT TOP ' + CONVERT(varchar(10), (@currentpage - 1) * @pagesize) + ' [id] FROM [fnt_downloads] WHERE [state]=1 AND (' + @condition + ') ORDER BY [id] DESC) ORDER BY [id] DESC'
EXEC(@sql)
GO

-- 附件列表分页 (DataProvider.GetAttachmentList)
CREATE PROCEDURE [fnt_getattachmentlist]
    @pagesize int,
    @currentpage int,
    @condition varchar(5000)
AS
DECLARE @sql varchar(max)
IF @currentpage < 1
    SET @currentpage = 1
SET @sql = 'SELECT TOP ' + CONVERT(varchar(10), @pagesize) + ' * FROM [fnt_attachments] WHERE (' + @condition + ') AND [aid] NOT IN (SELECT TOP ' + CONVERT(varchar(10), (@currentpage - 1) * @pagesize) + ' [aid] FROM [fnt_attachments] WHERE (' + @condition + ') ORDER BY [aid] DESC) ORDER BY [aid] DESC'
EXEC(@sql)
GO

-- 资讯评论分页 (DataProvider.GetNewsCommentList)
CREATE PROCEDURE [fnt_getnewscommentlist]
    @pagesize int,
    @currentpage int,
    @newsid int
AS
DECLARE @sql varchar(1000)
IF @currentpage < 1
    SET @currentpage = 1
SET @sql = 'SELECT TOP ' + CONVERT(varchar(10), @pagesize) + ' * FROM [fnt_newscomments] WHERE [state]=1 AND [newsid]=' + CONVERT(varchar(10), @newsid) + ' AND [id] NOT IN (SELECT TOP ' + CONVERT(varchar(10), (@currentpage - 1) * @pagesize) + ' [id] FROM [fnt_newscomments] WHERE [state]=1 AND [newsid]=' + CONVERT(varchar(10), @newsid) + ' ORDER BY [id] DESC) ORDER BY [id] DESC'
EXEC(@sql)
GO

-- 单条资讯 (DataProvider.GetNewsInfo)
CREATE PROCEDURE [fnt_getnewsinfo]
    @id int
AS
SELECT TOP 1 * FROM [fnt_news] WHERE [id]=@id
GO

-- 资讯浏览数 (返回受影响行数 1)
CREATE PROCEDURE [fnt_updatenewsviewcount]
    @id int,
    @viewcount int
AS
UPDATE [fnt_news] SET [views]=[views]+@viewcount WHERE [id]=@id
GO

-- 下载次数 (返回受影响行数 1)
CREATE PROCEDURE [fnt_updatedowncount]
    @id int,
    @counts int
AS
UPDATE [fnt_downloads] SET [counts]=[counts]+@counts WHERE [id]=@id
GO

-- 产品浏览数 (返回受影响行数 1)
CREATE PROCEDURE [fnt_updateproductviewcount]
    @id int,
    @viewcount int
AS
UPDATE [fnt_products] SET [views]=[views]+@viewcount WHERE [id]=@id
GO

-- 添加附件, 以结果集首行首列返回新的 aid (DataProvider.CreateAttachment 用 ExecuteScalar 读取)
CREATE PROCEDURE [fnt_createattachment]
    @uid int,
    @sorttype int,
    @sortid int,
    @tid int,
    @postdatetime datetime,
    @filename nvarchar(100),
    @description nvarchar(100),
    @filetype varchar(50),
    @filesize int,
    @attachment nvarchar(100)
AS
INSERT INTO [fnt_attachments] ([uid],[sorttype],[sortid],[tid],[postdatetime],[filename],[description],[filetype],[filesize],[attachment]) VALUES (@uid,@sorttype,@sortid,@tid,@postdatetime,@filename,@description,@filetype,@filesize,@attachment)
SELECT SCOPE_IDENTITY()
GO

-- 收缩数据库日志 (DataProvider.ClearDBLog)
CREATE PROCEDURE [fnt_shrinklog]
    @DBName varchar(50)
AS
DBCC SHRINKDATABASE (@DBName)
GO
