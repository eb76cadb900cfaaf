<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="brivaBex.Export.WebForm1" %>

<!DOCTYPE html>
<html>
<head>
    <title>Export</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
