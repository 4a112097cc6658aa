/*
 * Gives the tests one HTTP client bound to loopback for the running site, plus helpers that write
 * rows to the site's own database, put objects into buckets, and read the event-log files and
 * metric lines the site writes. Tests are run one at a time because they share that database and
 * those files, and several compare counts taken before and after a request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebView.Tests
{
    /// <summary>
    /// The started site, with the database, the S3 stand-in and the event log and metric files beside it.
    /// </summary>
    internal static class Site
    {
        public const string Url = "http://127.0.0.1:8088/";
        /// <summary>
        /// The repository root is found by walking up from the test binaries until VellevanX.slnx
        /// is seen.
        /// </summary>
        public static readonly string Root = FindRoot(AppContext.BaseDirectory);
        private static readonly HttpClient Local = Client(IPAddress.Loopback);
        /// <summary>
        /// The connection string is taken from the site's own pilot file, so tests write to the
        /// database the site reads; only a line starting exactly with "DatabaseConnection=" is
        /// matched.
        /// </summary>
        private static readonly string Database = File.ReadAllLines(Path.Combine(Root, "src/WebView/App_Data/pilot.txt"))
            .First(l => l.StartsWith("DatabaseConnection=")).Substring("DatabaseConnection=".Length);

        public static HttpResponseMessage Get(string path, HttpClient client = null)
        {
            // Blocks on the request; with redirects turned off, a redirect comes back as the
            // response itself.
            return (client ?? Local).GetAsync(path).Result;
        }

        public static string Location(string path, HttpClient client = null)
        {
            // Null when the response carries no Location header, for example a page served with
            // 200.
            return Get(path, client).Headers.Location?.ToString();
        }

        public static string Page(string path)
        {
            HttpResponseMessage response = Get(path);
            // Fails the test at once unless the site answered 200.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// A client whose requests come from the given loopback address.
        /// </summary>
        public static HttpClient Client(IPAddress from)
        {
            // Redirects are not followed, so tests can read the Location header.
            var handler = new SocketsHttpHandler
            {
                AllowAutoRedirect = false,
                ConnectCallback = async (context, token) =>
                {
                    var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Binding to the given address before connecting makes the site see that
                    // address as the client's.
                    socket.Bind(new IPEndPoint(from, 0));
                    await socket.ConnectAsync(context.DnsEndPoint, token);
                    return new NetworkStream(socket, true);
                }
            };
            return new HttpClient(handler) { BaseAddress = new Uri(Url) };
        }

        public static void Sql(string sql, params object[] values)
        {
            using var connection = new NpgsqlConnection(Database);
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            // Values are bound as @p0, @p1, ... in order, the same naming DALUserProject uses.
            for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("p" + i, values[i]);
            command.ExecuteNonQuery();
        }

        public static void PutObject(string bucket, string key, byte[] body)
        {
            var content = new ByteArrayContent(body);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            // The object is put at a path-style URL, bucket then key, and the test fails unless
            // the put succeeds.
            Assert.True(Local.PutAsync("http://127.0.0.1:5000/" + bucket + "/" + key, content).Result.IsSuccessStatusCode);
        }

        public static string EventLog()
        {
            // All files under run/eventlog are joined into one string, so callers search or count
            // across every entry.
            return string.Concat(Directory.GetFiles(Path.Combine(Root, "run/eventlog"), "*", SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        public static string[] Metrics()
        {
            string path = Path.Combine(Root, "run/metrics.log");
            if (!File.Exists(path)) return new string[0];
            // FileShare.ReadWrite lets the file be read while the site still holds it open for
            // writing.
            using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            // Empty pieces are dropped, so a trailing newline adds no blank line to the count.
            return reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        public static string NewKey()
        {
            // Twelve hex digits of a new GUID give each test its own key.
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// Renderer XML of the given style and SKU (either may be null), with width and height where given.
        /// </summary>
        public static string Collateral(string style, string sku, string size, params string[] files)
        {
            // numPages is the file count minus two: four files give 2, one file gives -1. The size
            // text goes in the items element as written, so an empty string adds only a space.
            return "<UserProjectCollateral" + (style == null ? "" : " style=\"" + style + "\"") + " numPages=\"" + (files.Length - 2) + "\">" +
                "<items" + (sku == null ? "" : " SKU=\"" + sku + "\"") + " " + size + ">" +
                string.Concat(files.Select(f => "<filename>" + f + "</filename>")) + "</items></UserProjectCollateral>";
        }

        public static long NewNumber()
        {
            // Keys fall between 1 and long.MaxValue - 1, always positive.
            return System.Random.Shared.NextInt64(1, long.MaxValue);
        }

        private static string FindRoot(string folder)
        {
            // TrimEnd('/') is needed because GetDirectoryName of a path ending in '/' returns the
            // same folder.
            return File.Exists(Path.Combine(folder, "VellevanX.slnx")) ? folder : FindRoot(Path.GetDirectoryName(folder.TrimEnd('/')));
        }
    }
}
