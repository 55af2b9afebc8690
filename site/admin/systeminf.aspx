<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.systeminf" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>系统信息</title></head>
<body>
<form id="form1" runat="server">
<h3><%=pagetitle%></h3>
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">服务器信息</th></tr>
  <tr><td>服务器名</td><td><asp:Label ID="servername" runat="server" /></td></tr>
  <tr><td>服务器操作系统</td><td><asp:Label ID="serverms" runat="server" /></td></tr>
  <tr><td>服务器IP</td><td><asp:Label ID="serverip" runat="server" /></td></tr>
  <tr><td>站点域名</td><td><asp:Label ID="server_name" runat="server" /></td></tr>
  <tr><td>服务器所在地</td><td><asp:Label ID="serverlocal" runat="server" /></td></tr>
  <tr><td>Web服务器</td><td><asp:Label ID="serversoft" runat="server" /></td></tr>
  <tr><td>.NET版本</td><td><asp:Label ID="servernet" runat="server" /></td></tr>
  <tr><td>端口</td><td><asp:Label ID="serverport" runat="server" /></td></tr>
  <tr><td>脚本超时</td><td><asp:Label ID="serverout" runat="server" /></td></tr>
  <tr><td>站点物理路径</td><td><asp:Label ID="serverppath" runat="server" /></td></tr>
  <tr><td>系统版本</td><td><asp:Label ID="sysversion" runat="server" /></td></tr>
  <tr><td>站点空间</td><td><asp:Label ID="webmaxsize" runat="server" /> <asp:Label ID="websize" runat="server" /></td></tr>
  <tr><td>数据库空间</td><td><asp:Label ID="dbmaxsize" runat="server" /> <asp:Label ID="dbsize" runat="server" /></td></tr>
  <tr><td>访问统计</td><td><asp:Label ID="counter" runat="server" /> <asp:Label ID="today" runat="server" /></td></tr>
  <tr><th colspan="2">您的信息</th></tr>
  <tr><td>IP</td><td><asp:Label ID="cip" runat="server" /></td></tr>
  <tr><td>操作系统</td><td><asp:Label ID="ms" runat="server" /></td></tr>
  <tr><td>浏览器</td><td><asp:Label ID="ie" runat="server" /> <asp:Label ID="vi" runat="server" /></td></tr>
  <tr><td>JavaScript / VBScript</td><td><asp:Label ID="javas" runat="server" /> <asp:Label ID="vbs" runat="server" /></td></tr>
  <tr><td>CLR</td><td><asp:Label ID="cl" runat="server" /></td></tr>
  <tr><td>Cookies</td><td><asp:Label ID="cookies" runat="server" /></td></tr>
  <tr><td colspan="2"><asp:Label ID="servers" runat="server" /> <asp:Label ID="l1000" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
