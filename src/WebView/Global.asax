<%@ Application Codebehind="Global.asax.cs" Inherits="WebView.Global" Language="C#" %>
