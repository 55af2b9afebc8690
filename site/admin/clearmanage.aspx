<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.clearmanage" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>站点运行维护</title></head>
<body>
<form id="Form1" runat="server">
<table border="1" cellspacing="0" cellpadding="3">
  <tr><th colspan="2">站点运行维护</th></tr>
  <tr><td><fc:Button ID="UpdateCache" runat="server" Text="更新全部缓存" OnClick="UpdateCache_Click" /></td><td>重置所有缓存，清理无用附件、缩略图和临时目录</td></tr>
  <tr><td><fc:Button ID="Button1" runat="server" Text="用户组缓存" OnClick="Button1_Click" /></td><td>重置用户组缓存</td></tr>
  <tr><td><fc:Button ID="Button2" runat="server" Text="栏目缓存" OnClick="Button2_Click" /></td><td>重置栏目缓存</td></tr>
  <tr><td><fc:Button ID="Button3" runat="server" Text="信息分类缓存" OnClick="Button3_Click" /></td><td>重置信息分类缓存</td></tr>
  <tr><td><fc:Button ID="Button4" runat="server" Text="导航菜单缓存" OnClick="Button4_Click" /></td><td>重置导航菜单缓存</td></tr>
  <tr><td><fc:Button ID="Button5" runat="server" Text="系统设置缓存" OnClick="Button5_Click" /></td><td>重置系统设置缓存</td></tr>
  <tr><td><fc:Button ID="Button6" runat="server" Text="附件类型缓存" OnClick="Button6_Click" /></td><td>重置附件类型缓存</td></tr>
  <tr><td><fc:Button ID="Button7" runat="server" Text="广告缓存" OnClick="Button7_Click" /></td><td>重置广告缓存</td></tr>
  <tr><td><fc:Button ID="Button8" runat="server" Text="友情链接缓存" OnClick="Button8_Click" /></td><td>重置友情链接缓存</td></tr>
  <tr><td><fc:Button ID="Button9" runat="server" Text="图片新闻缓存" OnClick="Button9_Click" /></td><td>重置图片新闻缓存</td></tr>
  <tr><td><fc:Button ID="Button10" runat="server" Text="清理缩略图" OnClick="Button10_Click" /></td><td>删除 cache/thumbnail 下的缩略图</td></tr>
  <tr><td><fc:Button ID="Button11" runat="server" Text="清理附件和临时目录" OnClick="Button11_Click" /></td><td>删除无用附件、空目录和 cache 下的临时目录</td></tr>
  <tr><td><fc:Button ID="Button12" runat="server" Text="更新附件路径" OnClick="Button12_Click" /></td><td>更新新闻、产品、介绍、广告、招聘、留言中的附件路径</td></tr>
  <tr><td><fc:Button ID="Button13" runat="server" Text="清理升级备份" OnClick="Button13_Click" /></td><td>删除 cache/updatebackup 下的升级备份</td></tr>
</table>
</form>
</body>
</html>
