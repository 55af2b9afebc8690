<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.attchmentsearch" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>搜索附件</title></head>
<body>
<form id="Form1" runat="server">
<h3>搜索附件</h3>
<table>
  <tr><td>所属栏目：</td><td><fc:DropDownTreeList ID="sortid" runat="server" /></td></tr>
  <tr><td>上传者：</td><td><fc:TextBox ID="poster" runat="server" MaxLength="50" /></td></tr>
  <tr><td>文件名：</td><td><fc:TextBox ID="filename" runat="server" MaxLength="100" /></td></tr>
  <tr><td>文件类型：</td><td><fc:TextBox ID="filetype" runat="server" MaxLength="50" /></td></tr>
  <tr><td>文件大小大于(字节)：</td><td><fc:TextBox ID="filesizemin" runat="server" MaxLength="10" Size="8" /></td></tr>
  <tr><td>文件大小小于(字节)：</td><td><fc:TextBox ID="filesizemax" runat="server" MaxLength="10" Size="8" /></td></tr>
  <tr><td>上传于多少天以前：</td><td><fc:TextBox ID="postdatetime" runat="server" MaxLength="5" Size="8" /></td></tr>
  <tr><td></td><td><fc:Button ID="SaveSearchCondition" runat="server" Text="搜 索" OnClick="SaveSearchCondition_Click" /> <a href="attchemntmanage.aspx">返回附件管理</a></td></tr>
</table>
</form>
</body>
</html>
