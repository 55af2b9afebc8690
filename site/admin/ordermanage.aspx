<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.ordermanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>订单管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="productmanage.aspx?sortid=<%=sortid%>">返回产品列表</a> | <a href="ordermanage.aspx?sortid=<%=sortid%>">全部订单</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="产品"><ItemTemplate><%# Server.HtmlEncode(Eval("productname").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="价格"><ItemTemplate><%# Server.HtmlEncode(Eval("price").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="数量"><ItemTemplate><%# Server.HtmlEncode(Eval("ordercount").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="联系人"><ItemTemplate><%# Server.HtmlEncode(Eval("name").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="电话"><ItemTemplate><%# Server.HtmlEncode(Eval("phone").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="传真"><ItemTemplate><%# Server.HtmlEncode(Eval("fax").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="E-mail"><ItemTemplate><%# Server.HtmlEncode(Eval("email").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="地址"><ItemTemplate><%# Server.HtmlEncode(Eval("address").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="备注"><ItemTemplate><%# Server.HtmlEncode(Eval("content").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="postdatetime" HeaderText="时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的订单吗？');" /></p>
</form>
</body>
</html>
