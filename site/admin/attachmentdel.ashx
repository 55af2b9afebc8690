<%@ WebHandler Language="C#" Class="Focus.Ajax.attachmentdel" %>
