<%@ Page Language="C#" AutoEventWireup="false" Inherits="Focus.Admin.qqkefumanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>客服QQ管理</title></head>
<body>
<form id="Form1" runat="server">
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" BorderWidth="1" CellPadding="3" OnSortCommand="Sort_Grid" OnPageIndexChanged="DataGrid_PageIndexChanged">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="selid" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="名称" SortExpression="name"><ItemTemplate><%# ColorStr(Eval("name").ToString(), Eval("color").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="排序" SortExpression="displayorder"><ItemTemplate><asp:TextBox ID="displayorder" runat="server" Text='<%# Eval("displayorder") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="QQ号码" SortExpression="qq"><ItemTemplate><asp:TextBox ID="qq" runat="server" Text='<%# Eval("qq") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="sigkey"><ItemTemplate><asp:TextBox ID="sign" runat="server" Text='<%# Eval("sign") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="头像"><ItemTemplate><%# FaceStr(Eval("face").ToString()) %><a href='qqkefuedit.aspx?id=<%# Eval("id") %>'>编辑</a></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><a href="qqkefuadd.aspx">添加客服QQ</a> <a href="qqkefuconfig.aspx">客服QQ设置</a> <a href="otherkefucode.aspx">其它在线客服</a>
<fc:Button ID="SaveFriend" runat="server" Text="保存修改" />
<fc:Button ID="DelRec" runat="server" Text="删除所选" OnClientClick="return confirm('确定删除所选客服QQ吗？');" /></p>
</form>
</body>
</html>
