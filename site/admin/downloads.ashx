<%@ WebHandler Language="C#" Class="Focus.Admin.downloads" %>
