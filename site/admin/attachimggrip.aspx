<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.attachimggrip" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>已上传图片</title>
<base target="_self" />
<script type="text/javascript">
function ReturnValue(filename, d_filename) {
    var parm = { filename: '<img src="' + filename + '" border="0" alt="' + d_filename.replace(/&/g,'&amp;').replace(/</g,'&lt;').replace(/>/g,'&gt;').replace(/"/g,'&quot;').replace(/'/g,'&#39;') + '" />', url: filename, name: d_filename };
    if (parent != self && parent.ReturnValue) { parent.ReturnValue(parm); return; }
    window.returnValue = parm; window.close();
}
var KL = {
    DeleteAttachment: function (aid, aidlist) {
        if (!confirm('确定删除此图片附件吗？')) return;
        var x = new XMLHttpRequest();
        x.open('GET', 'attachmentdel.ashx?aid=' + aid + '&t=' + new Date().getTime(), false);
        x.send(null);
        if (x.responseText == 'True') location.reload(); else alert('删除失败');
    }
};
</script>
</head>
<body>
<h4>已上传图片（共 <%=recordcount%> 个）</h4>
<table cellspacing="4">
<tr>
<% int i = 0; foreach (System.Data.DataRow dr in recordlist.Rows) { i++;
   string url = webpath + "upload/" + dr["filename"].ToString().Trim();
   string name = dr["attachment"].ToString().Trim();
   string js = HttpUtility.HtmlAttributeEncode("ReturnValue('" + HttpUtility.JavaScriptStringEncode(url) + "','" + HttpUtility.JavaScriptStringEncode(name) + "')"); %>
  <td align="center" style="border:1px solid #ccc;width:160px">
    <div style="height:110px;cursor:pointer" onclick="<%=js%>"><img src="<%=HttpUtility.HtmlAttributeEncode(GetThumbnail(dr["filename"].ToString().Trim(), 140))%>" alt="点击插入选择图片" style="max-height:105px;max-width:140px" border="0" /></div>
    <a href="javascript:void(0)" onclick="<%=js%>" title="<%=HttpUtility.HtmlAttributeEncode(name)%>"><%=HttpUtility.HtmlEncode(name)%></a><br />
    <a href="#" onclick="KL.DeleteAttachment(<%=dr["aid"]%>,'<%=aidlist%>');return false;" title="点击删除此图片附件">删除</a>
  </td>
<% if (i % 3 == 0) { %></tr><tr><% } } %>
</tr>
</table>
<% if (recordcount > 9) { %><p>共有<%=recordcount%>个图片<%=pagecount%>页，页次<%=pageid%>/<%=pagecount%> <%=pagenumbers%></p><% } %>
</body>
</html>
