<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.changepassword" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>修改密码</title></head>
<body>
<form id="form1" runat="server">
<table>
  <tr><td>旧密码：</td><td><fc:TextBox ID="oldpassword" runat="server" TextMode="Password" MaxLength="32" /></td></tr>
  <tr><td>新密码：</td><td><fc:TextBox ID="newpassword1" runat="server" TextMode="Password" MaxLength="32" /></td></tr>
  <tr><td>确认新密码：</td><td><fc:TextBox ID="newpassword2" runat="server" TextMode="Password" MaxLength="32" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
