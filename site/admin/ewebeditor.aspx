<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.WebEditor.ewebeditor" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>编辑器</title>
<% if (sExtCSS != "") { %><link href="<%=HttpUtility.HtmlAttributeEncode(sExtCSS)%>" type="text/css" rel="stylesheet" /><% } %>
<script type="text/javascript">
var sLinkFieldName = "<%=HttpUtility.JavaScriptStringEncode(sLinkFieldName)%>";
var sLinkAttachmentsId = "<%=HttpUtility.JavaScriptStringEncode(sLinkAttachmentsId)%>";
function LinkField(id) { try { return id == "" ? null : parent.document.getElementById(id); } catch (e) { return null; } }
// 把编辑框的内容交回表单里的字段
function SaveContent() { var f = LinkField(sLinkFieldName); if (f) f.value = document.getElementById("eWebEditor_Content").value; }
// 上传成功：插入文件地址
function UploadSaved(url) {
    var t = document.getElementById("eWebEditor_Content");
    var ext = url.substr(url.lastIndexOf(".") + 1).toLowerCase();
    t.value += /^(gif|jpg|jpeg|png|bmp)$/.test(ext) ? '<img src="' + url + '" border="0" />' : '<a href="' + url + '" target="_blank">' + url.substr(url.lastIndexOf("/") + 1) + '</a>';
    SaveContent(); AbleItems();
}
// 上传页面通过 parent.dialogArguments.addUploadFile(aid) 登记附件编号
var dialogArguments = {
    addUploadFile: function (aid) { var f = LinkField(sLinkAttachmentsId); if (f) f.value = f.value == "" ? aid : f.value + "," + aid; }
};
function AbleItems() { document.getElementById("divProcessing").style.display = "none"; }
function ChangeUploadType(type) { document.getElementById("d_file").src = "editorupload.aspx?type=" + type + "&style=<%=HttpUtility.UrlEncode(sStyleName)%>&sortid=<%=sSortid%>"; }
window.onload = function () {
    var f = LinkField(sLinkFieldName);
    if (f) document.getElementById("eWebEditor_Content").value = f.value;
    try { if (f && f.form) f.form.addEventListener("submit", SaveContent); } catch (e) { }
};
</script>
</head>
<body class="<%=HttpUtility.HtmlAttributeEncode(sStyleName)%>" style="margin:0">
<textarea id="eWebEditor_Content" name="eWebEditor_Content" style="width:100%;height:<%=sFullScreen == 1 ? "90vh" : "300px"%>" oninput="SaveContent()" onchange="SaveContent()"></textarea>
<div>上传：<select onchange="ChangeUploadType(this.value)"><option value="image">图片</option><option value="flash">动画</option><option value="media">媒体</option><option value="file">附件</option></select>
<iframe id="d_file" src="editorupload.aspx?type=image&amp;style=<%=HttpUtility.UrlEncode(sStyleName)%>&amp;sortid=<%=sSortid%>" width="400" height="30" frameborder="0" scrolling="no"></iframe>
<span id="divProcessing" style="display:none">...文件上传中...请等待...</span></div>
</body>
</html>
