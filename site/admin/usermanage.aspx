<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.usermanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>用户管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="useradd.aspx">添加用户</a></p>
<asp:Panel ID="searchtable" runat="server">
<table>
  <tr><td>用户名：</td><td><fc:TextBox ID="Username" runat="server" MaxLength="20" /> <input id="islike" type="checkbox" runat="server" /><label for="islike">模糊查找</label></td></tr>
  <tr><td>姓名：</td><td><fc:TextBox ID="Realname" runat="server" MaxLength="20" /></td></tr>
  <tr><td>用户组：</td><td><fc:DropDownTreeList ID="UserGroup" runat="server"><asp:ListItem Value="0">全部</asp:ListItem></fc:DropDownTreeList></td></tr>
  <tr><td>注册时间：</td><td><input id="ispostdatetime" type="checkbox" runat="server" /><label for="ispostdatetime">按注册时间</label> <fc:Calendar ID="joindateStart" runat="server" /> 至 <fc:Calendar ID="joindateEnd" runat="server" /></td></tr>
  <tr><td></td><td><fc:Button ID="Search" runat="server" Text="搜 索" OnClick="Search_Click" /></td></tr>
</table>
</asp:Panel>
<fc:Button ID="ResetSearchTable" runat="server" Text="重新搜索" Visible="false" OnClick="ResetSearchTable_Click" />
<fc:DataGrid ID="DataGrid1" runat="server" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="uid" value='<%# Eval("uid") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="编辑"><ItemTemplate><a href='useredit.aspx?uid=<%# Eval("uid") %>'>编辑</a></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="uid" HeaderText="ID" />
    <asp:BoundColumn DataField="username" HeaderText="用户名" />
    <asp:BoundColumn DataField="realname" HeaderText="姓名" />
    <asp:BoundColumn DataField="groupname" HeaderText="用户组" />
    <asp:BoundColumn DataField="email" HeaderText="Email" />
    <asp:BoundColumn DataField="joindatetime" HeaderText="注册时间" />
    <asp:BoundColumn DataField="lastip" HeaderText="最后登录IP" />
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的用户吗？');" /></p>
</form>
</body>
</html>
