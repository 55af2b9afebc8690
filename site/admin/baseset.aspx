<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.baseset" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>站点基础配置</title></head>
<body>
<form id="Form1" runat="server">
<fc:Hint ID="Hint1" runat="server" HintInfo="只有创始人可以保存站点基础配置。" />
<table>
  <tr><td>网站名称：</td><td><fc:TextBox ID="webtitle" runat="server" MaxLength="100" /></td></tr>
  <tr><td>网站地址：</td><td><fc:TextBox ID="weburl" runat="server" MaxLength="255" /></td></tr>
  <tr><td>ICP备案号：</td><td><fc:TextBox ID="icp" runat="server" MaxLength="50" /></td></tr>
  <tr><td>记录后台操作日志：</td><td><fc:RadioButtonList ID="adminvistlog" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>默认模板：</td><td><fc:DropDownList ID="Templateid" runat="server" /></td></tr>
  <tr><td>访问方式：</td><td><fc:RadioButtonList ID="StaticVisutalType" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">动态页面</asp:ListItem><asp:ListItem Value="1">伪静态页面</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>伪静态扩展名：</td><td><fc:TextBox ID="extname" runat="server" MaxLength="10" /></td></tr>
  <tr><td>Cookie域：</td><td><fc:TextBox ID="CookieDomain" runat="server" MaxLength="100" /></td></tr>
  <tr><td>每页记录数：</td><td><fc:TextBox ID="Pagesize" runat="server" MaxLength="4" /></td></tr>
  <tr><td>图片每页记录数：</td><td><fc:TextBox ID="ImgPagesize" runat="server" MaxLength="4" /></td></tr>
  <tr><td>登录后返回地址：</td><td><fc:TextBox ID="Loginback" runat="server" MaxLength="255" /></td></tr>
  <tr><td>在线超时(分钟)：</td><td><fc:TextBox ID="Onlinetimeout" runat="server" MaxLength="6" /></td></tr>
  <tr><td>新闻默认状态：</td><td><fc:RadioButtonList ID="NewsState" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>无权查看时的提示：</td><td><fc:TextBox ID="ViewFlagMessage" runat="server" MaxLength="255" /></td></tr>
  <tr><td>允许匿名评论：</td><td><fc:RadioButtonList ID="CommentAnonymous" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>评论需要审核：</td><td><fc:RadioButtonList ID="CommentMustCheck" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>允许匿名留言：</td><td><fc:RadioButtonList ID="LiuyanAnonymous" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>留言需要审核：</td><td><fc:RadioButtonList ID="LiuyanMustCheck" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>使用验证码的页面：</td><td><fc:TextBox ID="Seccodestatus" runat="server" MaxLength="255" /> 页面文件名, 逗号分隔, 如 login.aspx,forget.aspx</td></tr>
  <tr><td>网站空间(MB)：</td><td><fc:TextBox ID="webspace" runat="server" MaxLength="8" /></td></tr>
  <tr><td></td><td><fc:Button ID="SaveInfo" runat="server" Text="提 交" OnClick="SaveInfo_Click" /></td></tr>
</table>
</form>
</body>
</html>
