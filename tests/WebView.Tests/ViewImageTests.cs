/*
 * Checks what ViewImage.aspx returns for a key: the content type, the picture's size read from its
 * header bytes, the Expires header, warnings added to the event log and temp files left behind.
 * Pictures are put into the webview or renderer bucket first, and each test compares event-log or
 * temp-file state taken before and after its request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace WebView.Tests
{
    /// <summary>
    /// ViewImage.aspx: the picture under the key from the webview bucket, else the renderer bucket, else a 1x1 JPEG.
    /// </summary>
    public class ViewImageTests
    {
        [Fact]
        public void PngKeyInTheWebviewBucket_ComesBackAsPng_CacheableForADay_LeavingNoTempFile()
        {
            // The upper-case .PNG extension checks that the PNG type is chosen regardless of case.
            string key = Site.NewKey() + "/wide.PNG";
            Site.PutObject("webview", key, File.ReadAllBytes("Data/wide.png"));
            // tmp*.tmp is the name pattern of Path.GetTempFileName, so new files of that kind
            // would show up in the final comparison.
            string[] tempFiles = Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp");

            HttpResponseMessage response = Site.Get("ViewImage.aspx?ID=" + key);
            byte[] png = response.Content.ReadAsByteArrayAsync().Result;

            Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
            // In a PNG the width and height are big-endian at bytes 16 to 19 and 20 to 23, so
            // bytes 19 and 23 hold the low bytes: width 3, height 2.
            Assert.Equal((3, 2), (png[19], png[23]));
            // A day's caching shows as an Expires header more than 23 hours ahead.
            Assert.True(response.Content.Headers.Expires > DateTimeOffset.UtcNow.AddHours(23));
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "tmp*.tmp").Except(tempFiles));
        }

        [Fact]
        public void JpegKeyOnlyInTheRendererBucket_ComesBackAsJpeg()
        {
            string key = Site.NewKey() + "/tall.jpg";
            Site.PutObject("renderer", key, File.ReadAllBytes("Data/tall.jpg"));

            HttpResponseMessage response = Site.Get("ViewImage.aspx?ID=" + key);

            Assert.Equal("image/jpeg", response.Content.Headers.ContentType.MediaType);
            // JpegSize returns width then height, so the expected picture is 2 wide and 3 tall.
            Assert.Equal((2, 3), JpegSize(response.Content.ReadAsByteArrayAsync().Result));
        }

        [Theory]
        [InlineData("ID=missing-", "")]
        [InlineData("probe=", "No parameters")]
        public void UnknownKeyOrNoId_GivesA1x1JpegExpiringAtOnce_AndAWarning(string query, string warning)
        {
            // Splitting on the warning entry text gives one more piece than there are entries, so
            // the count only matters as a before-and-after difference.
            int warnings = Site.EventLog().Split("EntryType: 2").Length;

            // Appending a fresh key makes the ID unknown to both buckets, or makes the probe
            // parameter unique.
            HttpResponseMessage response = Site.Get("ViewImage.aspx?" + query + Site.NewKey());

            Assert.Equal("image/jpeg", response.Content.Headers.ContentType.MediaType);
            Assert.Equal((1, 1), JpegSize(response.Content.ReadAsByteArrayAsync().Result));
            // A fallback picture must not be cached: Expires is at or before now.
            Assert.True(response.Content.Headers.Expires <= DateTimeOffset.UtcNow);
            string log = Site.EventLog();
            Assert.Equal(warnings + 1, log.Split("EntryType: 2").Length);
            // For an unknown ID only one more warning is checked, since Contains with an empty
            // string always holds.
            Assert.Contains(warning, log);
        }

        /// <summary>
        /// The width and height in a JPEG's start-of-frame segment.
        /// </summary>
        private static (int, int) JpegSize(byte[] jpeg)
        {
            // Offset 2 skips the two-byte start-of-image marker and points at the 0xFF of the
            // first segment.
            int at = 2;
            while (jpeg[at + 1] != 0xC0) at += 2 + (jpeg[at + 2] << 8) + jpeg[at + 3];
            // After the 0xFF 0xC0 marker come two length bytes, one precision byte, then
            // big-endian height at +5 and width at +7; the pair is returned as width, height.
            return ((jpeg[at + 7] << 8) + jpeg[at + 8], (jpeg[at + 5] << 8) + jpeg[at + 6]);
        }
    }
}
