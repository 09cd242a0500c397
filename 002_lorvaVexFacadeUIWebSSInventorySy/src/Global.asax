<%@ Application Codebehind="Global.asax.cs" Inherits="lorvaVex.Facade.UI.Web.SS.InventorySystem.MvcApplication" Language="C#" %>
