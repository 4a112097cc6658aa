/*
 * Checks, for each product style or SKU, which pictures and which page count Project.aspx writes
 * into its script for an order line. Each test stores renderer XML for line '0' of a fresh order,
 * fetches the page and reads script variables back with a regex.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace WebView.Tests
{
    /// <summary>
    /// The page by product style: what each layout writes for the page's script.
    /// </summary>
    public class LayoutTests
    {
        private static string OrderPage(string style, string sku, params string[] files)
        {
            // A fresh order number each time keeps the inserted rows apart from other tests and
            // earlier runs.
            string order = Site.NewKey();
            Site.Sql("INSERT INTO order_renderer_xml VALUES (@p0, '0', @p1)", order, Site.Collateral(style, sku, "width=\"450\" height=\"300\"", files));
            // Removing the order-line preview prefix leaves bare file names, so the photo list can
            // be compared as, for example, 'c','p1'; paths outside that prefix, such as
            // images/backcover.png, stay whole.
            return Site.Page("Project.aspx?orderNumber=" + order).Replace("ViewImage.aspx?ID=orders/" + order + "/0/", "");
        }

        private static string Variable(string page, string name)
        {
            // The lazy match stops at the first ';' after "var name=", and an absent variable
            // yields an empty string.
            return Regex.Match(page, "var " + name + "=(.*?);").Groups[1].Value;
        }

        [Theory]
        [InlineData("20", null, "'p1','p2','p3'", "3")]                        // calendar
        [InlineData("5", null, "'p1','p2','p3'", "3")]                         // folded card, its cover left out
        [InlineData("6", null, "'c','p1','p2','p3'", "4")]                     // flat card
        [InlineData("31", null, "'c','p1','p2','p3'", "1")]                    // poster
        [InlineData("40", null, "'c','p1','p2','p3'", "4")]                    // prints
        [InlineData("500", null, "'p1','p2','p3'", "1")]                       // canvas
        [InlineData("62", null, "'p1','p2','p3'", "1")]                        // photo panel
        [InlineData(null, "PHL61234", "'p1','p2','p3'", "1")]                  // six-panel photo panel, by its SKU
        [InlineData("0", null, "'images/backcover.png','p1','p2','p3'", "3")]  // book
        [InlineData(null, "PCCL1234", "'p1','p2','p3'", "3")]                  // calendar, by its SKU
        public void EachLayout_ListsItsPicturesAndPageCount(string style, string sku, string photoList, string pageCount)
        {
            // Four files are given in every case: the first ("c") is the cover, and the expected
            // photo list shows which layouts leave it out or add a back-cover image.
            string page = OrderPage(style, sku, "c", "p1", "p2", "p3");

            // The page writes "var photoList= new Array(...)" with a space after '=', which the
            // regex captures.
            Assert.Equal(" new Array(" + photoList + ")", Variable(page, "photoList"));
            Assert.Equal(pageCount, Variable(page, "pageCount"));
        }

        [Fact]
        public void Prints_StartOnTheFirstPrint()
        {
            // With only a cover and one print, the page should still open the print view on its
            // first photo.
            string page = OrderPage("40", null, "c", "p1");

            Assert.Equal("'PrintSrcDiv'", Variable(page, "mainContentDiv"));
            Assert.Contains("$(document).ready(function() {ShowDiv(1); ShowPhoto(0); });", page);
        }

        [Theory]
        [InlineData("10", null)]
        [InlineData(null, "PBQM1234")]
        public void CustomCoverBook_ShowsItsBackCover(string style, string sku)
        {
            // The last file ("back") is the back cover: it appears only in the backCover img and
            // not in the photo list, leaving c, p1 and p2.
            string page = OrderPage(style, sku, "c", "p1", "p2", "back");

            Assert.Equal("true", Variable(page, "showBackCover"));
            Assert.Contains("<img id=\"backCover\" src=\"back\"", page);
            Assert.DoesNotContain("'back'", Variable(page, "photoList"));
            Assert.Equal("2", Variable(page, "pageCount"));
        }
    }
}
