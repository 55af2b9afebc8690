<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.linkedit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>编辑链接</title>
<script type="text/javascript">
function showdiv() { document.getElementById('uploadrow').style.display = document.getElementById('allowupload').checked ? '' : 'none'; }
</script>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h3>编辑链接 <asp:Label ID="Label1" runat="server" /></h3>
<input type="hidden" id="attachments" runat="server" />
<table>
  <tr><td>名称：</td><td><fc:TextBox ID="name" runat="server" MaxLength="100" /></td></tr>
  <tr><td>分类：</td><td><fc:DropDownList ID="typeid" runat="server"><asp:ListItem Value="0">不分类</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>显示顺序：</td><td><fc:TextBox ID="displayorder" runat="server" MaxLength="6" /></td></tr>
  <tr><td>链接地址：</td><td><fc:TextBox ID="url" runat="server" MaxLength="255" /></td></tr>
  <tr><td>说明：</td><td><fc:TextBox ID="note" runat="server" MaxLength="200" /></td></tr>
  <tr><td>Logo地址：</td><td><fc:TextBox ID="logo" runat="server" MaxLength="100" /> <asp:CheckBox ID="allowupload" runat="server" Text="上传Logo" /></td></tr>
  <tr id="uploadrow"><td>上传Logo：</td><td><asp:FileUpload ID="uploadfile" runat="server" /></td></tr>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="AddAdInfo" runat="server" Text="提 交" OnClick="AddAdInfo_Click" /> <a href="linkmanage.aspx?sortid=<%=sortid%>">返回列表</a></td></tr>
</table>
<script type="text/javascript">showdiv();</script>
</form>
</body>
</html>
