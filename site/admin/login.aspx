<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.login" %>
<%@ Import Namespace="Focus.Common" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%=pagetitle%></title>
<script type="text/javascript">if (top != self) top.location.href = self.location.href;</script>
</head>
<body>
<h2><%=pagetitle%></h2>
<% if (page_err > 0) { %><p style="color:red"><%=msgbox_text%></p><% } %>
<form method="post" action="login.aspx">
<table>
  <tr><td>用户名：</td><td><input type="text" name="username" value="<%=Server.HtmlEncode(Utils.UrlDecode(Utils.GetCookie("saveusername")))%>" /></td></tr>
  <tr><td>密　码：</td><td><input type="password" name="password" value="<%=Server.HtmlEncode(global::Focus.Factory.Logins.GetCookiePassword(Utils.GetCookie("savepassword"), config.Passwordkey))%>" /></td></tr>
  <tr><td>验证码：</td><td><input type="text" name="verify" size="6" /> <img src="../tools/verifyimage.aspx" alt="验证码" onclick="this.src='../tools/verifyimage.aspx?'+Math.random()" /></td></tr>
  <tr><td>有效期：</td><td><select name="expires">
    <option value="43200"<%=expires==43200?" selected=\"selected\"":""%>>一个月</option>
    <option value="1440"<%=expires==1440?" selected=\"selected\"":""%>>一天</option>
    <option value="60"<%=expires==60?" selected=\"selected\"":""%>>一小时</option></select></td></tr>
  <tr><td></td><td><label><input type="checkbox" name="is_saveusername" value="1"<%=is_saveusername==1?" checked=\"checked\"":""%> />记住用户名</label>
    <label><input type="checkbox" name="is_savepassword" value="1"<%=is_savepassword==1?" checked=\"checked\"":""%> />记住密码</label></td></tr>
  <tr><td></td><td><input type="submit" value="登录" /></td></tr>
</table>
</form>
</body>
</html>
