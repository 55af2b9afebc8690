<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.usergroupadd" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<%@ Register TagPrefix="yy" Namespace="YYControls" Assembly="YYControls" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>添加用户组</title></head>
<body>
<form id="form1" runat="server">
<table>
  <tr><td>上级用户组：</td><td><fc:DropDownTreeList ID="parentid" runat="server" /></td></tr>
  <tr><td>用户组名称：</td><td><fc:TextBox ID="GroupName" runat="server" MaxLength="50" /></td></tr>
  <tr><td>属性：</td><td><fc:RadioButtonList ID="properties" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0" Selected="True">用户组</asp:ListItem><asp:ListItem Value="1">分组(目录)</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>说明：</td><td><fc:TextBox ID="note" runat="server" MaxLength="200" /></td></tr>
  <tr><td>权限：</td><td>
    <asp:CheckBox ID="allowadmin" runat="server" Text="允许管理后台" /><br />
    <asp:CheckBox ID="allowctrl" runat="server" Text="允许使用控制面板" /><br />
    <asp:CheckBox ID="adminattach" runat="server" Text="管理附件" /><br />
    <asp:CheckBox ID="adminlog" runat="server" Text="查看日志" /><br />
    <asp:CheckBox ID="adminsort" runat="server" Text="管理栏目" /><br />
    <asp:CheckBox ID="admingroup" runat="server" Text="管理用户组" /><br />
    <asp:CheckBox ID="adminuser" runat="server" Text="管理用户" /><br />
    <asp:CheckBox ID="admincomment" runat="server" Text="管理评论" /><br />
    <asp:CheckBox ID="allowvisit" runat="server" Text="允许访问网站" /><br />
    <asp:CheckBox ID="allowlogin" runat="server" Text="允许登录" /><br />
    <asp:CheckBox ID="allowcomment" runat="server" Text="允许发表评论" /><br />
    <asp:CheckBox ID="allowliuyan" runat="server" Text="允许留言" /><br />
    <asp:CheckBox ID="allowvote" runat="server" Text="允许投票" /><br />
    <asp:CheckBox ID="allowpost" runat="server" Text="允许发布信息" /><br />
    <asp:CheckBox ID="allowstate" runat="server" Text="允许审核" /><br />
    <asp:CheckBox ID="allowrec" runat="server" Text="允许推荐" /><br />
    <asp:CheckBox ID="allowtop" runat="server" Text="允许置顶" /><br />
    <asp:CheckBox ID="allowfocus" runat="server" Text="允许设为焦点" /><br />
    <asp:CheckBox ID="allownews" runat="server" Text="允许设为头条" /><br />
    <asp:CheckBox ID="allowimgnews" runat="server" Text="允许设为图片新闻" /><br />
    <asp:CheckBox ID="allowindex" runat="server" Text="允许显示在首页" /><br />
  </td></tr>
  <tr><td>可管理的栏目：</td><td><yy:SmartTreeView ID="TreeView1" runat="server" ShowLines="true" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /> <a href="usergroupmanage.aspx">返回列表</a></td></tr>
</table>
</form>
</body>
</html>
