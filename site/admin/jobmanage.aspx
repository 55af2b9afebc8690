<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.jobmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>招聘管理</title></head>
<body>
<form id="form1" runat="server">
<p><a href="jobadd.aspx?sortid=<%=sortid%>">添加职位</a> | <a href="jobacceptmanage.aspx?sortid=<%=sortid%>">全部应聘</a></p>
<fc:DataGrid ID="DataGrid1" runat="server" DataKeyField="id" OnPageIndexChanged="DataGrid_PageIndexChanged" BorderWidth="1" CellPadding="3">
  <Columns>
    <asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("id") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="职位"><ItemTemplate><a href='jobedit.aspx?id=<%# Eval("id") %>&amp;sortid=<%# Eval("sortid") %>'><%# Server.HtmlEncode(Eval("jobname").ToString()) %></a></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="分类"><ItemTemplate><%# Server.HtmlEncode(Eval("typename").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="工作地点"><ItemTemplate><%# Server.HtmlEncode(Eval("address").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="待遇"><ItemTemplate><%# Server.HtmlEncode(Eval("income").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="人数"><ItemTemplate><%# Server.HtmlEncode(Eval("rcount").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="有效期"><ItemTemplate><%# Server.HtmlEncode(Eval("indatetime").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="postdatetime" HeaderText="发布时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
    <asp:TemplateColumn HeaderText="应聘"><ItemTemplate><a href='jobacceptmanage.aspx?sortid=<%# Eval("sortid") %>&amp;jobid=<%# Eval("id") %>'>查看</a></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# StateStr(Eval("state").ToString()) %></ItemTemplate></asp:TemplateColumn>
  </Columns>
</fc:DataGrid>
<p><fc:Button ID="DelRec" runat="server" Text="删除选中" OnClick="DelRec_Click" OnClientClick="return confirm('确定删除选中的职位及其附件吗？');" /></p>
</form>
</body>
</html>
