-- Focus BMS 数据库结构 (SQL Server)，表前缀 fnt_
-- 安装顺序: schema.sql, procedures.sql, seed.sql

-- 资讯
CREATE TABLE [fnt_news] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [title] nvarchar(60),
    [color] nvarchar(7),
    [keywords] nvarchar(50),
    [otherurl] nvarchar(255),
    [content] ntext,
    [introdution] nvarchar(200),
    [img] nvarchar(50),
    [res] nvarchar(50),
    [author] nvarchar(50),
    [postdatetime] datetime,
    [views] int NOT NULL DEFAULT 0,
    [comments] int NOT NULL DEFAULT 0,
    [attachments] nvarchar(255),
    [editor] nvarchar(50),
    [auditer] nvarchar(20),
    [auditdatetime] datetime,
    [state] smallint,
    [isrec] smallint,
    [istop] smallint,
    [isfocus] smallint,
    [isnews] smallint,
    [isimgnews] smallint,
    [isindex] smallint,
    [allowcomment] smallint
);
GO

-- 资讯评论
CREATE TABLE [fnt_newscomments] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [newsid] int,
    [poster] nvarchar(20),
    [ip] varchar(15),
    [postdatetime] datetime,
    [posttitle] nvarchar(60),
    [content] nvarchar(200),
    [state] smallint,
    [support] int NOT NULL DEFAULT 0,
    [oppose] int NOT NULL DEFAULT 0
);
GO

-- 栏目
CREATE TABLE [fnt_sorts] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [typeid] int,
    [parentid] int,
    [parentidlist] nvarchar(1000),
    [pathlist] nvarchar(3000),
    [sortname] nvarchar(50),
    [layer] smallint,
    [subsortcount] int,
    [displayorder] int,
    [disablewatermark] smallint,
    [groupflag] nvarchar(255),
    [otherurl] nvarchar(255),
    [navurl] nvarchar(255),
    [pagesize] int,
    [img] nvarchar(255),
    [system] smallint,
    [properties] smallint,
    [attachments] nvarchar(50),
    [hidden] smallint,
    [decomposition] smallint,
    [allowcomment] smallint,
    [postdatetime] datetime,
    [updatetime] datetime,
    [counts] int NOT NULL DEFAULT 0,
    [sorturl] varchar(100) NOT NULL DEFAULT '',
    [attachextensions] nvarchar(255) NOT NULL DEFAULT ''
);
GO

-- 栏目存储类型
CREATE TABLE [fnt_sorttype] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [typename] nvarchar(50),
    [managepage] nvarchar(100),
    [listpage] nvarchar(100),
    [viewpage] nvarchar(100),
    [system] smallint NOT NULL DEFAULT 0
);
GO

-- 信息分类
CREATE TABLE [fnt_infotype] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sortid] int,
    [typename] nvarchar(50),
    [displayorder] int,
    [description] nvarchar(100)
);
GO

