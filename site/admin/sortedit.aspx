<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.sortedit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<%@ Register TagPrefix="yy" Namespace="YYControls" Assembly="YYControls" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>编辑栏目</title>
<script type="text/javascript">
function showdiv() { document.getElementById('uploadrow').style.display = document.getElementById('allowupload').checked ? '' : 'none'; }
</script>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h3>编辑栏目</h3>
<table>
  <tr><td>上级栏目：</td><td><fc:DropDownTreeList ID="parentid" runat="server" /></td></tr>
  <tr><td>存储类型：</td><td><fc:DropDownList ID="sorttype" runat="server"><asp:ListItem Value="0">请选择</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>栏目名称：</td><td><fc:TextBox ID="sortname" runat="server" MaxLength="50" /></td></tr>
  <tr><td>栏目属性：</td><td><fc:RadioButtonList ID="properties" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0" Selected="True">普通栏目</asp:ListItem><asp:ListItem Value="1">列表栏目</asp:ListItem><asp:ListItem Value="2">新建站点</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>外部链接：</td><td><fc:TextBox ID="otherurl" runat="server" MaxLength="255" /></td></tr>
  <tr><td>导航链接：</td><td><fc:TextBox ID="navurl" runat="server" MaxLength="255" /></td></tr>
  <tr><td>每页条数：</td><td><fc:TextBox ID="m_pagesize" runat="server" MaxLength="4" /></td></tr>
  <tr><td>栏目图片：</td><td><fc:TextBox ID="img" runat="server" MaxLength="255" /> <asp:CheckBox ID="allowupload" runat="server" Text="上传图片" /></td></tr>
  <tr id="uploadrow"><td>上传图片：</td><td><asp:FileUpload ID="uploadfile" runat="server" /></td></tr>
  <tr><td>选项：</td><td><asp:CheckBox ID="decomposition" runat="server" Text="前台显示" />
    <asp:CheckBox ID="system" runat="server" Text="只读栏目" />
    <asp:CheckBox ID="hidden" runat="server" Text="隐藏" />
    <asp:CheckBox ID="disablewatermark" runat="server" Text="禁止水印" />
    <asp:CheckBox ID="allowcomment" runat="server" Text="允许评论" /></td></tr>
  <tr><td>允许访问的用户组：</td><td><yy:SmartTreeView ID="TreeView1" runat="server" ShowLines="true" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /> <a href="sortmanage.aspx">返回栏目管理</a></td></tr>
</table>
<script type="text/javascript">showdiv();</script>
</form>
</body>
</html>
