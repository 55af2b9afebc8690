<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.infotypemanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>信息分类管理</title></head>
<body>
<form id="form1" runat="server">
<fc:DataGrid ID="themegrid" runat="server" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="id" HeaderText="ID" />
    <asp:TemplateColumn HeaderText="分类名称"><ItemTemplate><asp:TextBox ID="typename" runat="server" MaxLength="50" Text='<%# Eval("typename") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="显示顺序"><ItemTemplate><asp:TextBox ID="displayorder" runat="server" Size="4" Text='<%# Eval("displayorder") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="描述"><ItemTemplate><asp:TextBox ID="description" runat="server" MaxLength="200" Columns="40" Text='<%# Eval("description") %>' /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="SaveTheme" runat="server" Text="保存修改" OnClick="SaveTheme_Click" />
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的分类吗？');" /></p>
<h4>添加分类</h4>
<table>
  <tr><td>分类名称：</td><td><fc:TextBox ID="typename" runat="server" MaxLength="50" /></td></tr>
  <tr><td>显示顺序：</td><td><fc:TextBox ID="displayorder" runat="server" MaxLength="6" /></td></tr>
  <tr><td>描述：</td><td><fc:TextBox ID="description" runat="server" MaxLength="200" Columns="40" /></td></tr>
  <tr><td></td><td><fc:Button ID="SubmitButton" runat="server" Text="添 加" OnClick="SubmitButton_Click" /> <a href="sortmanage.aspx">返回栏目管理</a></td></tr>
</table>
</form>
</body>
</html>
