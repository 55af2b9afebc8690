<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.usergroupsendemail" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<%@ Register TagPrefix="fc" Namespace="Focus" Assembly="Focus.Control" %>
<%@ Register TagPrefix="yy" Namespace="YYControls" Assembly="YYControls" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>批量发送邮件</title>
<script type="text/javascript">
function ExportEmails() {
    var f = document.getElementById('Form1');
    var action = f.action;
    f.action = 'usergroupsendemail.aspx?flag=1';
    f.submit();
    f.action = action;
}
</script>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>发送对象：</td><td><label><input type="radio" name="sendobject" value="0" checked="checked" />指定用户</label> <label><input type="radio" name="sendobject" value="1" />用户组</label></td></tr>
  <tr><td>用户名列表：</td><td><fc:TextBox ID="usernamelist" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /> 用逗号或换行分隔</td></tr>
  <tr><td>用户组：</td><td><yy:SmartTreeView ID="TreeView1" runat="server" ShowLines="true" /> <input type="button" value="导出所选用户组的邮件地址" onclick="ExportEmails();" /></td></tr>
  <tr><td>邮件标题：</td><td><fc:TextBox ID="subject" runat="server" MaxLength="100" Columns="60" /></td></tr>
  <tr><td>邮件内容：</td><td><fc:TextareaResize ID="body" runat="server" Columns="60" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="发 送" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
