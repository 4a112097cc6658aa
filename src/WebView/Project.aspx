<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Project.aspx.cs" Inherits="WebView.Project" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Vellevan Project View</title>
    <style type="text/css">
        .view, .navigation { display: none; }
        .view { position: relative; margin: 10px auto; overflow: hidden; white-space: nowrap; }
        .page { position: relative; display: inline-block; vertical-align: top; }
        .view img { vertical-align: top; }
        .overlay { position: absolute; top: 0px; pointer-events: none; }
        .overlay:not([src]) { visibility: hidden; }
        .navigation { text-align: center; }
        #ZoomDiv { display: none; position: fixed; top: 0; left: 0; width: 100%; height: 100%; background: rgba(0, 0, 0, 0.8); text-align: center; z-index: 10; }
        #ZoomImg { max-width: 95%; max-height: 95%; margin-top: 1%; }
        #buynowButton { display: block; margin: 10px auto; cursor: pointer; }
    </style>
    <script type="text/javascript" src="Scripts/jquery.min.js"></script>
    <script type="text/javascript">
        <asp:Literal ID="photoList" runat="server" />
        <asp:Literal ID="pageCount" runat="server" />
        <asp:Literal ID="orderPageURL" runat="server" />
        <asp:Literal ID="showFrontCover" runat="server" />
        <asp:Literal ID="showBackCover" runat="server" />
        <asp:Literal ID="insideBackCoverImage" runat="server" />
        <asp:Literal ID="insideFrontCoverImage" runat="server" />
        <asp:Literal ID="oldVersion" runat="server" />
        <asp:Literal ID="mainContentDiv" runat="server" />
        <asp:Literal ID="mainNavigationDiv" runat="server" />
        <asp:Literal ID="wellWidth" runat="server" />
        <asp:Literal ID="wellHeight" runat="server" />
        <asp:Literal ID="pagesPerContent" runat="server" />
    </script>
    <script type="text/javascript" src="Scripts/project.js"></script>
</head>
<body>
    <div id="CoverSrcDiv" runat="server" class="view">
        <asp:Literal ID="spineSrc" runat="server" />
        <asp:Literal ID="coverSrc" runat="server" />
    </div>
    <div id="MainSrcDiv" runat="server" class="view">
        <div id="MainPhotoLeftDiv" runat="server" class="page">
            <img id="leftOverlayImg" runat="server" alt="" class="overlay" />
            <img id="photoLeft" runat="server" alt="" onclick="javascript:ZoomPictureByID('#photoLeft')" />
        </div><div id="MainPhotoRightDiv" class="page">
            <img id="rightOverlayImg" runat="server" alt="" class="overlay" />
            <img id="photoRight" runat="server" alt="" onclick="javascript:ZoomPictureByID('#photoRight')" />
        </div>
    </div>
    <div id="PrintSrcDiv" runat="server" class="view">
        <div id="MainPrintPhotoDiv" runat="server">
            <img id="photoPrint" runat="server" alt="" onclick="javascript:ZoomPictureByID('#photoPrint')" />
        </div>
    </div>
    <div id="BackSrcDiv" runat="server" class="view">
        <asp:Literal ID="spineBackSrc" runat="server" />
        <asp:Literal ID="backSrcImg" runat="server" />
    </div>
    <div id="MainNavigationDiv" class="navigation">
        <button type="button" id="previousPage" onclick="PreviousPage()">&laquo; Previous</button> <button type="button" id="nextPage" onclick="NextPage()">Next &raquo;</button>
    </div>
    <div id="PrintNavigationDiv" class="navigation">
        <button type="button" id="previousPrint" onclick="PreviousPage()">&laquo; Previous print</button> <button type="button" id="nextPrint" onclick="NextPage()">Next print &raquo;</button>
    </div>
    <asp:Image ID="buynowButton" runat="server" AlternateText="Buy now" onclick="javascript:window.location.href = orderPageURL;" />
    <div id="ZoomDiv" onclick="javascript:$(this).hide()"><img id="ZoomImg" alt="" /></div>
    <asp:Literal ID="initJavascriptFunction" runat="server" />
</body>
</html>
