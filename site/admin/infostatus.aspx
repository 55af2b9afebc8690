<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.infostatus" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>设置状态</title></head>
<body>
<form id="form1" runat="server">
<h3>设置状态 <asp:Label ID="Label1" runat="server" /></h3>
<table>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0" Selected="True">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="确 定" OnClick="Button1_Click" /> <input type="button" value="返 回" onclick="history.back();" /></td></tr>
</table>
</form>
</body>
</html>
