using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MediaBrowser.Library;
using MediaBrowser.Library.Entities;
using Microsoft.MediaCenter.Hosting;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MediaBrowserWS.Tests
{
    /// <summary>
    /// xUnit builds one AddInFixture for every test class marked [Collection("AddIn")] and disposes
    /// it after the last one. Classes in the same collection do not run in parallel.
    /// </summary>
    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInFixture>
    {
    }

    /// <summary>
    /// Starts the add-in once for all tests, as the example does: the settings file written first with
    /// its own port, a media folder made here, the trailer page stand-in as proxy, then
    /// MyAddIn.Launch on a background thread.
    /// </summary>
    public sealed class AddInFixture : IDisposable
    {
        /// <summary>
        /// A machine-wide folder that the add-in reads. The fixture writes test files here and
        /// removes them again in Dispose.
        /// </summary>
        public static readonly string Home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MediaBrowser", "MediaBrowserWS");
        /// <summary>
        /// A unique temporary root holding the media, the trailer data and the generated images,
        /// deleted recursively in Dispose.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "mbws-" + Guid.NewGuid().ToString("N"));
        public readonly int Port = FreePort();
        public readonly AddInHost Host = new AddInHost();
        public readonly Thread Launch;
        public readonly string KeysFile;
        public readonly string TrailerData;
        private readonly string settings = Path.Combine(Home, "WebServiceSettings.xml");
        /// <summary>
        /// Null when no settings file existed before. Dispose writes the file back only when it is
        /// non-null.
        /// </summary>
        private readonly string savedSettings;
        private readonly MyAddIn addIn = new MyAddIn();
        private readonly Process trailerPages;
        /// <summary>
        /// UseProxy is false so that the test's own calls reach the add-in directly, not through
        /// the http_proxy set below.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

        public AddInFixture()
        {
            string media = Path.Combine(Root, "media");
            string alpha = Path.Combine(media, "Movies", "Alpha");
            Directory.CreateDirectory(Path.Combine(alpha, "trailers"));
            Directory.CreateDirectory(Path.Combine(media, "Movies", "Beta"));
            Directory.CreateDirectory(Path.Combine(media, "Shows"));
            // The videos are empty files, because the library stub classifies them by extension
            // only. Alpha (two videos) and Beta become movies, Movies and Shows become folders,
            // loose.mp4 becomes a movie, and teaser_1.mp4 is Alpha's trailer.
            foreach (string video in new[] { "Movies/Alpha/alpha1.mkv", "Movies/Alpha/alpha2.mkv", "Movies/Alpha/trailers/teaser_1.mp4", "Movies/Beta/beta.avi", "loose.mp4" })
            {
                File.WriteAllText(Path.Combine(media, video), string.Empty);
            }
            // The Movie stub reads Overview, ImdbRating, ProductionYear and the Genre elements.
            // The tests expect the IMDB and TMDbId values to come back as ImdbId and TmdbId.
            File.WriteAllText(Path.Combine(alpha, "mymovies.xml"), "<Title><Overview>An alpha film.</Overview><IMDB>tt0000001</IMDB><TMDbId>42</TMDbId>"
                + "<ImdbRating>7.5</ImdbRating><ProductionYear>1999</ProductionYear><Genres><Genre>Drama</Genre><Genre>Comedy</Genre></Genres></Title>");
            // The library stub picks this file as Alpha's PrimaryImage. Its 400x600 size lets the
            // tests check a 2:3 resize.
            MakeImage(Path.Combine(alpha, "primary.png"), 400, 600);

            TrailerData = Directory.CreateDirectory(Path.Combine(Root, "trailers")).FullName;
            // The trailer data file is named after the IMDb id in Alpha's metadata.
            File.WriteAllText(Path.Combine(TrailerData, "tt0000001.json"), "[{\"format\": \"H.264 480p\", \"url\": \"http://trailers.example/a.mp4\"}]");
            int proxyPort = FreePort();
            // The script receives the proxy port and the data folder as arguments. The process is
            // killed in Dispose.
            trailerPages = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} \"{2}\"", Source("stubs/trailers/server.py"), proxyPort, TrailerData)) { UseShellExecute = false });
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + proxyPort);
            KeysFile = Path.Combine(Root, "keys.txt");
            Environment.SetEnvironmentVariable("USER32_KEYS_FILE", KeysFile);

            Directory.CreateDirectory(Path.Combine(Home, "Web", "mbws-test"));
            File.WriteAllText(Path.Combine(Home, "Web", "mbws-test.html"), "<p>test page</p>");
            File.WriteAllText(Path.Combine(Home, "Web", "mbws-test", "site.css"), "body {}");
            savedSettings = File.Exists(settings) ? File.ReadAllText(settings) : null;
            // The settings are written before Launch so that the add-in listens on this fixture's
            // port. Logging and the load-success report are turned on.
            File.WriteAllText(settings, "<Settings><Port>" + Port + "</Port><Log>True</Log><ShowLoadSuccess>True</ShowLoadSuccess></Settings>");

            // The steps follow the same order as Program.Main: the library first, then
            // AddInHost.Current, then Initialize, and then Launch on its own thread.
            Kernel.Init(media);
            AddInHost.Current = Host;
            addIn.Initialize(new Dictionary<string, object>(), new Dictionary<string, object>());
            // The thread is a background thread, so a launch that never returns cannot keep the
            // test process alive.
            Launch = new Thread(() => addIn.Launch(Host)) { IsBackground = true };
            Launch.Start();
            WaitFor(() => Get("/web/test") != null);
            WaitFor(() => new TcpClient("127.0.0.1", proxyPort).Connected);
        }

        public string BaseAddress
        {
            // The address uses the machine name, not loopback, which matches how the tests reach
            // the service.
            get { return string.Format("http://{0}:{1}/MediaBrowserService", Environment.MachineName, Port); }
        }

        public HttpResponseMessage Send(string path, HttpContent postBody = null)
        {
            // The call blocks on Result. Every test request is therefore synchronous, and any
            // status code is returned without throwing.
            return (postBody == null ? client.GetAsync(BaseAddress + path) : client.PostAsync(BaseAddress + path, postBody)).Result;
        }

        public string Get(string path)
        {
            // The body is returned whatever the status, so an error page comes back as text.
            return Send(path).Content.ReadAsStringAsync().Result;
        }

        public JToken Json(string path)
        {
            return JToken.Parse(Get(path));
        }

        public void Post(string path, string json)
        {
            Send(path, new StringContent(json, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// A host that has played nothing yet, for the add-in to use from now on.
        /// </summary>
        public AddInHost NewHost()
        {
            // Only AddInHost.Current is replaced; the Host field keeps the first host.
            AddInHost.Current = new AddInHost();
            return AddInHost.Current;
        }

        public static BaseItem Find(string name, Folder folder = null)
        {
            // The search is depth-first in child order: sorted subfolders first, then loose
            // videos. Find("Alpha") looks at Movies, recurses into it, and finds Alpha there. It
            // returns null when no name matches.
            foreach (BaseItem child in (folder ?? Kernel.Instance.RootFolder).Children)
            {
                BaseItem found = child.Name == name ? child : child is Folder ? Find(name, (Folder)child) : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void MakeImage(string path, int width, int height)
        {
            // The bitmap is blank; only its width and height matter to the tests.
            using (Bitmap image = new Bitmap(width, height))
            {
                image.Save(path, ImageFormat.Png);
            }
        }

        public static void WaitFor(Func<bool> condition)
        {
            // The loop tries 300 times with 100 ms between tries, about 30 seconds in all, before
            // throwing TimeoutException.
            for (int tries = 0; tries < 300; tries++)
            {
                try
                {
                    if (condition())
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException();
        }

        private static string Source(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // The loop walks up from the test binaries until it finds a folder that holds a stubs
            // directory, taken as the repository root.
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, path);
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port. The listener is stopped so that
            // the port can be handed on.
            TcpListener listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The add-in is uninitialized before the join, so that Launch can return. The join
            // waits at most 10 seconds.
            addIn.Uninitialize();
            Launch.Join(TimeSpan.FromSeconds(10));
            trailerPages.Kill();
            if (savedSettings != null)
            {
                File.WriteAllText(settings, savedSettings);
            }
            File.Delete(Path.Combine(Home, "Web", "mbws-test.html"));
            Directory.Delete(Path.Combine(Home, "Web", "mbws-test"), true);
            Directory.Delete(Root, true);
        }
    }
}
