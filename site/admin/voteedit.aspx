<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.voteedit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>编辑投票</title>
<script type="text/javascript">if (typeof WdatePicker == 'undefined') window.WdatePicker = function () { }; /* 没有日期控件时直接输入日期 */</script>
</head>
<body>
<form id="Form1" runat="server">
<h3>编辑投票 <asp:Label ID="Label1" runat="server" /></h3>
<table>
  <tr><td>投票标题：</td><td><fc:TextBox ID="title" runat="server" MaxLength="50" /></td></tr>
  <tr><td>分类：</td><td><fc:DropDownList ID="typeid" runat="server"><asp:ListItem Value="0">不分类</asp:ListItem></fc:DropDownList></td></tr>
  <tr><td>投票方式：</td><td><fc:RadioButtonList ID="polltype" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0" Selected="True">单选</asp:ListItem><asp:ListItem Value="1">多选</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>投票选项：<br />(2-10项)</td><td>
<% string[] names = PollItemname == "" ? new string[0] : PollItemname.Replace("\r\n", "\n").Split('\n');
   string[] counts = PollItemvalue.Replace("\r\n", "\n").Split('\n');
   for (int i = 0; i < 10; i++) { %>    <%=i + 1%>. <input type="text" name="pollitemid" maxlength="100" value="<%=i < names.Length ? Server.HtmlEncode(names[i]) : ""%>" /> <%=i < names.Length && i < counts.Length ? counts[i] + " 票" : ""%><br />
<% } %>  (保存后各项票数清零)  </td></tr>
  <tr><td>推荐：</td><td><asp:CheckBox ID="isrec" runat="server" Text="推荐" /> <asp:CheckBox ID="isindex" runat="server" Text="首页显示" /></td></tr>
  <tr><td>结束日期：</td><td><fc:Calendar ID="endtime" runat="server" /></td></tr>
  <tr><td>发布时间：</td><td><fc:TextBox ID="postdatetime" runat="server" /></td></tr>
  <tr><td>状态：</td><td><fc:RadioButtonList ID="status" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td></td><td><fc:Button ID="AddAdInfo" runat="server" Text="提 交" OnClick="AddAdInfo_Click" /> <a href="votemanage.aspx?sortid=<%=sortid%>">返回列表</a></td></tr>
</table>
</form>
</body>
</html>
