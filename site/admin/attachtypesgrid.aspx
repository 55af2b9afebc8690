<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.attachtypesgrid" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>上传附件类型</title></head>
<body>
<form id="Form1" runat="server">
<fc:DataGrid ID="DataGrid1" runat="server" BorderWidth="1" CellPadding="3" OnSortCommand="Sort_Grid" OnPageIndexChanged="DataGrid_PageIndexChanged" OnItemDataBound="DataGrid_ItemDataBound">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="id" HeaderText="ID" SortExpression="id" />
    <asp:TemplateColumn HeaderText="类型" SortExpression="type"><ItemTemplate><%# FileTypeStr(Eval("type").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="扩展名" SortExpression="extension"><ItemTemplate><asp:TextBox ID="extension" runat="server" MaxLength="255" Text='<%# Eval("extension") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="最大尺寸(字节)" SortExpression="maxsize"><ItemTemplate><asp:TextBox ID="maxsize" runat="server" MaxLength="9" Text='<%# Eval("maxsize") %>' /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="SaveAttachType" runat="server" Text="保存修改" OnClick="SaveAttachType_Click" />
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的附件类型吗？');" /></p>
<h4>添加上传附件类型</h4>
<table>
  <tr><td>扩展名：</td><td><fc:TextBox ID="extension" runat="server" MaxLength="255" /></td></tr>
  <tr><td>类型：</td><td><fc:DropDownList ID="type" runat="server" /></td></tr>
  <tr><td>最大尺寸(字节)：</td><td><fc:TextBox ID="maxsize" runat="server" MaxLength="9" /></td></tr>
  <tr><td></td><td><fc:Button ID="AddNewRec" runat="server" Text="添 加" OnClick="AddNewRec_Click" /></td></tr>
</table>
<fc:Hint ID="Hint1" runat="server" HintInfo="扩展名不带点，如 jpg；为了系统安全，扩展名不能含有 asp。" />
</form>
</body>
</html>
