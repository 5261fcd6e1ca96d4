<%@ Application Codebehind="Global.asax.cs" Inherits="FenteDex.Api.WebApiApplication" Language="C#" %>
