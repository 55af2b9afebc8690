<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.templatesnew" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>新建模板</title></head>
<body>
<form id="Form1" runat="server">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">新建模板</th></tr>
  <tr><td>模板名称：</td><td><fc:TextBox ID="name" runat="server" /></td></tr>
  <tr><td>存放目录：</td><td><fc:TextBox ID="path" runat="server" /> (templates 下的目录名，只能由数字、字母、下划线组成)</td></tr>
  <tr><td>版权：</td><td><fc:TextBox ID="m_copyright" runat="server" /></td></tr>
  <tr><td>作者：</td><td><fc:TextBox ID="author" runat="server" /></td></tr>
  <tr><td>创建日期：</td><td><fc:TextBox ID="createdate" runat="server" /></td></tr>
  <tr><td>基础类库：</td><td><fc:TextBox ID="inherits" runat="server" /></td></tr>
  <tr><td>引用命名空间：</td><td><fc:TextBox ID="importnamespace" runat="server" /></td></tr>
  <tr><td>页面路径：</td><td><fc:TextBox ID="aspxpath" runat="server" /></td></tr>
  <tr><td>使用模板路径：</td><td><fc:RadioButtonList ID="istemplatepath" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>编译类型：</td><td><fc:RadioButtonList ID="buildtype" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="0" Selected="True">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提交" OnClick="Button1_Click" /></td></tr>
</table>
</form>
</body>
</html>
