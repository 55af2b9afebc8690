<%@ Page Language="C#" AutoEventWireup="false" Inherits="Focus.Admin.linkmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>链接管理</title></head>
<body>
<form id="Form1" runat="server">
<p><a href="linkadd.aspx?sortid=<%=sortid%>">添加链接</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnSortCommand="Sort_Grid" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="selid" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="编辑"><ItemTemplate><a href='linkedit.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'>编辑</a></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="顺序" SortExpression="displayorder"><ItemTemplate><asp:TextBox ID="displayorder" runat="server" Text='<%# Eval("displayorder") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="typename" HeaderText="分类" SortExpression="typeid" />
    <asp:TemplateColumn HeaderText="名称" SortExpression="name"><ItemTemplate><asp:TextBox ID="name" runat="server" Text='<%# Eval("name") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="链接地址"><ItemTemplate><asp:TextBox ID="url" runat="server" Text='<%# Eval("url") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="说明"><ItemTemplate><asp:TextBox ID="note" runat="server" Text='<%# Eval("note") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="Logo地址"><ItemTemplate><asp:TextBox ID="logo" runat="server" Text='<%# Eval("logo") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="Logo"><ItemTemplate><%# LogoStr(Eval("logo").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="状态" SortExpression="state"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p>
  <fc:Button ID="SaveFriend" runat="server" Text="保存修改" />
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClientClick="return confirm('确定删除选中的链接吗？');" />
  <fc:Button ID="Copy" runat="server" Text="复制到" />
  <fc:Button ID="Moveto" runat="server" Text="移动到" />
  <fc:Button ID="Status" runat="server" Text="审核" />
</p>
</form>
</body>
</html>
