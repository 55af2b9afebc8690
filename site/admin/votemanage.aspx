<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.votemanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>投票管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="voteadd.aspx?sortid=<%=sortid%>">添加投票</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnSortCommand="Sort_Grid" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="标题" SortExpression="title"><ItemTemplate><a href='voteedit.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'><%# Server.HtmlEncode(Eval("title").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="typename" HeaderText="分类" SortExpression="typeid" />
    <asp:BoundColumn DataField="itemcount" HeaderText="选项数" />
    <asp:BoundColumn DataField="username" HeaderText="发布人" />
    <asp:BoundColumn DataField="postdatetime" HeaderText="发布时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" SortExpression="postdatetime" />
    <asp:BoundColumn DataField="enddatetime" HeaderText="结束日期" DataFormatString="{0:yyyy-MM-dd}" SortExpression="enddatetime" />
    <asp:TemplateColumn HeaderText="状态" SortExpression="state"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="编辑"><ItemTemplate><a href='voteedit.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'>编辑</a></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<%-- 代码中这四个按钮没有处理程序(投票不能删除、复制、移动、审核), 故不显示 --%>
<fc:Button ID="DelRec" runat="server" Text="删除选中" Visible="false" />
<fc:Button ID="Copy" runat="server" Text="复制到" Visible="false" />
<fc:Button ID="Moveto" runat="server" Text="移动到" Visible="false" />
<fc:Button ID="Status" runat="server" Text="审核" Visible="false" />
</form>
</body>
</html>
