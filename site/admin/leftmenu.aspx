<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.leftmenu" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>站点栏目</title></head>
<body>
<form id="form1" runat="server">
<div><a href="toolbox.aspx">控制面板</a> | <a href="leftmenu.aspx">站点栏目</a></div>
<asp:TreeView ID="TreeView1" runat="server" ShowLines="true" />
</form>
</body>
</html>
