<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.setdirectory" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>重命名</title>
<script type="text/javascript">
function ReturnValue(name) { alert('已重命名为 ' + name); if (window.opener) { window.opener.location.reload(); window.close(); } }
</script>
</head>
<body>
<form method="post" action="">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">重命名<%=type == "" ? "目录" : "文件"%>：/<%=Server.HtmlEncode(path)%>/<%=Server.HtmlEncode(dirpath == "" ? "" : dirpath + "/")%><%=Server.HtmlEncode(filename)%></th></tr>
  <tr><td>新名称：</td><td><input type="text" name="newfilename" value="<%=Server.HtmlEncode(filename)%>" /></td></tr>
  <tr><td></td><td><input type="submit" value="确定" /></td></tr>
</table>
</form>
<%= this.script %>
</body>
</html>
