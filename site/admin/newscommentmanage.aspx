<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.newscommentmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>评论管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="newsmanage.aspx?sortid=<%=sortid%>">返回资讯列表</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="评论"><ItemTemplate><b><%# Server.HtmlEncode(Eval("posttitle").ToString()) %></b><br /><%# Server.HtmlEncode(Eval("content").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="资讯"><ItemTemplate><%# Server.HtmlEncode(Eval("sortname").ToString()) %>：<%# Server.HtmlEncode(Eval("title").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="发表者"><ItemTemplate><%# Server.HtmlEncode(Eval("poster").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="IP"><ItemTemplate><%# Server.HtmlEncode(Eval("ip").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="postdatetime" HeaderText="时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:TemplateColumn HeaderText="支持"><ItemTemplate><%# Server.HtmlEncode(Eval("support").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="反对"><ItemTemplate><%# Server.HtmlEncode(Eval("oppose").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p>
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的评论吗？');" />
  <fc:Button ID="SetAvailable" runat="server" Text="审核通过" OnClick="SetAvailable_Click" />
  <fc:Button ID="SetUnAvailable" runat="server" Text="取消审核" OnClick="SetUnAvailable_Click" />
</p>
</form>
</body>
</html>
