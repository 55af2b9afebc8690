<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.qqkefuconfig" %>
<%@ Import Namespace="System.Data" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>客服QQ设置</title></head>
<body>
<form method="post" action="qqkefuconfig.aspx">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">客服QQ设置</th></tr>
  <tr><td>在线客服：</td><td><label><input type="radio" name="qqbreak" value="1"<%=_configinfo.Qqonline == 1 ? " checked=\"checked\"" : ""%> />开启</label> <label><input type="radio" name="qqbreak" value="0"<%=_configinfo.Qqonline != 1 ? " checked=\"checked\"" : ""%> />关闭</label></td></tr>
  <tr><td>显示位置：</td><td><label><input type="radio" name="area" value="0"<%=qqkefuconfiginfo.Area == 0 ? " checked=\"checked\"" : ""%> />左侧</label> <label><input type="radio" name="area" value="1"<%=qqkefuconfiginfo.Area != 0 ? " checked=\"checked\"" : ""%> />右侧</label></td></tr>
  <tr><td>水平距离：</td><td><input type="text" name="showx" value="<%=qqkefuconfiginfo.Showx%>" /> 像素</td></tr>
  <tr><td>垂直距离：</td><td><input type="text" name="showy" value="<%=qqkefuconfiginfo.Showy%>" /> 像素</td></tr>
  <tr><td>样式：</td><td><select name="style">
<% bool found = false; foreach (DataRow dr in qqkefustylelist.Rows) { string dir = dr["directory"].ToString(); found = found || dir == qqkefuconfiginfo.Style; %>
    <option value="<%=Server.HtmlEncode(dir)%>"<%=dir == qqkefuconfiginfo.Style ? " selected=\"selected\"" : ""%>><%=Server.HtmlEncode(dir)%></option>
<% } if (!found) { %>
    <option value="<%=Server.HtmlEncode(qqkefuconfiginfo.Style)%>" selected="selected"><%=Server.HtmlEncode(qqkefuconfiginfo.Style)%></option>
<% } %>
  </select></td></tr>
  <tr><td>显示方式：</td><td><label><input type="radio" name="code" value="0"<%=qqkefuconfiginfo.Code != 1 ? " checked=\"checked\"" : ""%> />头像和名称</label> <label><input type="radio" name="code" value="1"<%=qqkefuconfiginfo.Code == 1 ? " checked=\"checked\"" : ""%> />客服QQ代码</label></td></tr>
  <tr><td></td><td><input type="submit" value="提交" /></td></tr>
</table>
</form>
</body>
</html>
