<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.qqkefuadd" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>添加客服QQ</title>
<script type="text/javascript" src="js/showdialog.js"></script>
<script type="text/javascript">
function SelectFace() { ShowDialog('qqface.aspx', 'dialogWidth:420px;dialogHeight:420px', function (v) { if (v) document.getElementById('face').value = v; }); }
</script>
</head>
<body>
<form id="form1" runat="server">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">添加客服QQ</th></tr>
  <tr><td>排序：</td><td><fc:TextBox ID="displayorder" runat="server" /></td></tr>
  <tr><td>QQ号码：</td><td><fc:TextBox ID="qq" runat="server" /></td></tr>
  <tr><td>名称：</td><td><fc:TextBox ID="qqname" runat="server" /></td></tr>
  <tr><td>名称颜色：</td><td><input type="text" id="d_color" runat="server" /></td></tr>
  <tr><td>头像：</td><td><input type="hidden" id="face" runat="server" /><a href="javascript:SelectFace()">选择头像</a></td></tr>
  <tr><td>客服QQ代码：</td><td><textarea id="code" runat="server" rows="6" cols="80"></textarea><br />(腾讯客服QQ代码生成页面给出的代码)</td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提交" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
