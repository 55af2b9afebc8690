<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.jobacceptmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>应聘管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="jobmanage.aspx?sortid=<%=sortid%>">返回职位列表</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="姓名"><ItemTemplate><a href='jobacceptview.aspx?id=<%# Eval("id") %>'><%# Server.HtmlEncode(Eval("name").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# SexStr(Eval("sex").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="出生日期"><ItemTemplate><%# Server.HtmlEncode(Eval("birthday").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="毕业学校"><ItemTemplate><%# Server.HtmlEncode(Eval("school").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="学历"><ItemTemplate><%# Server.HtmlEncode(Eval("studydegree").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="专业"><ItemTemplate><%# Server.HtmlEncode(Eval("specialty").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="电话"><ItemTemplate><%# Server.HtmlEncode(Eval("phone").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="E-mail"><ItemTemplate><%# Server.HtmlEncode(Eval("email").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="postdatetime" HeaderText="应聘时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的应聘信息吗？');" /></p>
</form>
</body>
</html>
