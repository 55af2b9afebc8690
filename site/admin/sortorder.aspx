<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.sortorder" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>栏目排序</title></head>
<body>
<form id="form1" runat="server">
<fc:DataGrid ID="DataGrid1" runat="server" AllowPaging="false" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:BoundColumn DataField="id" HeaderText="ID" />
    <asp:BoundColumn DataField="sortname" HeaderText="栏目名称" />
    <asp:TemplateColumn HeaderText="显示顺序"><ItemTemplate><asp:TextBox ID="displayorder" runat="server" Size="4" Text='<%# Eval("displayorder") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="下级栏目"><ItemTemplate><a href='sortorder.aspx?sortid=<%# Eval("id") %>'>排序下级栏目</a></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="SaveTheme" runat="server" Text="保存排序" OnClick="SaveTheme_Click" /> <a href="sortmanage.aspx">返回栏目管理</a></p>
</form>
</body>
</html>
