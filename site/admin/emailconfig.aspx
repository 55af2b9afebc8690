<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.emailconfig" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>邮件设置</title></head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>SMTP服务器：</td><td><fc:TextBox ID="smtp" runat="server" MaxLength="100" /> 主机或 主机:端口</td></tr>
  <tr><td>系统邮箱：</td><td><fc:TextBox ID="sysemail" runat="server" MaxLength="100" /></td></tr>
  <tr><td>SMTP用户名：</td><td><fc:TextBox ID="userName" runat="server" MaxLength="100" /> 不需要验证时留空</td></tr>
  <tr><td>SMTP密码：</td><td><fc:TextBox ID="_password" runat="server" MaxLength="100" /></td></tr>
  <tr><td></td><td><fc:Button ID="SaveEmailInfo" runat="server" Text="提 交" OnClick="SaveEmailInfo_Click" /></td></tr>
  <tr><td>测试收件地址：</td><td><fc:TextBox ID="testEmail" runat="server" MaxLength="100" /> <fc:Button ID="sendTestEmail" runat="server" Text="发送测试邮件" OnClick="sendTestEmail_Click" /></td></tr>
</table>
</form>
</body>
</html>
