<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.logandshrinkdb" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>收缩数据库</title></head>
<body>
<form id="Form1" runat="server">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">收缩数据库</th></tr>
  <tr><td>数据库名称：</td><td><fc:TextBox ID="strDbName" runat="server" ReadOnly="true" /></td></tr>
  <tr><td>数据库大小：</td><td><fc:TextBox ID="dbsize" runat="server" ReadOnly="true" /></td></tr>
  <tr><td></td><td><fc:Button ID="ShrinkDB" runat="server" Text="收缩数据库" OnClick="ShrinkDB_Click" /></td></tr>
</table>
</form>
</body>
</html>
