using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace VellevanX.Core.Helpers
{
    public static class ImageUtil
    {
        /// <summary>
        /// The picture at path scaled to width x height, as a JPEG of the given quality (0 to 100).
        /// </summary>
        public static Image CreateThumbnail(string path, int width, int height, long quality)
        {
            var jpeg = new MemoryStream();
            using (Image source = Image.FromFile(path))
            using (var thumbnail = new Bitmap(source, width, height))
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                thumbnail.Save(jpeg, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
            }
            jpeg.Position = 0;
            return Image.FromStream(jpeg);
        }
    }
}
