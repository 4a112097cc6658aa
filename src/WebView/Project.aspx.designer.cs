namespace WebView
{
    public partial class Project
    {
        protected global::System.Web.UI.WebControls.Literal photoList;
        protected global::System.Web.UI.WebControls.Literal pageCount;
        protected global::System.Web.UI.WebControls.Literal orderPageURL;
        protected global::System.Web.UI.WebControls.Literal showFrontCover;
        protected global::System.Web.UI.WebControls.Literal showBackCover;
        protected global::System.Web.UI.WebControls.Literal insideBackCoverImage;
        protected global::System.Web.UI.WebControls.Literal insideFrontCoverImage;
        protected global::System.Web.UI.WebControls.Literal oldVersion;
        protected global::System.Web.UI.WebControls.Literal mainContentDiv;
        protected global::System.Web.UI.WebControls.Literal mainNavigationDiv;
        protected global::System.Web.UI.WebControls.Literal wellWidth;
        protected global::System.Web.UI.WebControls.Literal wellHeight;
        protected global::System.Web.UI.WebControls.Literal pagesPerContent;
        protected global::System.Web.UI.WebControls.Image buynowButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CoverSrcDiv;
        protected global::System.Web.UI.WebControls.Literal spineSrc;
        protected global::System.Web.UI.WebControls.Literal coverSrc;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MainSrcDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MainPhotoLeftDiv;
        protected global::System.Web.UI.HtmlControls.HtmlImage leftOverlayImg;
        protected global::System.Web.UI.HtmlControls.HtmlImage photoLeft;
        protected global::System.Web.UI.HtmlControls.HtmlImage rightOverlayImg;
        protected global::System.Web.UI.HtmlControls.HtmlImage photoRight;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PrintSrcDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MainPrintPhotoDiv;
        protected global::System.Web.UI.HtmlControls.HtmlImage photoPrint;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BackSrcDiv;
        protected global::System.Web.UI.WebControls.Literal spineBackSrc;
        protected global::System.Web.UI.WebControls.Literal backSrcImg;
        protected global::System.Web.UI.WebControls.Literal initJavascriptFunction;
    }
}
