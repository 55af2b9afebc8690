<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.otherkefucode" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>其它在线客服</title></head>
<body>
<form method="post" action="otherkefucode.aspx">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">其它在线客服代码</th></tr>
  <tr><td>代码：</td><td><textarea name="othercode" rows="12" cols="80"><%=Server.HtmlEncode(qqkefuconfiginfo.Other ?? "")%></textarea></td></tr>
  <tr><td></td><td><input type="submit" value="提交" /></td></tr>
</table>
</form>
</body>
</html>
