<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.sortmanage" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>栏目管理</title>
<script type="text/javascript">
function ConfirmDel() { return confirm('确定删除此栏目吗？删除后不能恢复。'); }
</script>
</head>
<body>
<form id="form1" runat="server">
<p><a href="sortadd.aspx">添加栏目</a> | <a href="sortlist.aspx">栏目列表</a> | <a href="sortorder.aspx">栏目排序</a> | <a href="sorttypemanage.aspx">栏目类型</a></p>
<asp:TreeView ID="TreeView1" runat="server" ShowLines="true" />
</form>
</body>
</html>
