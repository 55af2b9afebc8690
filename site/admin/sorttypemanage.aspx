<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.sorttypemanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>栏目存储类型管理</title></head>
<body>
<form id="form1" runat="server">
<fc:DataGrid ID="themegrid" runat="server" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="id" HeaderText="ID" />
    <asp:TemplateColumn HeaderText="类型名称"><ItemTemplate><asp:TextBox ID="typename" runat="server" MaxLength="50" Text='<%# Eval("typename") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="管理页面"><ItemTemplate><asp:TextBox ID="managepage" runat="server" MaxLength="100" Text='<%# Eval("managepage") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="列表页面"><ItemTemplate><asp:TextBox ID="listpage" runat="server" MaxLength="100" Text='<%# Eval("listpage") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="内容页面"><ItemTemplate><asp:TextBox ID="viewpage" runat="server" MaxLength="100" Text='<%# Eval("viewpage") %>' /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p>ID 小于等于 8 的为系统内置类型，不能修改和删除。</p>
<p><fc:Button ID="SaveTheme" runat="server" Text="保存修改" OnClick="SaveTheme_Click" />
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的类型吗？');" /></p>
<h4>添加类型</h4>
<table>
  <tr><td>类型名称：</td><td><fc:TextBox ID="typename" runat="server" MaxLength="50" /></td></tr>
  <tr><td>管理页面：</td><td><fc:TextBox ID="managepage" runat="server" MaxLength="100" /></td></tr>
  <tr><td>列表页面：</td><td><fc:TextBox ID="listpage" runat="server" MaxLength="100" /></td></tr>
  <tr><td>内容页面：</td><td><fc:TextBox ID="viewpage" runat="server" MaxLength="100" /></td></tr>
  <tr><td></td><td><fc:Button ID="SubmitButton" runat="server" Text="添 加" OnClick="SubmitButton_Click" /></td></tr>
</table>
</form>
</body>
</html>
