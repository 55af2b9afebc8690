<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.infomove" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>移动信息</title></head>
<body>
<form id="form1" runat="server">
<h3>移动信息 <asp:Label ID="Label1" runat="server" /></h3>
<table>
  <tr><td>移动到栏目：</td><td><fc:DropDownTreeList ID="moveto" runat="server" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="移 动" OnClick="Button1_Click" /> <input type="button" value="返 回" onclick="history.back();" /></td></tr>
</table>
</form>
</body>
</html>
