<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin.watermarkset" %>
<%@ Register TagPrefix="fc" Namespace="Focus.Control" Assembly="Focus.Control" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>图片水印配置</title></head>
<body>
<form id="Form2" runat="server">
<fc:Hint ID="Hint1" runat="server" HintInfo="文字水印可用 {1} 网站名称, {2} 网址, {3} 日期, {4} 时间; 图片水印文件放在 watermark/ 目录下。" />
<table>
  <tr><td>添加水印：</td><td><fc:RadioButtonList ID="allowwatermark" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>水印类型：</td><td><fc:RadioButtonList ID="watermarktype" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="0">文字水印</asp:ListItem><asp:ListItem Value="1">图片水印</asp:ListItem></fc:RadioButtonList></td></tr>
  <tr><td>水印位置：</td><td><asp:Literal ID="position" runat="server" /></td></tr>
  <tr><td>水印文字：</td><td><fc:TextBox ID="watermarktext" runat="server" MaxLength="100" /></td></tr>
  <tr><td>水印图片：</td><td><fc:TextBox ID="watermarkpic" runat="server" MaxLength="100" /></td></tr>
  <tr><td>文字字体：</td><td><fc:DropDownList ID="watermarkfontname" runat="server" /></td></tr>
  <tr><td>文字大小：</td><td><fc:TextBox ID="watermarkfontsize" runat="server" MaxLength="4" /></td></tr>
  <tr><td>图片水印透明度：</td><td><fc:DropDownList ID="watermarktransparency" runat="server" /></td></tr>
  <tr><td>JPG图片质量：</td><td><fc:TextBox ID="attachimgquality" runat="server" MaxLength="3" /></td></tr>
  <tr><td>图片最大宽度：</td><td><fc:TextBox ID="attachimgmaxwidth" runat="server" MaxLength="5" /></td></tr>
  <tr><td>图片最大高度：</td><td><fc:TextBox ID="attachimgmaxheight" runat="server" MaxLength="5" /></td></tr>
  <tr><td></td><td><fc:Button ID="SaveInfo" runat="server" Text="提 交" OnClick="SaveInfo_Click" /></td></tr>
</table>
</form>
</body>
</html>
