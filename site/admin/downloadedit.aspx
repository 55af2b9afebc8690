<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.downloadedit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>编辑下载</title>
<script type="text/javascript" src="js/showdialog.js"></script>
<script type="text/javascript">
if (typeof WdatePicker == 'undefined') window.WdatePicker = function () { }; /* 没有日期控件时直接输入日期 */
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
<form id="form1" runat="server" enctype="multipart/form-data">
<h3>编辑下载 <asp:Label ID="Label1" runat="server" /></h3>
<input type="hidden" id="attachments" runat="server" />
<table>
  <tr><td>软件名称：</td><td><fc:TextBox ID="softname" runat="server" MaxLength="100" /></td></tr>
  <tr><td>分类：</td><td><fc:DropDownList ID="typeid" runat="server"><asp:ListItem Value="0">不分类</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>关键字：</td><td><fc:TextBox ID="keyword" runat="server" MaxLength="50" /></td></tr>
  <tr><td>授权方式：</td><td><fc:TextBox ID="share" runat="server" MaxLength="100" /></td></tr>
  <tr><td>运行环境：</td><td><fc:TextBox ID="system" runat="server" MaxLength="100" /></td></tr>
  <tr><td>星级(1-5)：</td><td><fc:TextBox ID="star" runat="server" MaxLength="1" /></td></tr>
  <tr><td>文件大小：</td><td><fc:TextBox ID="filesize" runat="server" MaxLength="20" /></td></tr>
  <tr><td>下载地址1：</td><td><fc:TextBox ID="download1" runat="server" MaxLength="255" /> 或上传文件：<asp:FileUpload ID="uploadfile" runat="server" /></td></tr>
  <tr><td>下载地址2：</td><td><fc:TextBox ID="download2" runat="server" MaxLength="255" /></td></tr>
  <tr><td>软件介绍：</td><td><textarea id="Content" runat="server" style="display:none"></textarea>
    <iframe src="ewebeditor.aspx?id=Content&amp;attachmentsid=attachments&amp;sortid=<%=sortid%>" width="600" height="300" frameborder="0"></iframe></td></tr>
  <tr><td>图片：</td><td><input type="hidden" id="DefaultPic" runat="server" /><span id="picname"><%=Server.HtmlEncode(DefaultPic.Value)%></span>
    <a href="javascript:selectpic(<%=sortid%>);">选择图片</a></td></tr>
  <tr><td>首页显示：</td><td><fc:RadioButtonList ID="firstindex" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>发布时间：</td><td><fc:TextBox ID="postdatetime" runat="server" /></td></tr>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /> <a href="downloadmanage.aspx?sortid=<%=sortid%>">返回列表</a></td></tr>
</table>
</form>
</body>
</html>
