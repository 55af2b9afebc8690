<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.jobacceptview" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>应聘信息</title></head>
<body>
<form id="form1" runat="server">
<% if (page_err > 0) { %>
<p><%=msgbox_text%></p>
<p><a href="jobacceptmanage.aspx">返回应聘列表</a></p>
<% } else { %>
<h3><%=pagetitle%>：<%=Server.HtmlEncode(jobacceptinfo.Name)%></h3>
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="4">应聘职位</th></tr>
<% if (jobinfo == null) { %>
  <tr><td colspan="4">此职位已被删除</td></tr>
<% } else { %>
  <tr><td>职位名称</td><td><%=Server.HtmlEncode(jobinfo.Jobname)%></td><td>工作地点</td><td><%=Server.HtmlEncode(jobinfo.Address)%></td></tr>
  <tr><td>待遇</td><td><%=Server.HtmlEncode(jobinfo.Income)%></td><td>招聘人数</td><td><%=Server.HtmlEncode(jobinfo.Rcount)%></td></tr>
  <tr><td>有效期</td><td colspan="3"><%=Server.HtmlEncode(jobinfo.Indatetime)%></td></tr>
<% } %>
  <tr><th colspan="4">应聘者</th></tr>
  <tr><td>姓名</td><td><%=Server.HtmlEncode(jobacceptinfo.Name)%></td><td>性别</td><td><%=jobacceptinfo.Sex == 1 ? "男" : "女"%></td></tr>
  <tr><td>婚姻状况</td><td><%=Server.HtmlEncode(jobacceptinfo.Marry)%></td><td>出生日期</td><td><%=Server.HtmlEncode(jobacceptinfo.Birthday)%></td></tr>
  <tr><td>身高</td><td><%=Server.HtmlEncode(jobacceptinfo.Stature)%></td><td>户口所在地</td><td><%=Server.HtmlEncode(jobacceptinfo.Residence)%></td></tr>
  <tr><td>毕业学校</td><td><%=Server.HtmlEncode(jobacceptinfo.School)%></td><td>学历</td><td><%=Server.HtmlEncode(jobacceptinfo.Studydegree)%></td></tr>
  <tr><td>专业</td><td><%=Server.HtmlEncode(jobacceptinfo.Specialty)%></td><td>毕业年份</td><td><%=Server.HtmlEncode(jobacceptinfo.Gradyear)%></td></tr>
  <tr><td>教育经历</td><td colspan="3"><%=Server.HtmlEncode(jobacceptinfo.Edulevel)%></td></tr>
  <tr><td>工作经历</td><td colspan="3"><%=Server.HtmlEncode(jobacceptinfo.Experience)%></td></tr>
  <tr><td>电话</td><td><%=Server.HtmlEncode(jobacceptinfo.Phone)%></td><td>手机</td><td><%=Server.HtmlEncode(jobacceptinfo.Mobile)%></td></tr>
  <tr><td>E-mail</td><td><%=Server.HtmlEncode(jobacceptinfo.Email)%></td><td>邮编</td><td><%=Server.HtmlEncode(jobacceptinfo.Postcode)%></td></tr>
  <tr><td>地址</td><td colspan="3"><%=Server.HtmlEncode(jobacceptinfo.Address)%></td></tr>
  <tr><td>应聘时间</td><td colspan="3"><%=jobacceptinfo.Postdatetime%></td></tr>
</table>
<p><a href="jobacceptmanage.aspx?jobid=<%=jobacceptinfo.Jobid%>">返回应聘列表</a> <input type="button" value="打 印" onclick="window.print();" /></p>
<% } %>
</form>
</body>
</html>
