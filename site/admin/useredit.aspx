<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.useredit" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>编辑用户</title></head>
<body>
<form id="form1" runat="server">
<table>
  <tr><td>用户组：</td><td><fc:DropDownTreeList ID="Groupid" runat="server" /></td></tr>
  <tr><td>登录名：</td><td><fc:TextBox ID="Username" runat="server" MaxLength="20" /></td></tr>
  <tr><td>密码：</td><td><fc:TextBox ID="Password" runat="server" MaxLength="32" /> 不修改时留空</td></tr>
  <tr><td>姓名：</td><td><fc:TextBox ID="Realname" runat="server" MaxLength="20" /></td></tr>
  <tr><td>性别：</td><td><fc:RadioButtonList ID="genter" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem><asp:ListItem Value="0">保密</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>Email：</td><td><fc:TextBox ID="email" runat="server" MaxLength="50" /></td></tr>
  <tr><td>密码提示问题：</td><td><select name="question">
    <option value="0">无</option><option value="1">母亲的名字</option><option value="2">爷爷的名字</option><option value="3">父亲出生的城市</option>
    <option value="4">您其中一位老师的名字</option><option value="5">您个人计算机的型号</option><option value="6">您最喜欢的餐馆名称</option><option value="7">驾驶执照的最后四位数字</option></select>
    答案：<input type="text" name="answer" maxlength="50" /></td></tr>
  <tr><td>头像：</td><td><fc:TextBox ID="avatar" runat="server" MaxLength="255" /></td></tr>
  <tr><td>手机：</td><td><fc:TextBox ID="mobile" runat="server" MaxLength="20" /></td></tr>
  <tr><td>电话：</td><td><fc:TextBox ID="phone" runat="server" MaxLength="20" /></td></tr>
  <tr><td>省份/城市：</td><td><input type="text" name="province" maxlength="20" value="<%=Server.HtmlEncode(province ?? "")%>" /> <input type="text" name="city" maxlength="20" value="<%=Server.HtmlEncode(city ?? "")%>" /></td></tr>
  <tr><td>地址：</td><td><fc:TextBox ID="address" runat="server" MaxLength="100" /></td></tr>
  <tr><td>邮编：</td><td><fc:TextBox ID="zipcode" runat="server" MaxLength="10" /></td></tr>
  <tr><td></td><td><fc:Button ID="Button1" runat="server" Text="提 交" OnClick="Button1_Click" /> <a href="usermanage.aspx">返回列表</a></td></tr>
</table>
</form>
</body>
</html>
