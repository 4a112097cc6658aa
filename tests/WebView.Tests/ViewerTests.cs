/*
 * Seeds a published project row and five image objects, then drives the viewer page in headless
 * Chromium. It pages forward three times and back three times, recording what is visible after
 * each step, and checks that sequence. It then zooms the first right-hand photo, closes the zoom,
 * and checks that no response was non-200. Finally, buy now must reach the order page.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Playwright;
using Xunit;

namespace WebView.Tests
{
    /// <summary>
    /// The viewer's script in headless Chromium: cover, pages, back cover, zoom and buy now.
    /// </summary>
    public class ViewerTests
    {
        /// <summary>
        /// Returns ids of visible cover or back divs, then file names of visible left and right
        /// photos, joined by spaces, for example "backcoverfullwhite.png p1.jpg".
        /// </summary>
        private static Task<string> Shown(IPage page)
        {
            return page.EvaluateAsync<string>("() => $('#CoverSrcDiv, #BackSrcDiv').filter(':visible').map((i, e) => e.id).get()" +
                ".concat($('#photoLeft, #photoRight').filter(':visible').map((i, e) => e.src.split('/').pop()).get()).join(' ')");
        }

        [Fact]
        public async Task Visitor_PagesFromTheCoverToTheBackCoverAndBack_ZoomsAndBuys()
        {
            long published = Site.NewNumber();
            string[] files = { "c.jpg", "p1.jpg", "p2.jpg", "p3.jpg", "back.jpg" };
            Site.Sql("INSERT INTO published_project VALUES (@p0, @p1, @p2)", published, Site.Collateral("10", null, "width=\"400\" height=\"300\"", files), "published/" + published);
            // Every object gets the same bytes, so only file names tell the pages apart in Shown.
            foreach (string file in files) Site.PutObject("webview", "published/" + published + "/" + file, File.ReadAllBytes("Data/tall.jpg"));

            using IPlaywright playwright = await Playwright.CreateAsync();
            await using IBrowser browser = await playwright.Chromium.LaunchAsync(new BrowserTypeLaunchOptions
            {
                ExecutablePath = "/usr/bin/chromium",
                Args = new[] { "--no-sandbox", "--disable-gpu", "--disable-background-networking", "--disable-component-update", "--disable-sync" }
            });
            IPage page = await browser.NewPageAsync();
            var failed = new List<string>();
            // Collects any non-200 response URL for the whole run; it is asserted empty only after
            // zooming.
            page.Response += (_, response) => { if (response.Status != 200) failed.Add(response.Url); };
            await page.GotoAsync(Site.Url + "Project.aspx?userProjectPublishedPK=" + published);

            var shown = new List<string> { await Shown(page) };
            for (int i = 0; i < 3; i++)
            {
                await page.ClickAsync("#nextPage");
                shown.Add(await Shown(page));
            }
            for (int i = 0; i < 3; i++)
            {
                await page.ClickAsync("#previousPage");
                shown.Add(await Shown(page));
            }
            // Forward: cover alone, white filler beside p1, p2 with p3, back alone; going back
            // retraces these in reverse.
            Assert.Equal(new[] { "CoverSrcDiv", "backcoverfullwhite.png p1.jpg", "p2.jpg p3.jpg", "BackSrcDiv", "p2.jpg p3.jpg", "backcoverfullwhite.png p1.jpg", "CoverSrcDiv" }, shown);

            await page.ClickAsync("#nextPage");
            // On the first spread p1 is on the right, so the zoom should show it.
            await page.ClickAsync("#photoRight");
            Assert.EndsWith("/p1.jpg", await page.GetAttributeAsync("#ZoomImg", "src"));
            await page.ClickAsync("#ZoomDiv");
            // Lets requests started by zooming finish before failed is checked.
            await page.WaitForLoadStateAsync(LoadState.NetworkIdle);
            Assert.Empty(failed);

            await page.ClickAsync("#buynowButton");
            // Times out and fails if buy now does not navigate to the order page.
            await page.WaitForURLAsync("http://127.0.0.1:8088/order/");
        }
    }
}
