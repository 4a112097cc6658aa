/*
 * Drives Project.aspx through HTTP against the shared database and reads back redirects, page
 * text, the event log and the metric lines. Tests insert their own rows under fresh keys, take a
 * count of metric lines before a request and compare only the lines added after it.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace WebView.Tests
{
    /// <summary>
    /// Project.aspx: orders, published projects, shares, bad requests and view metrics.
    /// </summary>
    public class ProjectTests
    {
        [Fact]
        public void NoUsableParameter_EndsInProjectUnavailable_WithWarningAndNoSuccessMetric()
        {
            // A unique probe value lets the assertion find this request's own event-log entry.
            string probe = Site.NewKey();
            int metrics = Site.Metrics().Length;

            Assert.Equal("/ProjectUnavailable.htm", Site.Location("Project.aspx?probe=" + probe));

            Assert.Contains("invalid post format: </Project.aspx?probe=" + probe + ">", Site.EventLog());
            // Exactly one new metric line is expected: the call is counted, but neither a success
            // nor a response time.
            Assert.Equal(new[] { "ProjectViewCall 1" }, Site.Metrics().Skip(metrics));
            Assert.Contains("not available", Site.Page("ProjectUnavailable.htm"));
        }

        [Fact]
        public void ClientIdThatIsNoGuid_EndsInProjectUnavailable()
        {
            Assert.Equal("/ProjectUnavailable.htm", Site.Location("Project.aspx?clientID=not-a-guid"));
        }

        [Fact]
        public void OrderLine_ListsItsPicturesUnderTheOrderPreviewPath_AndCountsASuccess()
        {
            string order = Site.NewKey();
            // Style 20 is a calendar, so the cover c.jpg is expected to be left out and only m1
            // and m2 listed.
            Site.Sql("INSERT INTO order_renderer_xml VALUES (@p0, '0', @p1)", order, Site.Collateral("20", null, "width=\"300\" height=\"200\"", "c.jpg", "m1.jpg", "m2.jpg"));
            int metrics = Site.Metrics().Length;

            string page = Site.Page("Project.aspx?orderNumber=" + order);

            Assert.Contains("var photoList= new Array('ViewImage.aspx?ID=orders/" + order + "/0/m1.jpg','ViewImage.aspx?ID=orders/" + order + "/0/m2.jpg');", page);
            Assert.Contains("var wellHeight=300;", page);
            // An order view is expected to carry no buy-now button.
            Assert.DoesNotContain("id=\"buynowButton\"", page);
            string[] lines = Site.Metrics().Skip(metrics).ToArray();
            // A successful view adds three lines in order: the call, the success, then the
            // response time.
            Assert.Equal(new[] { "ProjectViewCall 1", "ProjectViewSuccessCall 1" }, lines.Take(2));
            // The response-time line must be present and hold a positive tick count.
            Assert.True(long.Parse(lines[2].Substring("ProjectViewResponseTime ".Length)) > 0);
        }

        [Fact]
        public void OrderLineWithoutRendererXml_FallsBackToTheWholeOrder_WithTheStyleAspectRatio()
        {
            string order = Site.NewKey();
            long userProject = Site.NewNumber();
            // The upsert forces the ratio to 1.5 even when an earlier run stored another value.
            Site.Sql("INSERT INTO style_aspect_ratio VALUES ('31', 1.5) ON CONFLICT (style) DO UPDATE SET aspect_ratio = 1.5");
            Site.Sql("INSERT INTO user_project VALUES (@p0, '<Project type=\"1\" />')", userProject);
            Site.Sql("INSERT INTO order_item VALUES (@p0, 0, @p1)", order, userProject);
            // The renderer XML is stored under the empty order line, the whole order, and carries
            // no width or height, so the well height must come from the style's aspect ratio.
            Site.Sql("INSERT INTO order_renderer_xml VALUES (@p0, '', @p1)", order, Site.Collateral("31", null, "", "poster.jpg"));

            string page = Site.Page("Project.aspx?orderNumber=" + order);

            // With an empty order line the preview path is orders/<order> with no line segment.
            Assert.Contains("var photoList= new Array('ViewImage.aspx?ID=orders/" + order + "/poster.jpg');", page);
            Assert.Contains("var wellHeight=675;", page);
        }

        [Fact]
        public void Type9ProjectOnTheOrderLine_RedirectsToItsThumbUrl()
        {
            string order = Site.NewKey();
            long first = Site.NewNumber(), second = Site.NewNumber();
            Site.Sql("INSERT INTO user_project VALUES (@p0, '<Project type=\"1\" />')", first);
            // The caption text holds an escaped photo element whose thumburl attribute the page is
            // expected to redirect to; the &lt; entities keep it text rather than child XML.
            Site.Sql("INSERT INTO user_project VALUES (@p0, @p1)", second,
                "<Project type=\"9\"><pages><page><graphicItems><caption><text>&lt;photo thumburl=\\\"http://127.0.0.1:8088/thumbs/" + order +
                ".jpg\\\" /&gt;</text></caption></graphicItems></page></pages></Project>");
            Site.Sql("INSERT INTO order_item VALUES (@p0, 0, @p1), (@p0, 1, @p2)", order, first, second);

            Assert.Equal("http://127.0.0.1:8088/thumbs/" + order + ".jpg", Site.Location("Project.aspx?orderNumber=" + order + "&orderLine=1"));
        }

        [Fact]
        public void PublishedProject_RendersForAnAllowedAddressOnly()
        {
            long published = Site.NewNumber();
            // The third column is the published project's key, and its pictures are expected to be
            // listed under that same path.
            Site.Sql("INSERT INTO published_project VALUES (@p0, @p1, @p2)", published, Site.Collateral("40", null, "width=\"450\" height=\"300\"", "a.jpg"), "published/" + published);

            string page = Site.Page("Project.aspx?userProjectPublishedPK=" + published);

            Assert.Contains("var photoList= new Array('ViewImage.aspx?ID=published/" + published + "/a.jpg');", page);
            Assert.Equal("/Error.htm", Site.Location("Project.aspx?userProjectPublishedPK=" + published, Site.Client(IPAddress.Parse("127.0.0.2"))));
            Assert.Equal("/Error.htm", Site.Location("Project.aspx?userProjectPublishedPK=" + published, Site.Client(IPAddress.Parse("127.0.0.3"))));
            Assert.Contains("went wrong", Site.Page("Error.htm"));
        }

        [Fact]
        public void Share_RedirectsToTheShareBaseUrl()
        {
            // The ID is 32 lower-case hex digits; the request sends it upper-cased and the
            // redirect must carry the lower-case form.
            string project = System.Guid.NewGuid().ToString("N");
            Site.Sql("INSERT INTO project_renderer_xml VALUES (@p0, @p1, NULL)", project, Site.Collateral("40", null, "", "a.jpg"));
            // DO NOTHING keeps whatever ratio another test stored for style 40.
            Site.Sql("INSERT INTO style_aspect_ratio VALUES ('40', 1.5) ON CONFLICT (style) DO NOTHING");

            // version and siteID are expected to pass through unchanged into the share URL.
            Assert.Equal("http://127.0.0.1:8088/share/?projectID=" + project + "&version=7&siteID=3",
                Site.Location("Project.aspx?clientID=" + project.ToUpperInvariant() + "&version=7&siteID=3"));
        }

        [Theory]
        [InlineData("orderNumber=none")]
        [InlineData("userProjectPublishedPK=0")]
        [InlineData("clientID=00000000000000000000000000000000&version=1")]
        public void UnknownOrderPublishedProjectOrShare_EndsInProjectUnavailable(string query)
        {
            // Each query names something absent from the database: a made-up order, published key
            // 0, or an all-zero client ID.
            Assert.Equal("/ProjectUnavailable.htm", Site.Location("Project.aspx?" + query));
        }
    }
}
