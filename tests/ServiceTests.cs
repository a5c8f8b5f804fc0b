/*
 * xUnit tests of the service host as a whole: startup, the log, static web files, JSONP wrapping
 * and recovery from a bad request. All of them share the AddInFixture, whose launch has already
 * started the service, shown a dialog, written settings and begun logging before the first test
 * runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using MediaBrowserWS.Logging;
using Xunit;

namespace MediaBrowserWS.Tests
{
    /// <summary>
    /// Start and stop, web files and JSONP.
    /// </summary>
    [Collection("AddIn")]
    public class ServiceTests
    {
        private readonly AddInFixture addIn;

        public ServiceTests(AddInFixture addIn)
        {
            this.addIn = addIn;
        }

        [Fact]
        public void LaunchOpensTheServiceAtTheSettingsPortShowsTheDialogLogsAndWaits()
        {
            // /web/test answers only once the service is listening on the port from the settings.
            Assert.Contains("Service is running successfully", addIn.Get("/web/test"));
            Assert.Contains("MediaBrowser: Success loading MediaBrowser Web Service", addIn.Host.MediaCenterEnvironment.Dialogs);
            // The settings file in the fixture's home folder must hold Log set to true.
            Assert.Contains("<Log>true</Log>", File.ReadAllText(Path.Combine(AddInFixture.Home, "WebServiceSettings.xml")));
            // Log lines are written asynchronously, so the test polls the log folder until the
            // success line shows up.
            AddInFixture.WaitFor(() => Directory.GetFiles(Path.Combine(AddInFixture.Home, "Log"), "*.txt").Any(log => File.ReadAllText(log).Contains("Success loading service")));
            // The launch thread must still be running after startup.
            Assert.True(addIn.Launch.IsAlive);
        }

        [Fact]
        public void LoggingGoesOnPastALockedFileAndWritesBracesAsTheyAre()
        {
            string marker = Guid.NewGuid().ToString();
            // The unique marker identifies this test's log file among any others in the folder.
            Logger.Instance.LogMessage("first {0}", marker);
            // The logger drops an entry that it cannot write while the file is read here.
            Thread.Sleep(1000);
            string log = null;
            // Polls until a log file contains the marker and keeps its path.
            AddInFixture.WaitFor(() => (log = Directory.GetFiles(Path.Combine(AddInFixture.Home, "Log"), "*.txt").FirstOrDefault(file => File.ReadAllText(file).Contains(marker))) != null);

            // FileShare.None holds the log file exclusively while a message is logged, so that
            // write has to fail.
            using (new FileStream(log, FileMode.Append, FileAccess.Write, FileShare.None))
            {
                Logger.Instance.LogMessage("while locked");
                Thread.Sleep(500);
            }
            // A message with braces but no arguments must be written as is, not read as a format
            // string.
            Logger.Instance.LogMessage("a {brace} " + marker);
            Logger.Instance.LogMessage("after " + marker);
            Thread.Sleep(1000);
            // Both messages logged after the lock is released must reach the same file, which
            // shows the logger recovered.
            AddInFixture.WaitFor(() => File.ReadAllText(log).Contains("a {brace} " + marker) && File.ReadAllText(log).Contains("after " + marker));
        }

        [Fact]
        public void WebFilesComeWithTheirMimeTypeAndAMissingPageSaysSo()
        {
            // Send returns the whole response, so the Content-Type header can be checked.
            var page = addIn.Send("/web/mbws-test.html");
            Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
            Assert.Equal("<p>test page</p>", page.Content.ReadAsStringAsync().Result);
            var style = addIn.Send("/web/mbws-test/site.css");
            Assert.Equal("text/css", style.Content.Headers.ContentType.MediaType);
            Assert.Equal("body {}", style.Content.ReadAsStringAsync().Result);
            // A missing page returns a not-found text instead of failing.
            Assert.Contains("could not find the file you requested", addIn.Get("/web/no-such-page.html"));
        }

        [Fact]
        public void MethodParameterWrapsTheReplyInACall()
        {
            string plain = addIn.Get("/startup");
            Assert.StartsWith("{", plain);
            // method=cb wraps the same JSON as cb(...);.
            Assert.Equal("cb(" + plain + ");", addIn.Get("/startup?method=cb"));
        }

        [Fact]
        public void UnreadableQueryIsAnErrorAndTheServiceGoesOn()
        {
            // A malformed id answers with status 500.
            var reply = addIn.Send("/item?id=not-a-guid&method=cb");
            Assert.Equal(500, (int)reply.StatusCode);
            // Later requests are still served after the failed one.
            Assert.StartsWith("{", addIn.Get("/startup"));
        }
    }
}
