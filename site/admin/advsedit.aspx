<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.advsedit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>编辑广告</title>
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
function showdatetimes() { document.getElementById('datetimes').style.display = document.getElementById('allowdatetime').checked ? '' : 'none'; }
</script>
</head>
<body>
<form id="Form1" runat="server">
<h3>编辑广告 <asp:Label ID="Label1" runat="server" /></h3>
<input type="hidden" id="attachments" runat="server" />
<table>
  <tr><td>广告标题：</td><td><fc:TextBox ID="title" runat="server" MaxLength="50" /></td></tr>
  <tr><td>分类：</td><td><fc:DropDownList ID="typeid" runat="server"><asp:ListItem Value="0">不分类</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>显示顺序：</td><td><fc:TextBox ID="displayorder" runat="server" MaxLength="6" /></td></tr>
  <tr><td>广告代码：</td><td><textarea id="Content" runat="server" style="display:none"></textarea>
    <iframe src="ewebeditor.aspx?id=Content&amp;attachmentsid=attachments&amp;sortid=<%=sortid%>" width="600" height="300" frameborder="0"></iframe></td></tr>
  <tr><td>图片：</td><td><input type="hidden" id="DefaultPic" runat="server" /><span id="picname"><%=Server.HtmlEncode(DefaultPic.Value)%></span>
    <a href="javascript:selectpic(<%=sortid%>);">选择图片</a></td></tr>
  <tr><td>链接地址：</td><td><fc:TextBox ID="url" runat="server" MaxLength="255" /></td></tr>
  <tr><td>限定时间：</td><td><asp:CheckBox ID="allowdatetime" runat="server" Text="在下面的时间内显示" /></td></tr>
  <tr id="datetimes"><td>时间：</td><td>从 <fc:Calendar ID="starttime" runat="server" /> 到 <fc:Calendar ID="endtime" runat="server" /> (yyyy-MM-dd)</td></tr>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="AddAdInfo" runat="server" Text="提 交" OnClick="AddAdInfo_Click" /> <a href="advsmanage.aspx?sortid=<%=sortid%>">返回列表</a></td></tr>
</table>
<script type="text/javascript">showdatetimes();</script>
</form>
</body>
</html>
