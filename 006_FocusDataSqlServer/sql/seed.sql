-- Focus BMS 初始数据，在 procedures.sql 之后、于空表上执行 (标识列依插入顺序从 1 起)

-- 用户组 1-5 (displayorder 与 groupid 相同; 程序按 displayorder 排序后以下标 3 取游客组)
-- 1 管理员, 2 超级管理员 (后台显示全部栏目), 3 禁止访问, 4 游客, 5 等待验证
INSERT INTO [fnt_usergroups] ([parentid],[layer],[displayorder],[subgroupcount],[type],[system],[groupname],[note],[parentidlist],[properties],[allowadmin],[allowctrl],[adminattach],[adminlog],[adminsort],[admingroup],[adminuser],[adminsorts],[allowvisit],[allowlogin],[allowcomment],[allowliuyan],[allowvote],[allowpost],[allowstate],[allowrec],[allowtop],[allowfocus],[allownews],[allowimgnews],[allowindex],[admincomment])
VALUES (0,0,1,0,0,1,N'管理员',N'系统用户组','0',0,1,1,1,1,1,1,1,'',1,1,1,1,1,1,1,1,1,1,1,1,1,1);
INSERT INTO [fnt_usergroups] ([parentid],[layer],[displayorder],[subgroupcount],[type],[system],[groupname],[note],[parentidlist],[properties],[allowadmin],[allowctrl],[adminattach],[adminlog],[adminsort],[admingroup],[adminuser],[adminsorts],[allowvisit],[allowlogin],[allowcomment],[allowliuyan],[allowvote],[allowpost],[allowstate],[allowrec],[allowtop],[allowfocus],[allownews],[allowimgnews],[allowindex],[admincomment])
VALUES (0,0,2,0,0,1,N'超级管理员',N'系统用户组','0',0,1,1,1,1,1,1,1,'',1,1,1,1,1,1,1,1,1,1,1,1,1,1);
INSERT INTO [fnt_usergroups] ([parentid],[layer],[displayorder],[subgroupcount],[type],[system],[groupname],[note],[parentidlist],[properties],[allowadmin],[allowctrl],[adminattach],[adminlog],[adminsort],[admingroup],[adminuser],[adminsorts],[allowvisit],[allowlogin],[allowcomment],[allowliuyan],[allowvote],[allowpost],[allowstate],[allowrec],[allowtop],[allowfocus],[allownews],[allowimgnews],[allowindex],[admincomment])
VALUES (0,0,3,0,0,1,N'禁止访问',N'系统用户组','0',0,0,0,0,0,0,0,0,'',0,0,0,0,0,0,0,0,0,0,0,0,0,0);
INSERT INTO [fnt_usergroups] ([parentid],[layer],[displayorder],[subgroupcount],[type],[system],[groupname],[note],[parentidlist],[properties],[allowadmin],[allowctrl],[adminattach],[adminlog],[adminsort],[admingroup],[adminuser],[adminsorts],[allowvisit],[allowlogin],[allowcomment],[allowliuyan],[allowvote],[allowpost],[allowstate],[allowrec],[allowtop],[allowfocus],[allownews],[allowimgnews],[allowindex],[admincomment])
VALUES (0,0,4,0,0,1,N'游客',N'系统用户组','0',0,0,0,0,0,0,0,0,'',1,0,1,1,1,0,0,0,0,0,0,0,0,0);
INSERT INTO [fnt_usergroups] ([parentid],[layer],[displayorder],[subgroupcount],[type],[system],[groupname],[note],[parentidlist],[properties],[allowadmin],[allowctrl],[adminattach],[adminlog],[adminsort],[admingroup],[adminuser],[adminsorts],[allowvisit],[allowlogin],[allowcomment],[allowliuyan],[allowvote],[allowpost],[allowstate],[allowrec],[allowtop],[allowfocus],[allownews],[allowimgnews],[allowindex],[admincomment])
VALUES (0,0,5,0,0,1,N'等待验证',N'系统用户组','0',0,0,0,0,0,0,0,0,'',1,0,0,0,0,0,0,0,0,0,0,0,0,0);
GO

-- 创始人 uid 1: admin / admin888 (密码为小写十六进制 MD5)
INSERT INTO [fnt_users] ([username],[realname],[password],[groupid],[secques],[email],[joindatetime],[regip],[lastip],[lastvisit],[lastactivity],[genter],[avatar],[mobile],[phone],[province],[city],[address],[zipcode],[authstr],[authflag])
VALUES ('admin',N'管理员','7fef6171469e80d32c0559f88b377245',2,'','admin@localhost',GETDATE(),'127.0.0.1','127.0.0.1',GETDATE(),GETDATE(),0,'','','','','','','','',0);
GO

INSERT INTO [fnt_statistics] ([totalusers]) VALUES (1);
GO

INSERT INTO [fnt_counter] ([counter],[today],[yesterday],[tops],[daynum],[oto],[topdate]) VALUES (0,0,0,0,0,GETDATE(),GETDATE());
GO

-- 栏目存储类型 1-9 (编号在程序中写死, 1-8 不可删除)
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'新闻','newsmanage.aspx','sortlist.aspx','newsview.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'产品','productmanage.aspx','productlist.aspx','productlist.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'招聘','jobmanage.aspx','sortlist.aspx','jobview.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'链接','linkmanage.aspx','sortlist.aspx','sortlist.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'留言','liuyanmanage.aspx','sortlist.aspx','sortlist.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'广告','advsmanage.aspx','sortlist.aspx','sortlist.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'简介','instrmanage.aspx','sortlist.aspx','instrview.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'投票','votemanage.aspx','sortlist.aspx','vote.aspx',1);
INSERT INTO [fnt_sorttype] ([typename],[managepage],[listpage],[viewpage],[system]) VALUES (N'下载','downloadmanage.aspx','downloadlist.aspx','downloadview.aspx',1);
GO

-- 上传附件类型 (Image / Flash / Media / File, maxsize 为字节数)
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('jpg',2097152,'Image');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('jpeg',2097152,'Image');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('gif',2097152,'Image');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('png',2097152,'Image');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('bmp',2097152,'Image');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('swf',5242880,'Flash');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('mp3',10485760,'Media');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('wmv',10485760,'Media');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('zip',10485760,'File');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('rar',10485760,'File');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('doc',10485760,'File');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('xls',10485760,'File');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('txt',10485760,'File');
INSERT INTO [fnt_attachtypes] ([extension],[maxsize],[type]) VALUES ('pdf',10485760,'File');
GO
