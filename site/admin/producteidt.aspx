<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.productedit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>修改产品</title>
<script type="text/javascript" src="js/showdialog.js"></script>
<script type="text/javascript">
function WdatePicker(o) { }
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
<h3>修改产品 <asp:Label ID="Label1" runat="server" /></h3>
<input type="hidden" id="attachments" runat="server" />
<table>
  <tr><td>产品名称：</td><td><fc:TextBox ID="productname" runat="server" MaxLength="50" /></td></tr>
  <tr><td>产品编号：</td><td><fc:TextBox ID="productno" runat="server" MaxLength="50" /></td></tr>
  <tr><td>分类：</td><td><fc:DropDownList ID="typeid" runat="server"><asp:ListItem Value="0">不分类</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>属性：</td><td><asp:CheckBox ID="isrec" runat="server" Text="推荐" /> <asp:CheckBox ID="isindex" runat="server" Text="首页显示" /></td></tr>
  <tr><td>原价：</td><td><fc:TextBox ID="preprice" runat="server" MaxLength="18" /> 现价：<fc:TextBox ID="nowprice" runat="server" MaxLength="18" /></td></tr>
  <tr><td>关键字：</td><td><fc:TextBox ID="keyword" runat="server" MaxLength="50" /></td></tr>
  <tr><td>转向链接：</td><td><fc:TextBox ID="otherurl" runat="server" MaxLength="255" /></td></tr>
  <tr><td>简介：</td><td><textarea id="Abstract" runat="server" rows="3" cols="70"></textarea></td></tr>
  <tr><td>详细介绍：</td><td><textarea id="Content" runat="server" style="display:none"></textarea>
    <iframe src="ewebeditor.aspx?id=Content&amp;attachmentsid=attachments&amp;sortid=<%=sortid%>" width="600" height="350" frameborder="0"></iframe></td></tr>
  <tr><td>图片：</td><td><input type="hidden" id="DefaultPic" runat="server" /><span id="picname"><%=Server.HtmlEncode(DefaultPic.Value)%></span>
    <a href="javascript:selectpic(<%=sortid%>);">选择图片</a> (不选时取介绍中的第一张图片)</td></tr>
  <tr><td>发布时间：</td><td><fc:TextBox ID="postdatetime" runat="server" /> (yyyy-MM-dd HH:mm:ss)</td></tr>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /> <a href="productmanage.aspx?sortid=<%=sortid%>">返回列表</a></td></tr>
</table>
</form>
</body>
</html>
