<%@ Application Inherits="tellera.abm.Global" Language="C#" %>
