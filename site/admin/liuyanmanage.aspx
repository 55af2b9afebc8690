<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.liuyanmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>留言管理</title></head>
<body>
<form id="form1" runat="server">
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnPageIndexChanged="DataGrid_PageIndexChanged" AllowSorting="false" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="标题"><ItemTemplate><a href='liuyanreply.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'><%# Server.HtmlEncode(Eval("title").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="typename" HeaderText="分类" />
    <asp:BoundColumn DataField="name" HeaderText="留言人" />
    <asp:BoundColumn DataField="postdatetime" HeaderText="留言时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:BoundColumn DataField="ip" HeaderText="IP" />
    <asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# BoolStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="回复"><ItemTemplate><a href='liuyanreply.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'>回复</a></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的留言吗？');" /></p>
</form>
</body>
</html>
