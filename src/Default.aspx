<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="brivaBex.Export.Default" %>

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
