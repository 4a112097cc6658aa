// The viewer of Project.aspx: the cover, the pictures of photoList (pagesPerContent at a time, up to
// pageCount), the back cover and a zoomed picture. The page's code-behind writes the variables.
var shownDiv = 0;      // what ShowDiv shows: 0 the cover, 1 the pictures, 2 the back cover
var firstPhoto = 0;    // the index in photoList of the first picture shown

function LastPhoto() {
    return Math.min(pageCount, photoList.length - 1);
}

function ShowDiv(div) {
    shownDiv = div;
    $('.view, .navigation').hide();
    $('#' + mainNavigationDiv).show();
    if (div == 0) {
        $('#CoverSrcDiv').show();
    } else if (div == 2) {
        $('#BackSrcDiv').show();
    } else {
        $('#' + mainContentDiv).show();
        ShowPhoto(firstPhoto);
    }
}

function ShowPicture(selector, index) {
    if (index <= LastPhoto()) $(selector).attr('src', photoList[index]).show();
    else $(selector).hide();
}

function ShowPhoto(index) {
    firstPhoto = index;
    if (pagesPerContent == 1) {
        ShowPicture('#photoPrint', index);
    } else {
        ShowPicture('#photoLeft', index);
        ShowPicture('#photoRight', index + 1);
    }
}

function NextPage() {
    if (shownDiv == 0) ShowDiv(1);
    else if (shownDiv == 1 && firstPhoto + pagesPerContent <= LastPhoto()) ShowPhoto(firstPhoto + pagesPerContent);
    else if (shownDiv == 1 && showBackCover) ShowDiv(2);
}

function PreviousPage() {
    if (shownDiv == 2) ShowDiv(1);
    else if (shownDiv == 1 && firstPhoto > 0) ShowPhoto(firstPhoto - pagesPerContent);
    else if (shownDiv == 1 && showFrontCover) ShowDiv(0);
}

function ZoomPictureByID(selector) {
    $('#ZoomImg').attr('src', $(selector).attr('src'));
    $('#ZoomDiv').show();
}
