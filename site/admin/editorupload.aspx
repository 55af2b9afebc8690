<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.WebEditor.upload" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>文件上传</title>
<%= this.script %>
</head>
<body style="margin:0">
<form method="post" enctype="multipart/form-data" action="editorupload.aspx?type=<%=HttpUtility.UrlEncode(sType)%>&amp;style=<%=HttpUtility.UrlEncode(sStyleName)%>&amp;language=<%=HttpUtility.UrlEncode(sLanguage)%>&amp;sortid=<%=sSortid%>" onsubmit="try{parent.divProcessing.style.display='';}catch(e){}">
<input type="file" name="uploadfile" /> <input type="submit" value="上传" />
<span title="允许的文件类型"><%=HttpUtility.HtmlEncode(sAllowExt)%></span>
</form>
</body>
</html>
