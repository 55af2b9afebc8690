<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.sorturlmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>栏目地址</title></head>
<body>
<form id="form1" runat="server">
<h3>栏目地址</h3>
<% if (sortid == 0) { %><p>请先在<a href="sortlist.aspx">栏目列表</a>中选择要设置地址的栏目。</p><% } %>
<table>
  <tr><td>栏目地址：</td><td><fc:TextBox ID="sorturl" runat="server" MaxLength="100" Columns="60" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="保 存" OnClick="Button1_Click" /> <a href="sortlist.aspx">返回栏目列表</a></td></tr>
</table>
</form>
</body>
</html>
