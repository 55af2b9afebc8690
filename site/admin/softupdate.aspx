<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.softupdate" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>软件升级</title></head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">软件升级</th></tr>
  <tr><td>当前版本：</td><td><%=ver%></td></tr>
  <tr><td>在线升级：</td><td><fc:Button ID="Button1" runat="server" Text="检查更新" OnClick="Button1_Click" /> <fc:Button ID="Button2" runat="server" Text="可选更新" OnClick="Button2_Click" /></td></tr>
  <tr><td>本地升级包(.zip)：</td><td><asp:FileUpload ID="fileUpload" runat="server" /> <fc:Button ID="btnUpdate" runat="server" Text="上传并升级" OnClick="btnUpdate_Click" /></td></tr>
</table>
</form>
</body>
</html>
