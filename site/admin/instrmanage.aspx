<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.instrmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>栏目简介</title>
<script type="text/javascript" src="js/showdialog.js"></script>
<script type="text/javascript">
function selectpic(sortid) {
  ShowDialog('uploadimg.aspx?type=image&sortid=' + sortid, 'dialogWidth:420px;dialogHeight:220px', function (r) {
  if (!r) return;
  var a = document.getElementById('attachments');
  document.getElementById('DefaultPic').value = r.filename;
  a.value = a.value == '' ? r.aid : a.value + ',' + r.aid;
  document.getElementById('picname').innerHTML = r.filename;
  });
}
</script>
</head>
<body>
<form id="form1" runat="server">
<h3>栏目简介 [<asp:Label ID="Label1" runat="server" />]</h3>
<input type="hidden" id="attachments" runat="server" />
<table>
  <tr><td>标题：</td><td><fc:TextBox ID="title" runat="server" MaxLength="100" /></td></tr>
  <tr><td>简介：</td><td><textarea id="introdution" runat="server" rows="3" cols="60"></textarea></td></tr>
  <tr><td>内容：</td><td><textarea id="Content" runat="server" style="display:none"></textarea>
    <iframe src="ewebeditor.aspx?id=Content&amp;attachmentsid=attachments&amp;sortid=<%=sortid%>" width="600" height="360" frameborder="0"></iframe></td></tr>
  <tr><td>图片：</td><td><input type="hidden" id="DefaultPic" runat="server" /><span id="picname"><%=Server.HtmlEncode(DefaultPic.Value)%></span>
    <a href="javascript:selectpic(<%=sortid%>);">选择图片</a></td></tr>
  <tr><td></td><td><fc:Button ID="AddAnnounceInfo" runat="server" Text="提 交" OnClick="AddAnnounceInfo_Click" /></td></tr>
</table>
</form>
</body>
</html>
