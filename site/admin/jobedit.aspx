<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.jobedit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>修改职位</title></head>
<body>
<form id="form1" runat="server">
<h3>修改职位 <asp:Label ID="Label1" runat="server" /></h3>
<input type="hidden" id="attachments" runat="server" />
<table>
  <tr><td>职位名称：</td><td><fc:TextBox ID="jobname" runat="server" MaxLength="50" /></td></tr>
  <tr><td>分类：</td><td><fc:DropDownList ID="typeid" runat="server"><asp:ListItem Value="0">不分类</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>工作地点：</td><td><fc:TextBox ID="address" runat="server" MaxLength="50" /></td></tr>
  <tr><td>待遇：</td><td><fc:TextBox ID="income" runat="server" MaxLength="50" /></td></tr>
  <tr><td>招聘人数：</td><td><fc:TextBox ID="rcount" runat="server" MaxLength="50" /></td></tr>
  <tr><td>有效期：</td><td><fc:TextBox ID="indatetime" runat="server" MaxLength="50" /></td></tr>
  <tr><td>职位要求：</td><td><textarea id="Content" runat="server" style="display:none"></textarea>
    <iframe src="ewebeditor.aspx?id=Content&amp;attachmentsid=attachments&amp;sortid=<%=sortid%>" width="600" height="350" frameborder="0"></iframe></td></tr>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /> <a href="jobmanage.aspx?sortid=<%=sortid%>">返回列表</a></td></tr>
</table>
</form>
</body>
</html>
