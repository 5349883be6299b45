<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Report.aspx.cs" Inherits="SolteZa.Report" ContentType="text/html; charset=utf-8" ResponseEncoding="utf-8" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>还款明细</title>
</head>
<body>
    <table class="summary" border="1">
        <%= Summary %>
    </table>
    <table class="schedule" border="1">
        <tr><th>第几月</th><% if (ContainDate) { %><th>还款年月</th><% } %><th>本月还款</th><th>本月利息</th><th>本月本金</th><th>本月本金余额</th></tr>
        <%= TableRows %>
    </table>
</body>
</html>
