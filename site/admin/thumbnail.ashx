<%@ WebHandler Language="C#" Class="Focus.Ajax.thumbnail" %>
