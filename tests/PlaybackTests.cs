/*
 * xUnit tests that drive the playback endpoints over HTTP through the shared AddInFixture and then
 * check the state of the host they play on. Most tests first take an AddInHost from NewHost(),
 * send /play, /nowplaying, /seek or /playtrailer, and then read the host's MediaExperience
 * playlist, full-screen flag and metadata. The trailer tests use the Trailers helper to flatten
 * each /trailers reply into one comparable string.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediaBrowser.Library.Entities;
using MediaBrowserWS.Service.Classes;
using MediaBrowserWS.Service.Enums;
using Microsoft.MediaCenter.Hosting;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MediaBrowserWS.Tests
{
    /// <summary>
    /// Play, now playing, seek and trailers.
    /// </summary>
    [Collection("AddIn")]
    public class PlaybackTests
    {
        private readonly AddInFixture addIn;

        public PlaybackTests(AddInFixture addIn)
        {
            this.addIn = addIn;
        }

        [Fact]
        public void PlayPlaysAFileOrEveryVideoOfAFolderInFullScreen()
        {
            AddInHost host = addIn.NewHost();
            Media alpha = (Media)AddInFixture.Find("Alpha");
            Assert.Equal("true", addIn.Get("/play?id=" + alpha.Id));
            // Both sides are sorted, so only which files are queued is checked, not their order.
            Assert.Equal(alpha.Files.OrderBy(file => file), host.MediaCenterEnvironment.MediaExperience.Playlist.OrderBy(file => file));
            Assert.True(host.MediaCenterEnvironment.MediaExperience.IsFullScreen);

            Assert.Equal("true", addIn.Get("/play?id=" + AddInFixture.Find("loose").Id));
            Assert.Equal(new[] { AddInFixture.Find("loose").Path }, host.MediaCenterEnvironment.MediaExperience.Playlist);

            // An id that matches no item answers "false".
            Assert.Equal("false", addIn.Get("/play?id=00000000-0000-0000-0000-000000000001"));
        }

        [Fact]
        public void NowPlayingFollowsWhatPlaysAndSeek()
        {
            addIn.NewHost();
            // With nothing playing, a request that does not wait gets the JSON literal null.
            Assert.Equal("null", addIn.Get("/nowplaying?wait=false"));

            addIn.Get("/play?id=" + AddInFixture.Find("loose").Id);
            // wait=true is sent only after play, so it should return the item that is already
            // playing.
            JToken playing = addIn.Json("/nowplaying?wait=true");
            Assert.Equal("loose", (string)playing["Title"]);
            Assert.Equal((int)PlayState.Playing, (int)playing["State"]);

            addIn.Get("/seek?duration=600");
            // Seeking to 600 seconds puts Elapsed at 00:10:00; matching only the prefix allows up
            // to nine seconds of further playback.
            Assert.StartsWith("00:10:0", (string)addIn.Json("/nowplaying?wait=false")["Elapsed"]);
        }

        [Fact]
        public void NowPlayingWaitEndsOnAProgressEventFromTheHostsThread()
        {
            AddInHost host = addIn.NewHost();
            // The waiting request blocks, so it runs on another thread while this one starts
            // playback.
            Task<string> waiting = Task.Run(() => addIn.Get("/nowplaying?wait=true"));
            // Gives the request time to start waiting before anything plays.
            Thread.Sleep(1000);
            // Playback starts on the host directly rather than through /play, so the reply has to
            // come from the host's own playback events.
            host.MediaCenterEnvironment.PlayMedia(Microsoft.MediaCenter.MediaType.Video, AddInFixture.Find("loose").Path, false);

            WebServicePlaybackController player = new WebServicePlaybackController();
            Stopwatch clock = Stopwatch.StartNew();
            // A new controller calls ReAttach on every poll until the waiting request completes.
            AddInFixture.WaitFor(() => { player.ReAttach(); return waiting.IsCompleted; });
            // The waiting request must finish within ten seconds of playback starting.
            Assert.True(clock.Elapsed < System.TimeSpan.FromSeconds(10));
            Assert.Equal("loose", (string)JToken.Parse(waiting.Result)["Title"]);
        }

        [Fact]
        public void NowPlayingReadsAPlaylistWithNoMatchingEntryAndAWholeMinuteDuration()
        {
            AddInHost host = addIn.NewHost();
            // A playlist file is played as a trailer; the reported Title is its file name without
            // the extension.
            addIn.Post("/playtrailer", "{\"source\": \"x\", \"url\": \"" + Path.Combine(addIn.Root, "list.wpl") + "\"}");
            Assert.Equal("list", (string)addIn.Json("/nowplaying?wait=false")["Title"]);

            addIn.Post("/playtrailer", "{\"source\": \"x\", \"url\": \"" + Path.Combine(addIn.Root, "ninety.mkv") + "\"}");
            // The Duration metadata is set by hand, and TotalTime must report it unchanged.
            host.MediaCenterEnvironment.MediaExperience.MediaMetadata["Duration"] = "01:30:00";
            Assert.Equal("01:30:00", (string)addIn.Json("/nowplaying?wait=false")["TotalTime"]);
        }

        [Fact]
        public void TrailersComeFromTheTitlePageAndTheMovieFolderThenFromTheCache()
        {
            BaseItem alpha = AddInFixture.Find("Alpha");
            // Each trailer is written as format, resolution, source and url joined by spaces, and
            // trailers are joined by "|"; the local teaser has empty format and resolution, hence
            // the two spaces before LOCAL.
            string expected = "H.264 480p IMDB-Mobile http://trailers.example/a.mp4|  LOCAL " + alpha.Id + "_teaser_1";
            Assert.Equal(expected, Trailers(alpha));
            // The first lookup writes a cache file named after the item id.
            Assert.True(File.Exists(Path.Combine(AddInFixture.Home, "TrailersCache", alpha.Id + ".xml")));

            // With the trailer data file removed, the same answer can only come from the cache.
            File.Delete(Path.Combine(addIn.TrailerData, "tt0000001.json"));
            Assert.Equal(expected, Trailers(alpha));
        }

        private string Trailers(BaseItem item)
        {
            return string.Join("|", addIn.Json("/trailers?id=" + item.Id).Select(trailer =>
                string.Join(" ", (string)trailer["format"], (string)trailer["resolution"], (string)trailer["source"], (string)trailer["url"])));
        }

        [Fact]
        public void PlayTrailerPlaysALocalTrailerOrAUrl()
        {
            AddInHost host = addIn.NewHost();
            Movie alpha = (Movie)AddInFixture.Find("Alpha");
            // A LOCAL source takes the item's teaser name as its url and plays the movie's
            // TrailerFiles.
            addIn.Post("/playtrailer", "{\"source\": \"LOCAL\", \"url\": \"" + alpha.Id + "_teaser_1\"}");
            Assert.Equal(alpha.TrailerFiles, host.MediaCenterEnvironment.MediaExperience.Playlist);

            // Any other source plays its url as given.
            addIn.Post("/playtrailer", "{\"source\": \"IMDB-Mobile\", \"url\": \"http://trailers.example/a.mp4\"}");
            Assert.Equal(new[] { "http://trailers.example/a.mp4" }, host.MediaCenterEnvironment.MediaExperience.Playlist);
        }
    }
}