-- 用户组
CREATE TABLE [fnt_usergroups] (
    [groupid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [parentid] int,
    [layer] smallint,
    [displayorder] int,
    [subgroupcount] int,
    [type] smallint,
    [system] smallint,
    [groupname] nvarchar(50),
    [note] nvarchar(100),
    [parentidlist] nvarchar(300),
    [properties] smallint,
    [allowadmin] smallint,
    [allowctrl] smallint,
    [adminattach] smallint,
    [adminlog] smallint,
    [adminsort] smallint,
    [admingroup] smallint,
    [adminuser] smallint,
    [adminsorts] nvarchar(500),
    [allowvisit] smallint,
    [allowlogin] smallint,
    [allowcomment] smallint,
    [allowliuyan] smallint,
    [allowvote] smallint,
    [allowpost] smallint NOT NULL DEFAULT 0,
    [allowstate] smallint,
    [allowrec] smallint,
    [allowtop] smallint,
    [allowfocus] smallint,
    [allownews] smallint,
    [allowimgnews] smallint,
    [allowindex] smallint,
    [admincomment] smallint
);
GO

-- 用户
CREATE TABLE [fnt_users] (
    [uid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [username] nvarchar(20),
    [realname] nvarchar(20),
    [password] char(32),
    [secques] varchar(8),
    [groupid] int,
    [email] nvarchar(50),
    [joindatetime] datetime,
    [regip] varchar(15),
    [lastip] varchar(15),
    [lastvisit] datetime,
    [lastactivity] datetime,
    [genter] smallint,
    [avatar] nvarchar(50),
    [mobile] nvarchar(20),
    [phone] nvarchar(20),
    [province] nvarchar(30),
    [city] nvarchar(30),
    [address] nvarchar(50),
    [zipcode] varchar(6),
    [authstr] varchar(20),
    [authflag] smallint,
    [onlinestate] smallint NOT NULL DEFAULT 0
);
GO

-- 在线用户 (与 CreateOnlineTable 重建的结构相同)
CREATE TABLE [fnt_online] (
    [olid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [userid] int NOT NULL DEFAULT -1,
    [ip] varchar(15) NOT NULL DEFAULT '0.0.0.0',
    [username] nvarchar(20) NOT NULL DEFAULT '',
    [password] char(32) NOT NULL DEFAULT '',
    [realname] nvarchar(30) NOT NULL DEFAULT '',
    [groupid] smallint NOT NULL DEFAULT 0,
    [lastupdatetime] datetime NOT NULL DEFAULT GETDATE(),
    [verifycode] varchar(10) NOT NULL DEFAULT ''
);
GO

CREATE INDEX [password] ON [fnt_online]([userid], [password]);
GO

CREATE INDEX [ip] ON [fnt_online]([userid], [ip]);
GO

-- 下载
CREATE TABLE [fnt_downloads] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [softname] nvarchar(100),
    [poster] nvarchar(20),
    [share] nvarchar(100),
    [system] nvarchar(100),
    [star] smallint,
    [keyword] nvarchar(50),
    [filesize] nvarchar(20),
    [note] ntext,
    [download1] nvarchar(255),
    [download2] nvarchar(255),
    [postdatetime] datetime,
    [img] nvarchar(50),
    [firstindex] smallint,
    [attachments] nvarchar(255),
    [state] smallint,
    [counts] int NOT NULL DEFAULT 0
);
GO

-- 产品
CREATE TABLE [fnt_products] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [productname] nvarchar(50),
    [keywords] nvarchar(50),
    [prouctno] nvarchar(50),
    [otherurl] nvarchar(255),
    [content] ntext,
    [abstract] nvarchar(200),
    [img] nvarchar(200),
    [preprice] decimal(18,2),
    [nowprice] decimal(18,2),
    [isrec] smallint,
    [isindex] smallint,
    [postdatetime] datetime,
    [attachments] nvarchar(255),
    [state] smallint,
    [views] int NOT NULL DEFAULT 0,
    [orders] int NOT NULL DEFAULT 0
);
GO

-- 订单
CREATE TABLE [fnt_orders] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [productid] int,
    [productname] nvarchar(50),
    [price] nvarchar(10),
    [ordercount] nvarchar(50),
    [name] nvarchar(50),
    [address] nvarchar(50),
    [email] nvarchar(50),
    [phone] nvarchar(50),
    [fax] nvarchar(50),
    [content] ntext,
    [postdatetime] datetime,
    [state] int
);
GO

-- 招聘
CREATE TABLE [fnt_jobs] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [jobname] nvarchar(50),
    [address] nvarchar(50),
    [income] nvarchar(50),
    [rcount] nvarchar(50),
    [indatetime] nvarchar(50),
    [content] ntext,
    [postdatetime] datetime,
    [attachments] nvarchar(255),
    [state] int
);
GO

-- 应聘
CREATE TABLE [fnt_jobaccepts] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [jobid] int,
    [sortid] int NOT NULL DEFAULT 0,
    [name] nvarchar(50),
    [sex] int,
    [marry] nvarchar(50),
    [birthday] nvarchar(50),
    [stature] nvarchar(50),
    [school] nvarchar(50),
    [studydegree] nvarchar(50),
    [specialty] nvarchar(50),
    [gradyear] nvarchar(50),
    [residence] nvarchar(50),
    [edulevel] ntext,
    [experience] ntext,
    [phone] nvarchar(50),
    [mobile] nvarchar(50),
    [email] nvarchar(50),
    [address] nvarchar(50),
    [postcode] nvarchar(50),
    [postdatetime] datetime
);
GO

-- 友情链接
CREATE TABLE [fnt_links] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [displayorder] int,
    [name] nvarchar(100),
    [url] nvarchar(255),
    [note] nvarchar(200),
    [logo] nvarchar(100),
    [attachments] nvarchar(50),
    [state] smallint
);
GO

-- 留言
CREATE TABLE [fnt_liuyans] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [username] nvarchar(20),
    [name] nvarchar(20),
    [phone] nvarchar(20),
    [title] nvarchar(50),
    [postdatetime] datetime,
    [content] ntext,
    [ip] varchar(15),
    [state] smallint,
    [reply] ntext,
    [replydatetime] datetime
);
GO

