/*
 * Renders a read-only preview of a saved project, a placed order or a published project as a
 * page-flipping image viewer. IsValidPostFormat reads the request parameters into fields.
 * Page_Load uses the first identifier present (project ID, then order number, then published key)
 * to load the renderer collateral, an image-path prefix and a display height through
 * DALUserProject. SetPage then picks a layout method by project style. That method writes
 * JavaScript variable statements and inline sizes into the page's literals and controls, and the
 * client script reads them. Any failure sends the browser to a static unavailable or error page.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Web.Caching;
using VellevanX.Core.Helpers;
using VellevanX.Core.DataAccessServices;
using VellevanX.Core.Utility;
using VellevanX.Core;
using VellevanX.Core.Managers;
using VellevanX.Core.Schemas.RendererProject;
using VellevanX.Core.Objects;

namespace WebView
{
    public partial class Project : System.Web.UI.Page
    {
        /// <summary>
        /// Starts true and is cleared only when the project loads through the old-format fallback;
        /// it chooses the preview-path lookup and the client-side oldVersion flag.
        /// </summary>
        private bool newFormat = true;
        /// <summary>
        /// Fixed display width in pixels for one page; every layout derives its sizes from this and
        /// from height.
        /// </summary>
        private int width = 450;
        /// <summary>
        /// Default height, kept only when an old-format project loads; every other successful path
        /// recomputes it from an aspect ratio.
        /// </summary>
        private int height = 354;
        /// <summary>
        /// Collateral loaded by Page_Load; the layout methods and getProjectStyle read it without
        /// null checks, so it must be set before SetPage runs.
        /// </summary>
        private UserProjectCollateral projectCollateral = null;
        /// <summary>
        /// Built as "ViewImage.aspx?ID=&lt;preview path&gt;/" and put in front of every collateral
        /// filename that is sent to the browser.
        /// </summary>
        private string prefix = string.Empty;
        /// <summary>
        /// Holds the clientID parameter as a 32-digit GUID string with no hyphens, or empty when it
        /// is absent.
        /// </summary>
        private String projectID = string.Empty;
        /// <summary>
        /// -1 means no version parameter was supplied.
        /// </summary>
        private long sharePK = -1;
        private String orderNumber = string.Empty;
        private String orderLine = string.Empty;
        /// <summary>
        /// -1 means no userProjectPublishedPK parameter was supplied; the published branch runs
        /// only when this has been set.
        /// </summary>
        private long userProjectPublishedPK = -1;

        /// <summary>
        /// Native high-resolution counter, read at the start and the end of Page_Load to time the
        /// request in raw counter ticks.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        public static extern void QueryPerformanceCounter(ref long ticks);

        /// <summary>
        /// Identifiers are checked in a fixed order: a shared project (clientID) wins over an order
        /// number, and an order number wins over a published project key. Response.Redirect(url)
        /// ends the request by throwing ThreadAbortException, so each catch rethrows that
        /// exception. Without the rethrow the generic handlers would turn every intended redirect
        /// into an error-page redirect.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                long sQPC = 0;
                long eQPC = 0;
                // The difference of the two readings is passed on unconverted, in counter ticks
                // rather than time units, because it is never divided by the counter frequency.
                QueryPerformanceCounter(ref sQPC);

                MonitoringClass mclass = new MonitoringClass();
                mclass.ProjectViewCall();

                if (!IsValidPostFormat())
                {
                    // Logging failures are swallowed so the redirect below still happens.
                    try
                    {
                        VellevanX.Core.Logger.Logger.SystemEventLog.WriteMessage("Vellevan Server, Version 0.1.0", "FileUpload.Page_Load: invalid post format: <" + Request.RawUrl + ">", System.Diagnostics.EventLogEntryType.Warning, 4097, 0);
                    }
                    catch
                    {
                    }
                    // Throws ThreadAbortException, which the outer handler rethrows, so nothing
                    // below runs for a request without an identifier.
                    Response.Redirect("ProjectUnavailable.htm");
                }

                if (projectID != string.Empty)
                {
                    try
                    {
                        // Appends the GUID, the version (-1 when none was given) and the
                        // URL-encoded siteID to the configured share base URL.
                        string shareBaseURL =
                        Pilot.Access["ShareBaseURL"] + projectID +
                        "&version=" + sharePK.ToString() +
                        "&siteID=" + HttpUtility.UrlEncode(Request.Params["siteID"]);
                        // Passing false skips the thread abort, and CompleteRequest skips the
                        // remaining pipeline events. This method therefore keeps running: it still
                        // loads collateral and fills the controls for this request.
                        Response.Redirect(shareBaseURL, false);
                        HttpContext.Current.ApplicationInstance.CompleteRequest();

                        DALUserProject accessObject = new DALUserProject();
                        ReturnCodes retCode = (ReturnCodes)(-1);

                        // Tried first with the final argument true, then again with false; the
                        // old-format lookup runs only if both attempts fail.
                        projectCollateral = accessObject.GetUserProjectRendererXML(projectID, sharePK, ref retCode, true);     /* hit database. store the collateral data object for rendering */
                        if (retCode != ReturnCodes.RETCODE_SUCCESS)
                        {
                            projectCollateral = accessObject.GetUserProjectRendererXML(projectID, sharePK, ref retCode, false);     /* hit database. store the collateral data object for rendering */
                        }
                        if (retCode != ReturnCodes.RETCODE_SUCCESS)
                        {
                            projectCollateral = accessObject.GetOldUserProjectRendererXML(projectID, ref retCode);                 /* try old format */
                            // Height stays at its default in this case, because the aspect-ratio
                            // step is only in the else branch.
                            newFormat = false;                                                                                  /* use old preview path format */
                        }
                        else
                        {
                            // Height = ratio × width, truncated; for example a ratio of 0.75 gives
                            // (int)(0.75 × 450) = (int)337.5 = 337.
                            height = (int)((accessObject.GetUserProjectStyleAspectRatio(getProjectStyle()) * width));
                        }

                        // Reached with failure only when the old-format lookup also failed.
                        if (retCode != ReturnCodes.RETCODE_SUCCESS)                                         /* both old and new format thrown errors */
                        {
                            Response.Redirect("ProjectUnavailable.htm");
                        }
                        // The preview path comes from the lookup that matches the format actually
                        // loaded, so the image URLs agree with the collateral.
                        prefix = "ViewImage.aspx?ID=" + (newFormat ? accessObject.GetProjectPreviewPath(projectID, sharePK, true) : accessObject.GetOldProjectPreviewPath(projectID)) + "/";
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // Lets the redirect above end the request instead of being caught as an
                        // error.
                        throw;
                    }
                    catch (System.Exception)
                    {
                        // Any exception from the data layer ends this branch on the generic error
                        // page.
                        Response.Redirect("Error.htm");
                    }
                }
                else if (orderNumber != string.Empty)
                {
                    DALUserProject accessObject = new DALUserProject();
                    ReturnCodes retCode = (ReturnCodes)(-1);

                    // orderLine is "0" when the request had none; see IsValidPostFormat.
                    projectCollateral = accessObject.GetUserOrderRendererXML(orderNumber, orderLine, ref retCode);

                    // When the line-level lookup fails, the order's project for that line is
                    // inspected before the code falls back to the order-level lookup with an empty
                    // line.
                    if (retCode != ReturnCodes.RETCODE_SUCCESS)
                    {
                        //retrieve order
                        VellevanOrder vellevanOrder = new VellevanOrder();
                        // If the order cannot be loaded, retCode keeps its failure value and the
                        // request ends on the unavailable page below.
                        if (vellevanOrder.GetOrder(orderNumber))
                        {
                            try
                            {
                                int xmlSize = 0;
                                // orderLine is used as an index into OrderItems, so a non-numeric
                                // or out-of-range value throws and lands in the catch, which
                                // retries without a line.
                                VellevanX.Core.Schemas.UserProject.Project projectXML = accessObject.GetUserProjectXML(vellevanOrder.OrderItems[int.Parse(orderLine)].UserProjectPK, ref xmlSize, ref retCode);

                                // For this project type the preview is not rendered here. The
                                // first caption item on the first page holds an XML fragment, and
                                // the browser is sent to that fragment's thumburl attribute.
                                if (projectXML.type == 9)
                                {
                                    // Backslashes are removed before parsing. A non-caption item,
                                    // bad XML or a missing attribute throws and falls through to
                                    // the catch below.
                                    XDocument xDocument = XDocument.Parse(((VellevanX.Core.Schemas.UserProject.t_caption)projectXML.pages.page[0].graphicItems[0]).text.Replace("\\", ""));
                                    XAttribute attribute = xDocument.Root.Attribute("thumburl");
                                    Response.Redirect(attribute.Value);
                                }
                                else
                                {
                                    // Cleared so the lookup covers the whole order; the cleared
                                    // value is also used for the preview path further down.
                                    orderLine = string.Empty;
                                    projectCollateral = accessObject.GetUserOrderRendererXML(orderNumber, orderLine, ref retCode);
                                }
                            }
                            catch (System.Threading.ThreadAbortException)
                            {
                                // Lets the thumburl redirect end the request.
                                throw;
                            }
                            catch (System.Exception)
                            {
                                // Same order-level retry as the else branch, used whenever
                                // inspecting the line item throws.
                                orderLine = string.Empty;
                                projectCollateral = accessObject.GetUserOrderRendererXML(orderNumber, orderLine, ref retCode);
                            }
                        }
                    }

                    if (retCode != ReturnCodes.RETCODE_SUCCESS)
                    {
                        Response.Redirect("ProjectUnavailable.htm");
                    }

                    // The path uses the possibly cleared orderLine, so it matches the collateral
                    // actually loaded.
                    prefix = "ViewImage.aspx?ID=" + accessObject.GetOrderPreviewPath(orderNumber, orderLine) + "/";
                    // The collateral's own dimensions take precedence over the style's aspect
                    // ratio when both values are present.
                    if (projectCollateral.items.widthSpecified && projectCollateral.items.heightSpecified)
                    {
                        // height = width ÷ (w ÷ h); for example, w 800 and h 600 give 450 ÷ 1.333…
                        // = 337.5, truncated to 337. Multiplying by 1d forces floating-point
                        // division.
                        height = (int)(width / (projectCollateral.items.width / (projectCollateral.items.height * 1d)));
                    }
                    else
                    {
                        height = (int)((accessObject.GetUserProjectStyleAspectRatio(getProjectStyle()) * width));
                    }

                    // Order previews show no buy button, whatever image a layout method assigns to
                    // it later.
                    buynowButton.Visible = false;
                }
                else
                {
                    if (userProjectPublishedPK != -1)
                    {
                        // Published projects are served only to clients whose address matches the
                        // configured allow list.
                        if (!ValidateUser())
                        {
                            Response.Redirect("Error.htm");
                        }

                        DALUserProject accessObject = new DALUserProject();
                        ReturnCodes retCode = (ReturnCodes)(-1);
                        projectCollateral = accessObject.GetPublishedProjectRendererXML(userProjectPublishedPK, ref retCode);
                        if (retCode != ReturnCodes.RETCODE_SUCCESS)
                        {
                            Response.Redirect("ProjectUnavailable.htm");
                        }

                        // The image prefix comes from the published record's key rather than from
                        // a project or order preview path.
                        prefix = "ViewImage.aspx?ID=" + accessObject.GetPublishedS3Key(userProjectPublishedPK) + "/";
                        if (projectCollateral.items.widthSpecified && projectCollateral.items.heightSpecified)
                        {
                            height = (int)(width / (projectCollateral.items.width / (projectCollateral.items.height * 1d)));
                        }
                        else
                        {
                            height = (int)((accessObject.GetUserProjectStyleAspectRatio(getProjectStyle()) * width));
                        }
                    }
                    else
                    {
                        // No identifier matched; in practice IsValidPostFormat has already
                        // redirected in this case.
                        Response.Redirect("Error.htm");
                    }
                }

                // Runs only after collateral, prefix and height are set; the monitoring success
                // and timing calls follow it.
                SetPage();
                mclass.ProjectViewSuccessCall();
                QueryPerformanceCounter(ref eQPC);
                mclass.ProjectViewResponseTime(eQPC - sQPC);
            }

            catch (System.Threading.ThreadAbortException)
            {
                // Keeps every redirect above from being logged as an exception.
                throw;
            }
            catch (System.Exception ex)
            {
                try
                {
                    // The exception is logged, and failures of the logger itself are ignored.
                    VellevanX.Core.Logger.Logger.SystemEventLog.WriteException("Vellevan Server, Version 0.1.0", ex, 4097, 0);
                }
                catch
                {
                }

                Response.Redirect("ProjectUnavailable.htm");
            }
        }

        private bool ValidateUser()
        {
            try
            {
                uint clientAddress;
                uint allowedAddress;
                uint mask;

                clientAddress = BitConverter.ToUInt32(Request.UserHostAddress.Split('.').Select(n => byte.Parse(n)).ToArray(), 0);

                string[] arrIpAddress = Pilot.Access["VellevanIPAddressList"].Split(',');
                string[] arrIpMask = Pilot.Access["VellevanIPMaskList"].Split(',');

                // The address and mask lists are paired by position; the first match returns true.
                for (int i = 0; i < arrIpAddress.Length; i++)
                {
                    allowedAddress = BitConverter.ToUInt32(arrIpAddress[i].Split('.').Select(n => byte.Parse(n)).ToArray(), 0);
                    mask = BitConverter.ToUInt32(arrIpMask[i].Split('.').Select(n => byte.Parse(n)).ToArray(), 0);

                    if ((allowedAddress & mask) == (clientAddress & mask))
                        return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }


        #region PAGE SETUP

        /// <summary>
        /// The style code from getProjectStyle picks one layout. An empty or unlisted style falls
        /// to the book layout. wellWidth and wellHeight are written afterwards from the final width
        /// and height.
        /// </summary>
        private void SetPage()
        {
            switch (getProjectStyle())
            {
                case "20":
                    SetCalendarPage();
                    break;
                case "5":
                case "6":
                case "7":
                case "8":
                    SetCardPage();
                    break;
                case "30":
                case "31":
                case "32":
                case "33":
                    SetPosterPage();
                    break;
                case "40":
                    SetPrintsPage();
                    break;
                case "55":
                case "56":
                case "57":
                case "58":
                case "500":
                case "501":
                case "502":
                case "503":
                case "504":
                case "505":
                case "506":
                case "507":
                case "508":
                case "509":
                    SetCanvasPage();
                    break;
                case "60":
                case "61":
                case "62":
                case "63":
                case "64":
                case "65":
                    SetPhotoPanelPage();
                    break;
                default:
                    SetBookPage();
                    break;
            }

            wellWidth.Text = "var wellWidth=" + width.ToString() + ";";
            wellHeight.Text = "var wellHeight=" + height.ToString() + ";";
        }

        /// <summary>
        /// The explicit style wins. Otherwise the first four characters of the SKU are looked up in
        /// a fixed table, and several prefixes share one code. With neither present, or with an
        /// unlisted prefix, the result is an empty string. A SKU shorter than four characters makes
        /// Substring throw.
        /// </summary>
        private String getProjectStyle()
        {
            if (projectCollateral.style != null)
            {
                return projectCollateral.style;
            }

            if (projectCollateral.items.SKU != null)
            {
                String SKUPrefix = projectCollateral.items.SKU.Substring(0, 4);
                switch (SKUPrefix)
                {
                    case "PBCL":
                    case "PBCM":
                    case "PBCX":
                        return "10";
                    case "PBQL":
                    case "PBQM":
                    case "PBQX":
                        return "18";
                    case "PBSM":
                    case "PBSL":
                        return "0";
                    case "PG43":
                        return "5";
                    case "PG23":
                        return "6";
                    case "PG44":
                        return "7";
                    case "PG24":
                        return "8";
                    case "PPLR":
                        return "32";
                    case "PPPR":
                        return "33";
                    case "PPLS":
                        return "30";
                    case "PPPS":
                        return "31";
                    case "PPLM":
                        return "32";
                    case "PPPM":
                        return "33";
                    case "PPLL":
                        return "32";
                    case "PPPL":
                        return "33";
                    case "PPLX":
                        return "30";
                    case "PPPX":
                        return "31";
                    case "PCCL":
                    case "PCCX":
                        return "20";
                    case "PRL1":
                    case "PRL2":
                    case "PRL3":
                    case "PRL4":
                    case "PRL5":
                    case "PRL6":
                    case "PRL7":
                        return "40";
                    case "PALS":
                        return "55";
                    case "PAPS":
                        return "55";
                    case "PALM":
                        return "55";
                    case "PAPM":
                        return "55";
                    case "PAL1":
                        return "500";
                    case "PAP1":
                        return "501";
                    case "PAL2":
                        return "502";
                    case "PAP2":
                        return "503";
                    case "PAL3":
                        return "504";
                    case "PAP3":
                        return "505";
                    case "PAL4":
                        return "506";
                    case "PAP4":
                        return "507";
                    case "PAL5":
                        return "508";
                    case "PAP5":
                        return "509";
                    case "PHP2":
                        return "61";
                    case "PHL2":
                        return "60";
                    case "PHP4":
                        return "63";
                    case "PHL4":
                        return "62";
                    case "PHP6":
                        return "65";
                    case "PHL6":
                        return "64";
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// The style check reads projectCollateral.style directly, not getProjectStyle, so a style
        /// derived only from the SKU counts solely through the two SKUUtil checks.
        /// </summary>
        private bool isCustomCover()
        {
            return ((projectCollateral.style == "10") ||
                   (projectCollateral.style == "18") ||
                   ((projectCollateral.items.SKU != null) && (
                        SKUUtil.IsCustomCoverBook(projectCollateral.items.SKU) ||
                        SKUUtil.IsSquareCustomCoverBook(projectCollateral.items.SKU))));
        }

        /// <summary>
        /// filename[0] is the cover and the remaining files form photoList, shown two per spread.
        /// Example: 13 files give a cover plus 12 entries and pageCount 12. With a single file the
        /// list holds the cover again and pageCount is 0.
        /// </summary>
        private void SetCalendarPage()
        {
            try
            {
                showFrontCover.Text = "var showFrontCover=true;";
                showBackCover.Text = "var showBackCover=false;";

                mainContentDiv.Text = "var mainContentDiv='MainSrcDiv';";
                mainNavigationDiv.Text = "var mainNavigationDiv='MainNavigationDiv';";
                this.pagesPerContent.Text = "var pagesPerContent=2;";

                this.initJavascriptFunction.Text = "<script type=\"text/javascript\">$(document).ready(function() {ShowDiv(0); });</script>";

                // The cover is clickable and opens the zoom view through the client function.
                coverSrc.Text = "<img id=\"photoCover\" src=\"" + prefix + projectCollateral.items.filename[0] + "\" border=\"0\" width=\"" + width + "px\" height=\"" + height + "px\" onclick=\"javascript:ZoomPictureByID('#photoCover')\"/>";

                CoverSrcDiv.Style.Add("height", height + "px");
                CoverSrcDiv.Style.Add("width", width + "px");

                // The main area spans two pages; one pixel less in each direction than 2 × width
                // by height.
                MainSrcDiv.Style.Add("height", (height - 1) + "px");
                MainSrcDiv.Style.Add("width", ((width * 2) - 1) + "px");

                leftOverlayImg.Style.Add("left", "0px");
                leftOverlayImg.Style.Add("width", width + "px");
                leftOverlayImg.Style.Add("height", height + "px");
                rightOverlayImg.Style.Add("left", "0px");
                rightOverlayImg.Style.Add("width", width + "px");
                rightOverlayImg.Style.Add("height", height + "px");

                photoRight.Style.Add("height", height + "px");
                photoRight.Style.Add("width", width + "px");
                photoLeft.Style.Add("height", height + "px");
                photoLeft.Style.Add("width", width + "px");

                var photoListStrBuild = new StringBuilder();
                photoListStrBuild.Append("var photoList= new Array(");
                // Every entry before the last is written with a trailing comma, and the last is
                // appended separately so the array literal has no dangling comma.
                for (int i = 1; i < (projectCollateral.items.filename.Length - 1); i++)
                {
                    photoListStrBuild.Append("'");
                    photoListStrBuild.Append(prefix);
                    photoListStrBuild.Append(projectCollateral.items.filename[i]);
                    photoListStrBuild.Append("',");
                }
                photoListStrBuild.Append("'");
                photoListStrBuild.Append(prefix);
                photoListStrBuild.Append(projectCollateral.items.filename[projectCollateral.items.filename.Length - 1]);
                photoListStrBuild.Append("'");
                photoListStrBuild.Append(");");
                photoList.Text = photoListStrBuild.ToString();

                // Excludes the cover file.
                pageCount.Text = "var pageCount=" + (projectCollateral.items.filename.Length - 1) + ";";

                orderPageURL.Text = "var orderPageURL='" + Pilot.Access["OrderPageURL"] + "';";

                oldVersion.Text = "var oldVersion=" + (newFormat ? 0 : 1) + ";";
            }
            catch
            {
                Response.Redirect("Error.htm");
            }
        }
        /// <summary>
        /// Prints use a single-photo viewer (PrintSrcDiv) rather than two-page spreads. Every file,
        /// including filename[0], goes into photoList, and pageCount is the full file count. An
        /// empty file array throws on the last-element access and ends on the error page.
        /// </summary>
        private void SetPrintsPage()
        {
            try
            {
                showFrontCover.Text = "var showFrontCover=false;";
                showBackCover.Text = "var showBackCover=false;";

                this.pagesPerContent.Text = "var pagesPerContent=1;";

                mainContentDiv.Text = "var mainContentDiv='PrintSrcDiv';";
                mainNavigationDiv.Text = "var mainNavigationDiv='PrintNavigationDiv';";

                // Shows the print area and the first photo as soon as the document is ready.
                this.initJavascriptFunction.Text = "<script type=\"text/javascript\">$(document).ready(function() {ShowDiv(1); ShowPhoto(0); });</script>";

                coverSrc.Text = "<img id=\"photoCover\" src=\"" + prefix + projectCollateral.items.filename[0] + "\" border=\"0\" width=\"" + width + "px\" height=\"" + height + "px\" onclick=\"javascript:ZoomPictureByID('#photoCover')\"/>";

                CoverSrcDiv.Style.Add("height", height + "px");

                // The print area is 10 pixels larger than the photo in each direction.
                PrintSrcDiv.Style.Add("height", (height + 10) + "px");
                PrintSrcDiv.Style.Add("width", (width + 10) + "px");

                photoPrint.Style.Add("height", height + "px");
                photoPrint.Style.Add("width", width + "px");

                var photoListStrBuild = new StringBuilder();
                photoListStrBuild.Append("var photoList= new Array(");
                for (int i = 0; i < (projectCollateral.items.filename.Length - 1); i++)
                {
                    photoListStrBuild.Append("'");
                    photoListStrBuild.Append(prefix);
                    photoListStrBuild.Append(projectCollateral.items.filename[i]);
                    photoListStrBuild.Append("',");
                }

                photoListStrBuild.Append("'");
                photoListStrBuild.Append(prefix);
                photoListStrBuild.Append(projectCollateral.items.filename[projectCollateral.items.filename.Length - 1]);
                photoListStrBuild.Append("'");
                photoListStrBuild.Append(");");
                photoList.Text = photoListStrBuild.ToString();

                pageCount.Text = "var pageCount=" + projectCollateral.items.filename.Length + ";";
                orderPageURL.Text = "var orderPageURL='" + Pilot.Access["OrderPageURL"] + "';";

                oldVersion.Text = "var oldVersion=" + (newFormat ? 0 : 1) + ";";
            }
            catch
            {
                Response.Redirect("Error.htm");
            }
        }
        /// <summary>
        /// Card layout. For styles "5" and "7" the list starts at index 1, so filename[0] is only
        /// the cover. Example: 4 files with style "5" give 3 list entries and pageCount 3; with
        /// style "6" they give 4 and 4.
        /// </summary>
        private void SetCardPage()
        {
            try
            {
                int startAt = 0;

                this.initJavascriptFunction.Text = "<script type=\"text/javascript\">$(document).ready(function() {ShowDiv(0); });</script>";
                this.pagesPerContent.Text = "var pagesPerContent=2;";

                mainContentDiv.Text = "var mainContentDiv='MainSrcDiv';";
                mainNavigationDiv.Text = "var mainNavigationDiv='MainNavigationDiv';";


                CoverSrcDiv.Style.Add("height", height + "px");
                CoverSrcDiv.Style.Add("width", width + "px");
                insideBackCoverImage.Text = "var insideBackCoverImage='images/backcoverfullwhite.png';";

                switch (getProjectStyle())
                {
                    case "5":
                    case "7":
                        startAt = 1;
                        break;
                }

                coverSrc.Text = "<img id=\"photoCover\" src=\"" + prefix + projectCollateral.items.filename[0] + "\" border=\"0\" align=\"left\" style=\"position: absolute; top: 0px; left: 0px; z-index: 1; width: " + width + "px; height: " + height + "px;\"/>";

                MainSrcDiv.Style.Add("height", (height - 1) + "px");
                MainSrcDiv.Style.Add("width", ((width * 2) - 1) + "px");

                leftOverlayImg.Style.Add("left", "0px");
                leftOverlayImg.Style.Add("width", width + "px");
                leftOverlayImg.Style.Add("height", height + "px");
                rightOverlayImg.Style.Add("left", "0px");
                rightOverlayImg.Style.Add("width", width + "px");
                rightOverlayImg.Style.Add("height", height + "px");

                photoRight.Style.Add("height", height + "px");
                photoRight.Style.Add("width", width + "px");
                photoLeft.Style.Add("height", height + "px");
                photoLeft.Style.Add("width", width + "px");

                showFrontCover.Text = "var showFrontCover=true;";
                showBackCover.Text = "var showBackCover=false;";

                // The page-flip overlays are hidden for cards, and the poster, canvas and
                // photo-panel layouts hide them the same way.
                leftOverlayImg.Style.Add("display", "none");
                rightOverlayImg.Style.Add("display", "none");

                var photoListStrBuild = new StringBuilder();
                photoListStrBuild.Append("var photoList= new Array(");
                // The comma goes before every entry after the first, which avoids a trailing
                // comma.
                for (int i = startAt; i < projectCollateral.items.filename.Length; i++)
                {
                    if (i > startAt) photoListStrBuild.Append(",");

                    photoListStrBuild.Append("'");
                    photoListStrBuild.Append(prefix);
                    photoListStrBuild.Append(projectCollateral.items.filename[i]);
                    photoListStrBuild.Append("'");
                }
                photoListStrBuild.Append(");");
                photoList.Text = photoListStrBuild.ToString();

                pageCount.Text = "var pageCount=" + (projectCollateral.items.filename.Length - startAt) + ";";

                orderPageURL.Text = "var orderPageURL='" + Pilot.Access["OrderPageURL"] + "';";

                oldVersion.Text = "var oldVersion=" + (newFormat ? 0 : 1) + ";";
            }
            catch
            {
                Response.Redirect("Error.htm");
            }
        }

        /// <summary>
        /// Poster layout: every file goes into photoList, but pageCount is fixed at 1, and the buy
        /// button shows the poster image.
        /// </summary>
        private void SetPosterPage()
        {
            try
            {
                this.Page.Title = "Vellevan Collage Print View";
                this.pagesPerContent.Text = "var pagesPerContent=2;";

                mainContentDiv.Text = "var mainContentDiv='MainSrcDiv';";
                mainNavigationDiv.Text = "var mainNavigationDiv='MainNavigationDiv';";

                this.initJavascriptFunction.Text = "<script type=\"text/javascript\">$(document).ready(function() {ShowDiv(0); });</script>";

                CoverSrcDiv.Style.Add("height", height + "px");
                CoverSrcDiv.Style.Add("width", width + "px");

                coverSrc.Text = "<img id=\"photoCover\" src=\"" + prefix + projectCollateral.items.filename[0] + "\" border=\"0\" align=\"left\" style=\"position: absolute; top: 0px; left: 0px; z-index: 1; width: " + width + "px; height: " + height + "px;\"/>";

                buynowButton.ImageUrl = "Images/buyposter.png";

                MainSrcDiv.Style.Add("height", (height - 1) + "px");
                MainSrcDiv.Style.Add("width", ((width * 2) - 1) + "px");

                leftOverlayImg.Style.Add("left", "0px");
                leftOverlayImg.Style.Add("width", width + "px");
                leftOverlayImg.Style.Add("height", height + "px");
                rightOverlayImg.Style.Add("left", "0px");
                rightOverlayImg.Style.Add("width", width + "px");
                rightOverlayImg.Style.Add("height", height + "px");

                photoRight.Style.Add("height", height + "px");
                photoRight.Style.Add("width", width + "px");
                photoLeft.Style.Add("height", height + "px");
                photoLeft.Style.Add("width", width + "px");

                showFrontCover.Text = "var showFrontCover=true;";
                showBackCover.Text = "var showBackCover=false;";

                leftOverlayImg.Style.Add("display", "none");
                rightOverlayImg.Style.Add("display", "none");

                var photoListStrBuild = new StringBuilder();
                photoListStrBuild.Append("var photoList= new Array(");
                for (int i = 0; i < projectCollateral.items.filename.Length; i++)
                {
                    if (i > 0) photoListStrBuild.Append(",");

                    photoListStrBuild.Append("'");
                    photoListStrBuild.Append(prefix);
                    photoListStrBuild.Append(projectCollateral.items.filename[i]);
                    photoListStrBuild.Append("'");
                }
                photoListStrBuild.Append(");");
                photoList.Text = photoListStrBuild.ToString();

                pageCount.Text = "var pageCount=1;";

                orderPageURL.Text = "var orderPageURL='" + Pilot.Access["OrderPageURL"] + "';";

                oldVersion.Text = "var oldVersion=" + (newFormat ? 0 : 1) + ";";
            }
            catch
            {
                Response.Redirect("Error.htm");
            }
        }

        /// <summary>
        /// Canvas layout: when there are two or more files the list and the cover start at index 1,
        /// skipping filename[0]. A single file is used as it is. Example: 3 files give cover
        /// filename[1] and the list [1], [2]. The canvas overlay image sits above the cover
        /// (z-index 2 over 1).
        /// </summary>
        private void SetCanvasPage()
        {
            try
            {
                this.Page.Title = "Vellevan Canvas View";
                this.pagesPerContent.Text = "var pagesPerContent=2;";

                mainContentDiv.Text = "var mainContentDiv='MainSrcDiv';";
                mainNavigationDiv.Text = "var mainNavigationDiv='MainNavigationDiv';";

                this.initJavascriptFunction.Text = "<script type=\"text/javascript\">$(document).ready(function() {ShowDiv(0); });</script>";

                CoverSrcDiv.Style.Add("height", height + "px");
                CoverSrcDiv.Style.Add("width", width + "px");

                int start = (projectCollateral.items.filename.Length > 1 ? 1 : 0);

                coverSrc.Text = "<img id=\"photoCover\" src=\"" + prefix + projectCollateral.items.filename[start] + "\" border=\"0\" align=\"left\" style=\"position: absolute; top: 0px; left: 0px; z-index: 1; width: " + width + "px; height: " + height + "px;\"/>";
                spineSrc.Text = "<img src=\"Images/canvas.png\" border=\"0\" style=\"position: absolute; top: 0px; left: 0px; z-index:2; width: " + width + "px; height: " + height + "px;\"/>";

                buynowButton.ImageUrl = "Images/buycanvas.png";

                MainSrcDiv.Style.Add("height", (height - 1) + "px");
                MainSrcDiv.Style.Add("width", ((width * 2) - 1) + "px");

                leftOverlayImg.Style.Add("left", "0px");
                leftOverlayImg.Style.Add("width", width + "px");
                leftOverlayImg.Style.Add("height", height + "px");
                rightOverlayImg.Style.Add("left", "0px");
                rightOverlayImg.Style.Add("width", width + "px");
                rightOverlayImg.Style.Add("height", height + "px");

                photoRight.Style.Add("height", height + "px");
                photoRight.Style.Add("width", width + "px");
                photoLeft.Style.Add("height", height + "px");
                photoLeft.Style.Add("width", width + "px");

                showFrontCover.Text = "var showFrontCover=true;";
                showBackCover.Text = "var showBackCover=false;";

                leftOverlayImg.Style.Add("display", "none");
                rightOverlayImg.Style.Add("display", "none");

                var photoListStrBuild = new StringBuilder();
                photoListStrBuild.Append("var photoList= new Array(");
                // The start index repeats the rule used for the cover above, and the comma test
                // compares against the same value.
                for (int i = (projectCollateral.items.filename.Length > 1 ? 1 : 0); i < projectCollateral.items.filename.Length; i++)
                {
                    if (i > (projectCollateral.items.filename.Length > 1 ? 1 : 0)) photoListStrBuild.Append(",");

                    photoListStrBuild.Append("'");
                    photoListStrBuild.Append(prefix);
                    photoListStrBuild.Append(projectCollateral.items.filename[i]);
                    photoListStrBuild.Append("'");
                }
                photoListStrBuild.Append(");");
                photoList.Text = photoListStrBuild.ToString();

                pageCount.Text = "var pageCount=1;";

                orderPageURL.Text = "var orderPageURL='" + Pilot.Access["OrderPageURL"] + "';";

                oldVersion.Text = "var oldVersion=" + (newFormat ? 0 : 1) + ";";
            }
            catch
            {
                Response.Redirect("Error.htm");
            }
        }

        /// <summary>
        /// Same structure as the canvas layout, with no overlay (spineSrc is emptied) and the panel
        /// buy-button image.
        /// </summary>
        private void SetPhotoPanelPage()
        {
            try
            {
                this.Page.Title = "Vellevan Photo Panel View";
                this.pagesPerContent.Text = "var pagesPerContent=2;";

                mainContentDiv.Text = "var mainContentDiv='MainSrcDiv';";
                mainNavigationDiv.Text = "var mainNavigationDiv='MainNavigationDiv';";

                this.initJavascriptFunction.Text = "<script type=\"text/javascript\">$(document).ready(function() {ShowDiv(0); });</script>";

                CoverSrcDiv.Style.Add("height", height + "px");
                CoverSrcDiv.Style.Add("width", width + "px");

                int start = (projectCollateral.items.filename.Length > 1 ? 1 : 0);

                coverSrc.Text = "<img id=\"photoCover\" src=\"" + prefix + projectCollateral.items.filename[start] + "\" border=\"0\" align=\"left\" style=\"position: absolute; top: 0px; left: 0px; z-index: 1; width: " + width + "px; height: " + height + "px;\"/>";
                spineSrc.Text = "";

                buynowButton.ImageUrl = "Images/buypanel.png";

                MainSrcDiv.Style.Add("height", (height - 1) + "px");
                MainSrcDiv.Style.Add("width", ((width * 2) - 1) + "px");

                leftOverlayImg.Style.Add("left", "0px");
                leftOverlayImg.Style.Add("width", width + "px");
                leftOverlayImg.Style.Add("height", height + "px");
                rightOverlayImg.Style.Add("left", "0px");
                rightOverlayImg.Style.Add("width", width + "px");
                rightOverlayImg.Style.Add("height", height + "px");

                photoRight.Style.Add("height", height + "px");
                photoRight.Style.Add("width", width + "px");
                photoLeft.Style.Add("height", height + "px");
                photoLeft.Style.Add("width", width + "px");

                showFrontCover.Text = "var showFrontCover=true;";
                showBackCover.Text = "var showBackCover=false;";

                leftOverlayImg.Style.Add("display", "none");
                rightOverlayImg.Style.Add("display", "none");

                var photoListStrBuild = new StringBuilder();
                photoListStrBuild.Append("var photoList= new Array(");
                for (int i = (projectCollateral.items.filename.Length > 1 ? 1 : 0); i < projectCollateral.items.filename.Length; i++)
                {
                    if (i > (projectCollateral.items.filename.Length > 1 ? 1 : 0)) photoListStrBuild.Append(",");

                    photoListStrBuild.Append("'");
                    photoListStrBuild.Append(prefix);
                    photoListStrBuild.Append(projectCollateral.items.filename[i]);
                    photoListStrBuild.Append("'");
                }
                photoListStrBuild.Append(");");
                photoList.Text = photoListStrBuild.ToString();

                pageCount.Text = "var pageCount=1;";

                orderPageURL.Text = "var orderPageURL='" + Pilot.Access["OrderPageURL"] + "';";

                oldVersion.Text = "var oldVersion=" + (newFormat ? 0 : 1) + ";";
            }
            catch
            {
                Response.Redirect("Error.htm");
            }
        }

        /// <summary>
        /// Book layout and the default for unknown styles. photoList starts with an inside-cover
        /// image, followed by the interior pages from index 1. The last file is left out when
        /// isCustomCover is true, and it is shown as the back cover only when there are more files
        /// than numPages + 1.
        /// </summary>
        private void SetBookPage()
        {
            try
            {
                this.initJavascriptFunction.Text = "<script type=\"text/javascript\">$(document).ready(function() {ShowDiv(0); });</script>";
                this.pagesPerContent.Text = "var pagesPerContent=2;";

                mainContentDiv.Text = "var mainContentDiv='MainSrcDiv';";
                mainNavigationDiv.Text = "var mainNavigationDiv='MainNavigationDiv';";

                CoverSrcDiv.Style.Add("height", height + "px");
                CoverSrcDiv.Style.Add("width", width + "px");

                // A 37-pixel spine image is laid over the left edge of the cover.
                spineSrc.Text = "<img src=\"Images/spine.png\" border=\"0\" style=\"position: absolute; top: 0px; left: 0px; z-index:2; width: 37px; height: " + height + "px;\"/>";
                coverSrc.Text = "<img id=\"photoCover\" src=\"" + prefix + projectCollateral.items.filename[0] + "\" border=\"0\" align=\"left\" style=\"position: absolute; top: 0px; left: 0px; z-index: 1; width: " + width + "px; height: " + height + "px;\"/>";

                buynowButton.ImageUrl = "Images/buybook.png";

                MainSrcDiv.Style.Add("height", (height - 1) + "px");
                MainSrcDiv.Style.Add("width", ((width * 2) - 1) + "px");

                leftOverlayImg.Style.Add("left", "0px");
                leftOverlayImg.Style.Add("width", width + "px");
                leftOverlayImg.Style.Add("height", height + "px");
                rightOverlayImg.Style.Add("left", "0px");
                rightOverlayImg.Style.Add("width", width + "px");
                rightOverlayImg.Style.Add("height", height + "px");

                photoRight.Style.Add("height", height + "px");
                photoRight.Style.Add("width", width + "px");
                photoLeft.Style.Add("height", height + "px");
                photoLeft.Style.Add("width", width + "px");

                showFrontCover.Text = "var showFrontCover=true;";

                // Example: numPages 20, 22 files and a custom cover give a back cover of
                // filename[21].
                if ((projectCollateral.items.filename.Length) > ((projectCollateral.numPages + 1)) && isCustomCover())
                {
                    /* render custom/square cover */

                    BackSrcDiv.Style.Add("width", width + "px");
                    BackSrcDiv.Style.Add("height", height + "px");
                    // The back spine is placed at width − 37, so it lines up with the right edge
                    // of the back cover.
                    spineBackSrc.Text = "<img src=\"Images/spineback.png\" border=\"0\" style=\"position: absolute; top: 0px; left: " + (width - 37) + "px; z-index:2; width: 37px; height: " + height + "px;\"/>";
                    // Clicking the back cover calls ShowDiv(0) in the client script.
                    backSrcImg.Text = "<img id=\"backCover\" src=\"" + prefix + projectCollateral.items.filename[projectCollateral.items.filename.Length - 1] + "\" border=\"0\" style=\"width:" + width + "px; height:" + height + "px;\" onclick=\"javascript:ShowDiv(0)\"/>";

                    showBackCover.Text = "var showBackCover=true;";
                }
                else showBackCover.Text = "var showBackCover=false;";

                var photoListStrBuild = new StringBuilder();
                photoListStrBuild.Append("var photoList= new Array(");

                string insideBackCoverImg = String.Empty;

                switch (getProjectStyle())
                {
                    // For this style the list's leading image differs from the one published as
                    // insideBackCoverImage; the other branches use a single image for both.
                    case "0":
                        insideBackCoverImg = "images/backcover.png";
                        insideBackCoverImage.Text = "var insideBackCoverImage='" + "images/backcoverfull.png" + "';";
                        break;
                    case "10":
                        insideBackCoverImg = "images/backcoverfullwhite.png";
                        insideBackCoverImage.Text = "var insideBackCoverImage='" + insideBackCoverImg + "';";
                        break;
                    default:
                        insideBackCoverImg = "images/backcoverfull.png";
                        insideBackCoverImage.Text = "var insideBackCoverImage='" + insideBackCoverImg + "';";
                        break;
                }
                photoListStrBuild.Append("'" + insideBackCoverImg + "',");

                // The inside front cover reuses the image chosen for the start of the list.
                insideFrontCoverImage.Text = "var insideFrontCoverImage='" + insideBackCoverImg + "';";

                int i = 0;
                // The loop bound depends only on isCustomCover, not on whether the back cover is
                // shown. Example with 22 files: custom gives entries 1–19 in the loop plus
                // filename[20] after it, and i is 20. Non-custom gives 1–20 plus filename[21], and
                // i is 21.
                for (i = 1; i < projectCollateral.items.filename.Length - (isCustomCover() ? 2 : 1); i++)
                {
                    photoListStrBuild.Append("'");
                    photoListStrBuild.Append(prefix);
                    photoListStrBuild.Append(projectCollateral.items.filename[i]);
                    photoListStrBuild.Append("',");
                }
                photoListStrBuild.Append("'");
                photoListStrBuild.Append(prefix);
                // i is left one past the last looped index, so this appends the final interior
                // page without a trailing comma.
                photoListStrBuild.Append(projectCollateral.items.filename[i]);
                photoListStrBuild.Append("'");
                photoListStrBuild.Append(");");
                photoList.Text = photoListStrBuild.ToString();

                // Counts the interior pages only, one fewer than the number of photoList entries,
                // because the leading inside-cover image is not counted.
                pageCount.Text = "var pageCount=" + i + ";";

                orderPageURL.Text = "var orderPageURL='" + Pilot.Access["OrderPageURL"] + "';";

                oldVersion.Text = "var oldVersion=" + (newFormat ? 0 : 1) + ";";
            }
            catch (System.Exception)
            {
                Response.Redirect("Error.htm");
            }
        }

        /// <summary>
        /// Fills the identifier fields from Request.Params, which covers query string, form, cookie
        /// and server variables. A clientID that is not a GUID, or a version or published key that
        /// is not a long, throws; the exception is logged and false is returned. A missing
        /// orderLine defaults to "0". The result is false when none of the three identifiers is
        /// present.
        /// </summary>
        private bool IsValidPostFormat()
        {
            try
            {
                String tmpStr = string.Empty;

                tmpStr = Request.Params["clientID"];
                // The "N" format stores the GUID as 32 digits with no hyphens, whatever form the
                // caller sent.
                if (tmpStr != null && tmpStr != string.Empty) projectID = new Guid(tmpStr).ToString("N");

                tmpStr = Request.Params["version"];
                if (tmpStr != null && tmpStr != string.Empty) sharePK = long.Parse(tmpStr);

                tmpStr = Request.Params["orderNumber"];
                if (tmpStr != null && tmpStr != string.Empty) orderNumber = tmpStr;

                tmpStr = Request.Params["orderLine"];
                if (tmpStr != null && tmpStr != string.Empty)
                {
                    orderLine = tmpStr;
                }
                else
                {
                    orderLine = "0";
                }

                tmpStr = Request.Params["userProjectPublishedPK"];
                if (tmpStr != null && tmpStr != string.Empty) userProjectPublishedPK = long.Parse(tmpStr);

                if (orderNumber == string.Empty && projectID == string.Empty && userProjectPublishedPK == -1) return false;

                return true;
            }
            catch (System.Exception ex)
            {
                try
                {
                    VellevanX.Core.Logger.Logger.SystemEventLog.WriteException("Vellevan Server, Version 0.1.0", ex, 4097, 0);
                }
                catch
                {
                }
                return false;
            }
        }

        #endregion

        #region Web Form Designer generated code

        /// <summary>
        /// Designer initialization runs before the base OnInit, so it happens ahead of the Init
        /// event.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
