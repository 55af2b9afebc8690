<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.registration" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>软件注册</title>
<script type="text/javascript">
function License_onkeyup(n) {
    var box = document.getElementById('License' + n);
    if (n < 4 && box.value.length >= 8) document.getElementById('License' + (n + 1)).focus();
}
function paste() {
    var text = window.clipboardData ? window.clipboardData.getData('Text') : (window.event && window.event.clipboardData ? window.event.clipboardData.getData('text') : null);
    if (text == null) return true;
    text = text.replace(/[^0-9A-Za-z]/g, '');
    for (var i = 1; i <= 4; i++) document.getElementById('License' + i).value = text.substr((i - 1) * 8, 8);
    if (window.event) window.event.returnValue = false;
    return false;
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>注册状态：</td><td><asp:Label ID="Label2" runat="server" /></td></tr>
  <tr><td>序列号：</td><td><fc:TextBox ID="SerialNo" runat="server" Columns="40" /></td></tr>
  <tr><td>注册码：</td><td><fc:TextBox ID="License1" runat="server" MaxLength="8" Columns="9" /> - <fc:TextBox ID="License2" runat="server" MaxLength="8" Columns="9" /> - <fc:TextBox ID="License3" runat="server" MaxLength="8" Columns="9" /> - <fc:TextBox ID="License4" runat="server" MaxLength="8" Columns="9" /></td></tr>
  <tr><td></td><td><fc:Button ID="reistrater" runat="server" Text="注 册" OnClick="reistrater_Click" /></td></tr>
</table>
</form>
</body>
</html>
