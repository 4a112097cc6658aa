namespace Preview
{
    public partial class ViewImage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
