<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.downloadmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>下载管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="downloadadd.aspx?sortid=<%=sortid%>">添加下载</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnPageIndexChanged="DataGrid_PageIndexChanged" AllowSorting="false" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="软件名称"><ItemTemplate><a href='downloadedit.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'><%# Server.HtmlEncode(Eval("softname").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="typename" HeaderText="分类" />
    <asp:BoundColumn DataField="filesize" HeaderText="大小" />
    <asp:BoundColumn DataField="download1" HeaderText="下载地址" />
    <asp:BoundColumn DataField="counts" HeaderText="下载次数" />
    <asp:BoundColumn DataField="poster" HeaderText="发布人" />
    <asp:BoundColumn DataField="postdatetime" HeaderText="发布时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p>
  <fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的下载吗？');" />
  <fc:Button ID="Copy" runat="server" Text="复制到" OnClick="Copy_Click" />
  <fc:Button ID="Moveto" runat="server" Text="移动到" OnClick="Moveto_Click" />
  <fc:Button ID="Status" runat="server" Text="审核" OnClick="Status_Click" />
</p>
</form>
</body>
</html>
