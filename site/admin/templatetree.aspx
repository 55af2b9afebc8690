<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Web.UI.Pages.AdminPage" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="Focus.Common" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>模板文件</title></head>
<body>
<%
    // 模板文件管理：列出 templates/path/dirpath 下的目录和文件，链接到编辑、新建和改名页面
    if (!isfounder) { Response.Write("对不起，您没有权限。</body></html>"); return; }
    string path = FNTRequest.GetString("path");
    string dirpath = FNTRequest.GetString("dirpath").Trim('/');
    string root = Path.GetFullPath(Utils.GetMapPath(webpath + "templates/"));
    string dir = Path.GetFullPath(Utils.GetMapPath(webpath + "templates/" + path + "/" + (dirpath == "" ? "" : dirpath + "/")));
    if (path == "" || !dir.StartsWith(root) || !Directory.Exists(dir)) { Response.Write("模板目录不存在。</body></html>"); return; }
    string q = "path=" + Server.UrlEncode(path) + "&dirpath=" + Server.UrlEncode(dirpath);
%>
<h3>模板 <%=Server.HtmlEncode(path)%> / <%=Server.HtmlEncode(dirpath)%></h3>
<p><a href="templatesgrid.aspx">返回模板列表</a> | <a href="templatesadd.aspx?<%=q%>">新建文件</a>
<% if (dirpath != "") { %> | <a href="templatetree.aspx?path=<%=Server.UrlEncode(path)%>&dirpath=<%=Server.UrlEncode(dirpath.Contains("/") ? dirpath.Substring(0, dirpath.LastIndexOf('/')) : "")%>">上一级</a><% } %></p>
<table border="1" cellspacing="0" cellpadding="3">
<tr><th>名称</th><th>大小</th><th>修改时间</th><th>操作</th></tr>
<% foreach (DirectoryInfo d in new DirectoryInfo(dir).GetDirectories()) { string n = Server.UrlEncode(d.Name); %>
<tr><td>[<a href="templatetree.aspx?path=<%=Server.UrlEncode(path)%>&dirpath=<%=Server.UrlEncode(dirpath == "" ? d.Name : dirpath + "/" + d.Name)%>"><%=Server.HtmlEncode(d.Name)%></a>]</td><td></td><td><%=d.LastWriteTime.ToString("yyyy-MM-dd HH:mm")%></td>
<td><a href="setdirectory.aspx?<%=q%>&filename=<%=n%>">改名</a></td></tr>
<% } foreach (FileInfo f in new DirectoryInfo(dir).GetFiles()) { string n = Server.UrlEncode(f.Name); %>
<tr><td><%=Server.HtmlEncode(f.Name)%></td><td><%=Utils.FormatBytesStr(f.Length)%></td><td><%=f.LastWriteTime.ToString("yyyy-MM-dd HH:mm")%></td>
<td><a href="templatesedit.aspx?<%=q%>&filename=<%=n%>">编辑</a> | <a href="setdirectory.aspx?<%=q%>&filename=<%=n%>&type=file">改名</a></td></tr>
<% } %>
</table>
</body>
</html>
