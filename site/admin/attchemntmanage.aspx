<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.attchemntmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>附件管理</title></head>
<body>
<form id="Form1" runat="server">
<p><a href="attchmentsearch.aspx">搜索附件</a> | <a href="attchemntmanage.aspx?action=1">全部附件</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" BorderWidth="1" CellPadding="3" OnSortCommand="Sort_Grid" OnPageIndexChanged="DataGrid_PageIndexChanged">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="aid" value='<%# Eval("aid") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="文件名" SortExpression="attachment"><ItemTemplate><img src='<%# GetFileTypeIco(Eval("filename").ToString()) %>' alt="" /> <a href='../upload/<%# Eval("filename") %>' target="_blank"><%# Server.HtmlEncode(Eval("attachment").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="sortname" HeaderText="栏目" SortExpression="sortid" />
    <asp:TemplateColumn HeaderText="所属信息"><ItemTemplate><%# GetTitle(Convert.ToInt32(Eval("sortid")), Convert.ToInt32(Eval("tid"))) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="filesize" HeaderText="大小(字节)" SortExpression="filesize" />
    <asp:BoundColumn DataField="username" HeaderText="上传者" SortExpression="uid" />
    <asp:BoundColumn DataField="postdatetime" HeaderText="上传时间" SortExpression="postdatetime" />
    <asp:BoundColumn DataField="aid" HeaderText="ID" SortExpression="aid" />
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="DeleteAttachment" runat="server" Text="删除选中" OnClick="DeleteAttachment_Click" OnClientClick="return confirm('确定删除选中的附件吗？');" />
  <fc:Button ID="DeleteAll" runat="server" Text="删除全部符合条件的附件" OnClick="DeleteAll_Click" OnClientClick="return confirm('确定删除列表中全部符合条件的附件吗？');" />
  <fc:Button ID="Button1" runat="server" Text="清理未使用的附件" OnClick="Button1_Click" OnClientClick="return confirm('确定清理未使用的附件吗？');" /></p>
</form>
</body>
</html>
