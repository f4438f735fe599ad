<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="TwitterService.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Status updates</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" EnableCaching="false"
            DataFile="http://127.0.0.1:8090/TwitterService.svc/feed?format=rss" XPath="rss/channel/item" />
        <asp:DataList ID="DataList1" runat="server" DataSourceID="XmlDataSource1">
            <ItemTemplate>
                <b><%# XPath("title") %></b> <%# XPath("description") %>
            </ItemTemplate>
        </asp:DataList>
    </form>
</body>
</html>
