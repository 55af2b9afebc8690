<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.fileadd" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>新建文件</title></head>
<body>
<form id="Form1" runat="server">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2"><asp:Label ID="Label1" runat="server" /></th></tr>
  <tr><td>文件名：</td><td><fc:TextBox ID="m_filename" runat="server" /></td></tr>
  <tr><td>内容：</td><td><textarea id="Content" runat="server" rows="25" cols="100"></textarea></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
