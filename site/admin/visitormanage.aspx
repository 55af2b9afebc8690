<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.visitormanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<%@ Register TagPrefix="fc" Namespace="Focus" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>站点访问限制</title></head>
<body>
<form id="Form1" runat="server">
<fc:Hint ID="Hint1" runat="server" HintInfo="IP 列表每行一个地址, 可用 * 作通配符, 如 192.168.1.*; 创始人不受这些限制。" />
<table>
  <tr><td>关闭网站：</td><td><fc:RadioButtonList ID="closed" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>关闭原因：</td><td><fc:TextareaResize ID="closedreason" runat="server" Columns="60" /></td></tr>
  <tr><td>后台登录方式：</td><td><fc:RadioButtonList ID="logintype" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">表单和客户端</asp:ListItem><asp:ListItem Value="1">只允许表单</asp:ListItem><asp:ListItem Value="2">只允许客户端</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>允许访问后台的IP：</td><td><fc:TextareaResize ID="Adminipaccess" runat="server" Columns="60" /></td></tr>
  <tr><td>允许访问网站的IP：</td><td><fc:TextareaResize ID="Ipaccess" runat="server" Columns="60" /></td></tr>
  <tr><td>禁止访问网站的IP：</td><td><fc:TextareaResize ID="Ipdenyaccess" runat="server" Columns="60" /></td></tr>
  <tr><td></td><td><fc:Button ID="SaveInfo" runat="server" Text="提 交" OnClick="SaveInfo_Click" /></td></tr>
</table>
</form>
</body>
</html>
