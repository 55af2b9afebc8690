<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.attachmentlist" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>已上传附件</title>
<script type="text/javascript">
function ReturnValue(parm) { window.returnValue = parm; window.close(); }
</script>
</head>
<body>
<iframe src="attachmentgrip.aspx?aidlist=<%=HttpUtility.UrlEncode(aidlist)%>" width="640" height="520" frameborder="0"></iframe>
</body>
</html>
