<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.usergroupmanage" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>用户组管理</title>
<script type="text/javascript">function ConfirmDel() { return confirm('确定删除此用户组吗？'); }</script>
</head>
<body>
<form id="form1" runat="server">
<p><a href="usergroupadd.aspx">添加用户组</a></p>
<asp:TreeView ID="TreeView1" runat="server" ShowLines="true" />
</form>
</body>
</html>
