<%@ Page Language="C#" AutoEventWireup="false" Inherits="Focus.Admin.advsmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>广告管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="advsadd.aspx?sortid=<%=sortid%>">添加广告</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnSortCommand="Sort_Grid" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="selid" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="编辑"><ItemTemplate><a href='advsedit.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'>编辑</a></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="顺序" SortExpression="displayorder"><ItemTemplate><asp:TextBox ID="displayorder" runat="server" Text='<%# Eval("displayorder") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="typename" HeaderText="分类" SortExpression="typeid" />
    <asp:TemplateColumn HeaderText="标题" SortExpression="title"><ItemTemplate><asp:TextBox ID="title" runat="server" Text='<%# Eval("title") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="类型"><ItemTemplate><%# ShowParameters(Eval("parameters").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="限时"><ItemTemplate><%# StateAllowDatetime(Eval("allowdatetime").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="starttime" HeaderText="开始时间" DataFormatString="{0:yyyy-MM-dd}" SortExpression="starttime" />
    <asp:BoundColumn DataField="endtime" HeaderText="结束时间" DataFormatString="{0:yyyy-MM-dd}" SortExpression="endtime" />
    <asp:TemplateColumn HeaderText="状态" SortExpression="state"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p>
  <fc:Button ID="SaveFriend" runat="server" Text="保存修改" />
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClientClick="return confirm('确定删除选中的广告吗？');" />
  <fc:Button ID="Copy" runat="server" Text="复制到" />
  <fc:Button ID="Moveto" runat="server" Text="移动到" />
  <fc:Button ID="Status" runat="server" Text="审核" />
</p>
</form>
</body>
</html>