-- 广告
CREATE TABLE [fnt_advertisements] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sortid] int,
    [typeid] int,
    [title] nvarchar(50),
    [parameters] nvarchar(10),
    [displayorder] int,
    [code] ntext,
    [img] nvarchar(255),
    [url] nvarchar(255),
    [allowdatetime] smallint,
    [starttime] datetime,
    [endtime] datetime,
    [attachments] nvarchar(255),
    [state] smallint
);
GO

-- 栏目简介 (每个栏目一行)
CREATE TABLE [fnt_instr] (
    [sortid] int NOT NULL PRIMARY KEY,
    [title] nvarchar(100),
    [content] ntext,
    [introdution] nvarchar(200),
    [img] nvarchar(50),
    [attachments] nvarchar(255),
    [views] int NOT NULL DEFAULT 0
);
GO

-- 投票
CREATE TABLE [fnt_polls] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sortid] int,
    [typeid] int,
    [uid] int,
    [title] nvarchar(50),
    [polltype] int,
    [itemcount] int,
    [itemnamelist] ntext,
    [itemvaluelist] ntext,
    [usernamelist] ntext,
    [postdatetime] datetime,
    [enddatetime] datetime,
    [isrec] smallint,
    [isindex] smallint,
    [state] smallint
);
GO

-- QQ客服
CREATE TABLE [fnt_qqkefu] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [qq] nvarchar(20),
    [name] nvarchar(30),
    [sign] nvarchar(255),
    [color] nvarchar(20),
    [face] nvarchar(255),
    [displayorder] int,
    [code] ntext
);
GO

-- 附件
CREATE TABLE [fnt_attachments] (
    [aid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [sorttype] int,
    [sortid] int,
    [tid] int,
    [postdatetime] datetime,
    [filename] nvarchar(100),
    [description] nvarchar(100),
    [filetype] varchar(50),
    [filesize] int,
    [attachment] nvarchar(100)
);
GO

-- 上传附件类型 (每个扩展名一行, maxsize 为字节数)
CREATE TABLE [fnt_attachtypes] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [extension] varchar(256),
    [maxsize] int,
    [type] varchar(20)
);
GO

-- 后台访问日志
CREATE TABLE [fnt_adminvisitlog] (
    [visitid] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [uid] int,
    [username] nvarchar(50),
    [groupid] int,
    [grouptitle] nvarchar(50),
    [ip] varchar(15),
    [actions] nvarchar(100),
    [others] nvarchar(200),
    [state] nvarchar(30),
    [postdatetime] datetime NOT NULL DEFAULT GETDATE()
);
GO

-- 站点统计 (单行)
CREATE TABLE [fnt_statistics] (
    [totalusers] int NOT NULL DEFAULT 0
);
GO

-- 计数器 (单行)
CREATE TABLE [fnt_counter] (
    [counter] int NOT NULL DEFAULT 0,
    [today] int NOT NULL DEFAULT 0,
    [yesterday] int NOT NULL DEFAULT 0,
    [tops] int NOT NULL DEFAULT 0,
    [daynum] int NOT NULL DEFAULT 0,
    [oto] datetime NOT NULL DEFAULT GETDATE(),
    [topdate] datetime NOT NULL DEFAULT GETDATE()
);
GO

-- 年统计: 键列之后依次为 1-12 月 (按序号读取)
CREATE TABLE [fnt_countyear] (
    [countyear] smallint NOT NULL PRIMARY KEY,
    [countM1] int NOT NULL DEFAULT 0,
    [countM2] int NOT NULL DEFAULT 0,
    [countM3] int NOT NULL DEFAULT 0,
    [countM4] int NOT NULL DEFAULT 0,
    [countM5] int NOT NULL DEFAULT 0,
    [countM6] int NOT NULL DEFAULT 0,
    [countM7] int NOT NULL DEFAULT 0,
    [countM8] int NOT NULL DEFAULT 0,
    [countM9] int NOT NULL DEFAULT 0,
    [countM10] int NOT NULL DEFAULT 0,
    [countM11] int NOT NULL DEFAULT 0,
    [countM12] int NOT NULL DEFAULT 0
);
GO

