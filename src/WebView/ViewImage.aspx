<%@ Page Language="C#" AutoEventWireup="true" Inherits="Preview.ViewImage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Vellevan Image</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
