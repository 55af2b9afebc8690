<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.dbbackuplist" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>数据库备份</title></head>
<body>
<form id="Form1" runat="server">
<fc:DataGrid ID="Grid1" runat="server" AllowPaging="false" AllowSorting="false" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="filename" HeaderText="备份文件" />
    <asp:BoundColumn DataField="size" HeaderText="大小" />
    <asp:BoundColumn DataField="createtime" HeaderText="备份时间" />
    <asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href='dbbackuplist.aspx?dbback=<%# Server.UrlEncode((string)Eval("filename")) %>' onclick="return confirm('恢复后当前数据将被备份中的数据替换，并需要重新登录，确定恢复吗？');">恢复</a> | <a href='downloads.ashx?url=<%# Server.UrlEncode(webpath + Eval("fullname")) %>'>下载</a></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="DbBackup" runat="server" Text="备份数据库" OnClick="DbBackup_Click" />
<fc:Button ID="DelRec" runat="server" Text="删除所选备份" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除所选备份吗？');" /></p>
</form>
</body>
</html>
