<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.infocopy" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>复制信息</title></head>
<body>
<form id="form1" runat="server">
<h3>复制信息 <asp:Label ID="Label1" runat="server" /></h3>
<table>
  <tr><td>复制到栏目：</td><td><fc:DropDownTreeList ID="moveto" runat="server" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="复 制" OnClick="Button1_Click" /> <input type="button" value="返 回" onclick="history.back();" /></td></tr>
</table>
</form>
</body>
</html>
