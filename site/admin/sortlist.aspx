<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.sortlist" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>栏目列表</title></head>
<body>
<form id="form1" runat="server">
<fc:DataGrid ID="DataGrid1" runat="server" AllowPaging="false" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:BoundColumn DataField="id" HeaderText="ID" />
    <asp:BoundColumn DataField="sortname" HeaderText="栏目名称" />
    <asp:BoundColumn DataField="layer" HeaderText="级别" />
    <asp:TemplateColumn HeaderText="显示顺序"><ItemTemplate><asp:TextBox ID="displayorder" runat="server" Size="4" Text='<%# Eval("displayorder") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="只读"><ItemTemplate><%# SystemStr(Eval("system").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href='sorturlmanage.aspx?sortid=<%# Eval("id") %>'>栏目地址</a> <a href='infotypemanage.aspx?sortid=<%# Eval("id") %>'>分类</a></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="SaveTheme" runat="server" Text="保存顺序" OnClick="SaveTheme_Click" /> <a href="sortmanage.aspx">返回栏目管理</a></p>
</form>
</body>
</html>
