<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.productmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>产品管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="productadd.aspx?sortid=<%=sortid%>">添加产品</a> | <a href="ordermanage.aspx?sortid=<%=sortid%>">全部订单</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="产品名称"><ItemTemplate><%# IndexStr(Eval("isindex").ToString()) %><a href='producteidt.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'><%# Server.HtmlEncode(Eval("productname").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="编号"><ItemTemplate><%# Server.HtmlEncode(Eval("prouctno").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="分类"><ItemTemplate><%# Server.HtmlEncode(Eval("typename").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="发布者"><ItemTemplate><%# Server.HtmlEncode(Eval("username").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="postdatetime" HeaderText="发布时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:TemplateColumn HeaderText="浏览"><ItemTemplate><%# Server.HtmlEncode(Eval("views").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="订单"><ItemTemplate><a href='ordermanage.aspx?sortid=<%# Eval("sortid") %>&amp;pid=<%# Eval("id") %>'><%# Eval("orders") %></a></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p>
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的产品及其附件吗？');" />
  <fc:Button ID="Copy" runat="server" Text="复制到" OnClick="Copy_Click" />
  <fc:Button ID="Moveto" runat="server" Text="移动到" OnClick="Moveto_Click" />
  <fc:Button ID="Status" runat="server" Text="审核" OnClick="Status_Click" />
</p>
</form>
</body>
</html>
