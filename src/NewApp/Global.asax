<%@ Application Codebehind="Global.asax.cs" Inherits="newApp.MvcApplication" Language="C#" %>