-- 月统计: 键列 (yyyyMM) 之后依次为 1-31 日
CREATE TABLE [fnt_countmonth] (
    [countmonth] int NOT NULL PRIMARY KEY,
    [countD1] int NOT NULL DEFAULT 0,
    [countD2] int NOT NULL DEFAULT 0,
    [countD3] int NOT NULL DEFAULT 0,
    [countD4] int NOT NULL DEFAULT 0,
    [countD5] int NOT NULL DEFAULT 0,
    [countD6] int NOT NULL DEFAULT 0,
    [countD7] int NOT NULL DEFAULT 0,
    [countD8] int NOT NULL DEFAULT 0,
    [countD9] int NOT NULL DEFAULT 0,
    [countD10] int NOT NULL DEFAULT 0,
    [countD11] int NOT NULL DEFAULT 0,
    [countD12] int NOT NULL DEFAULT 0,
    [countD13] int NOT NULL DEFAULT 0,
    [countD14] int NOT NULL DEFAULT 0,
    [countD15] int NOT NULL DEFAULT 0,
    [countD16] int NOT NULL DEFAULT 0,
    [countD17] int NOT NULL DEFAULT 0,
    [countD18] int NOT NULL DEFAULT 0,
    [countD19] int NOT NULL DEFAULT 0,
    [countD20] int NOT NULL DEFAULT 0,
    [countD21] int NOT NULL DEFAULT 0,
    [countD22] int NOT NULL DEFAULT 0,
    [countD23] int NOT NULL DEFAULT 0,
    [countD24] int NOT NULL DEFAULT 0,
    [countD25] int NOT NULL DEFAULT 0,
    [countD26] int NOT NULL DEFAULT 0,
    [countD27] int NOT NULL DEFAULT 0,
    [countD28] int NOT NULL DEFAULT 0,
    [countD29] int NOT NULL DEFAULT 0,
    [countD30] int NOT NULL DEFAULT 0,
    [countD31] int NOT NULL DEFAULT 0
);
GO

-- 日统计: 键列 (yyyyMMdd) 之后依次为 0-23 时
CREATE TABLE [fnt_countday] (
    [countday] int NOT NULL PRIMARY KEY,
    [countH0] int NOT NULL DEFAULT 0,
    [countH1] int NOT NULL DEFAULT 0,
    [countH2] int NOT NULL DEFAULT 0,
    [countH3] int NOT NULL DEFAULT 0,
    [countH4] int NOT NULL DEFAULT 0,
    [countH5] int NOT NULL DEFAULT 0,
    [countH6] int NOT NULL DEFAULT 0,
    [countH7] int NOT NULL DEFAULT 0,
    [countH8] int NOT NULL DEFAULT 0,
    [countH9] int NOT NULL DEFAULT 0,
    [countH10] int NOT NULL DEFAULT 0,
    [countH11] int NOT NULL DEFAULT 0,
    [countH12] int NOT NULL DEFAULT 0,
    [countH13] int NOT NULL DEFAULT 0,
    [countH14] int NOT NULL DEFAULT 0,
    [countH15] int NOT NULL DEFAULT 0,
    [countH16] int NOT NULL DEFAULT 0,
    [countH17] int NOT NULL DEFAULT 0,
    [countH18] int NOT NULL DEFAULT 0,
    [countH19] int NOT NULL DEFAULT 0,
    [countH20] int NOT NULL DEFAULT 0,
    [countH21] int NOT NULL DEFAULT 0,
    [countH22] int NOT NULL DEFAULT 0,
    [countH23] int NOT NULL DEFAULT 0
);
GO

-- 访问统计 (年份/浏览器/操作系统/IP/地区/来源站点): 键列与表同名
CREATE TABLE [fnt_countdate] (
    [countdate] nvarchar(30) NOT NULL PRIMARY KEY,
    [counts] int NOT NULL DEFAULT 0
);
GO

CREATE TABLE [fnt_countbrowser] (
    [countbrowser] nvarchar(30) NOT NULL PRIMARY KEY,
    [counts] int NOT NULL DEFAULT 0
);
GO

CREATE TABLE [fnt_countos] (
    [countos] nvarchar(30) NOT NULL PRIMARY KEY,
    [counts] int NOT NULL DEFAULT 0
);
GO

CREATE TABLE [fnt_countip] (
    [countip] nvarchar(30) NOT NULL PRIMARY KEY,
    [counts] int NOT NULL DEFAULT 0
);
GO

CREATE TABLE [fnt_countlocal] (
    [countlocal] nvarchar(30) NOT NULL PRIMARY KEY,
    [counts] int NOT NULL DEFAULT 0
);
GO

CREATE TABLE [fnt_countsite] (
    [countsite] nvarchar(30) NOT NULL PRIMARY KEY,
    [counts] int NOT NULL DEFAULT 0
);
GO

-- 访客明细
CREATE TABLE [fnt_countvisitor] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ip] nvarchar(20),
    [logtime] datetime,
    [country] nvarchar(30),
    [locals] nvarchar(50),
    [referer] nvarchar(250),
    [browser] nvarchar(30),
    [site] nvarchar(30),
    [os] nvarchar(30)
);
GO
