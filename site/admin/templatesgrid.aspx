<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.templatesgrid" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>站点模板</title>
<script type="text/javascript">
function CreateTemplate(p) { if (confirm('编译模板 ' + p + ' 将覆盖站点根目录下的同名页面，确定编译吗？')) window.location.href = 'templatesgrid.aspx?createtemplate=' + encodeURIComponent(p); }
function DownloadTemplate(p) { window.location.href = 'templatesgrid.aspx?downloadtemplate=' + encodeURIComponent(p); }
</script>
</head>
<body>
<form id="form1" runat="server">
<fc:DataGrid ID="DataGrid1" runat="server" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="templateid" value='<%# Eval("templateid") %>' /><input type="hidden" name="temp<%# Eval("templateid") %>" value="<%# Eval("directory") %>" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="name" HeaderText="模板名称" />
    <asp:BoundColumn DataField="directory" HeaderText="目录" />
    <asp:BoundColumn DataField="author" HeaderText="作者" />
    <asp:BoundColumn DataField="createdate" HeaderText="创建日期" />
    <asp:TemplateColumn HeaderText="操作"><ItemTemplate><%# CreateStr((string)Eval("directory"), (string)Eval("name")) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><a href="templatesnew.aspx">新建模板</a>
<fc:Button ID="DelTemplates" runat="server" Text="删除所选模板" OnClick="DelTemplates_Click" OnClientClick="return confirm('所选模板的目录将被删除，确定吗？');" /></p>
</form>
</body>
</html>
