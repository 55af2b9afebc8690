<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.liuyanreply" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>回复留言</title></head>
<body>
<form id="form1" runat="server">
<h3>回复留言 <asp:Label ID="Label1" runat="server" /></h3>
<input type="hidden" id="attachments" runat="server" />
<table>
  <tr><td>分类：</td><td><fc:DropDownList ID="typeid" runat="server"><asp:ListItem Value="0">不分类</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>用户名：</td><td><asp:Label ID="Username" runat="server" /></td></tr>
  <tr><td>姓名：</td><td><asp:Label ID="name" runat="server" /></td></tr>
  <tr><td>电话：</td><td><asp:Label ID="phone" runat="server" /></td></tr>
  <tr><td>标题：</td><td><asp:Label ID="title" runat="server" /></td></tr>
  <tr><td>内容：</td><td><asp:Label ID="note" runat="server" /></td></tr>
  <tr><td>留言时间：</td><td><asp:Label ID="postdatetime" runat="server" /></td></tr>
  <tr><td>IP：</td><td><asp:Label ID="Ip" runat="server" /> <asp:Label ID="address" runat="server" /></td></tr>
  <tr><td>回复：</td><td><textarea id="Content" runat="server" style="display:none"></textarea>
    <iframe src="ewebeditor.aspx?id=Content&amp;attachmentsid=attachments&amp;sortid=<%=sortid%>" width="600" height="300" frameborder="0"></iframe></td></tr>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /> <a href="liuyanmanage.aspx?sortid=<%=sortid%>">返回列表</a></td></tr>
</table>
</form>
</body>
</html>
