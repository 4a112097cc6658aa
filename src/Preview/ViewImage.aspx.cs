/*
 * Serves a stored image by its key. The ID query value names an object that is downloaded into a
 * temp file, first from the webview bucket and then from the renderer bucket if that fails. The
 * file is loaded as a bitmap and written back as PNG or JPEG. On any failure, including a missing
 * ID, a warning is logged and a 1x1 thumbnail of a bundled placeholder is sent with no caching.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using VellevanX.Core.Utility;
using VellevanX.Core.Helpers;
using VellevanX.Core.Logger;

namespace Preview
{
    public partial class ViewImage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string id = Request["ID"];

            string tempFileName = Path.GetTempFileName();
            Image img = null;
            // Response.Expires counts minutes, so 60*24 lets clients keep a good image for one
            // day.
            var maxAge = 60*24; // we don't expect the images to change
            try
            {
                if (id == null || id == string.Empty) throw new Exception("No parameters");

                S3Helper s3HelperWebview = new S3Helper(Pilot.Access["webviewBucket"], false);
                // If the webview lookup returns false, the renderer bucket is tried. Its result is
                // not checked, so a failed fetch shows up when the Bitmap constructor reads the
                // temp file.
                if (!s3HelperWebview.GetFileFromS3(id, tempFileName, 2, 1d))
                {
                    //  Try fetching remotely, but without caching the results
                    S3Helper s3HelperRendererFinish = S3Helper.GetS3HelperForRendererBucket(false);
                    s3HelperRendererFinish.GetFileFromS3(id, tempFileName, 3, 30d);
                }

                img = new Bitmap(tempFileName);
            }
            catch (Exception ex)
            {
                
                Logger.SystemEventLog.WriteMessage("Vellevan Server, Version 0.1.0", ex.Message, System.Diagnostics.EventLogEntryType.Warning, 4097);
                img = ImageUtil.CreateThumbnail(AppDomain.CurrentDomain.BaseDirectory + "/Images/0x0.jpg", 1, 1, 50);
                maxAge = 0;
            }
            finally
            {
                Response.Clear();
                Response.Expires = maxAge;
                Response.StatusCode = 200;

                // The type comes from the last three characters of the ID, lowercased. "a.PNG"
                // gives "png", while "a.jpeg" gives "peg" and falls to JPEG, as does a null or
                // short ID.
                string extension = id != null && id.Length >= 3 ? id.Substring(id.Length - 3, 3).ToLower() : string.Empty;
                if (extension == "png")
                {
                    Response.ContentType = "image/png";
                    using (MemoryStream m = new MemoryStream())
                    {
                        img.Save(m, ImageFormat.Png);
                        m.WriteTo(Response.OutputStream);
                    }
                }
                else
                {
                    Response.ContentType = "image/jpeg";
                    img.Save(Response.OutputStream, ImageFormat.Jpeg);
                }
                img.Dispose();
                // Errors while deleting the temp file are swallowed so that Response.End is still
                // reached.
                try { File.Delete(tempFileName); }
                catch (Exception) { }

                Response.End();
            }
        }
    }
}
