<%@ Page Language="C#" AutoEventWireup="true" Inherits="Focus.Admin._default" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Frameset//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-frameset.dtd">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%=pagetitle%></title></head>
<frameset rows="60,*,24" frameborder="0" border="0">
  <frame src="top.aspx" name="top" scrolling="no" noresize="noresize" />
  <frameset cols="200,*">
    <frame src="<%=lefturl == "" ? "leftmenu.aspx" : lefturl%>" name="left" />
    <frame src="<%=mainurl == "" ? "systeminf.aspx" : mainurl%>" name="main" />
  </frameset>
  <frame src="bottom.aspx" name="bottom" scrolling="no" noresize="noresize" />
</frameset>
</html>
