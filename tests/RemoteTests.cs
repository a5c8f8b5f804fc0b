/*
 * xUnit tests for remote control through /command and /screen, plus the ToEnum and ToStringHHmmss
 * text helpers. KeysOf captures the key events that a command writes to the fixture's keys file.
 */
using System.IO;
using MediaBrowserWS.Service;
using MediaBrowserWS.Service.Enums;
using Microsoft.MediaCenter.Hosting;
using Xunit;

namespace MediaBrowserWS.Tests
{
    /// <summary>
    /// Remote-control commands and screens.
    /// </summary>
    [Collection("AddIn")]
    public class RemoteTests
    {
        private readonly AddInFixture addIn;

        public RemoteTests(AddInFixture addIn)
        {
            this.addIn = addIn;
        }

        /// <summary>
        /// Deletes the keys file before each command, so a command that sends no keys leaves no
        /// file and gives an empty array.
        /// </summary>
        private string[] KeysOf(string command)
        {
            File.Delete(addIn.KeysFile);
            addIn.Get("/command?type=" + command);
            return File.Exists(addIn.KeysFile) ? File.ReadAllLines(addIn.KeysFile) : new string[0];
        }

        [Fact]
        public void CommandsMoveTheVolumeOrSendTheirShortcut()
        {
            AddInHost host = addIn.NewHost();
            addIn.Get("/command?type=VolUp");
            addIn.Get("/command?type=VolUp");
            addIn.Get("/command?type=VolDown");
            // After two steps up and one down, the host's mixer must read 51.
            Assert.Equal(51, host.MediaCenterEnvironment.AudioMixer.Volume);

            // Play sends a chord: two keys are held, a third is pressed and released, and then the
            // two held keys are released in the order they were pressed.
            Assert.Equal(new[] { "0x11 down", "0x10 down", "0x50 down", "0x50 up", "0x11 up", "0x10 up" }, KeysOf("Play"));
            // A command given by its number acts the same as one given by its name.
            Assert.Equal(new[] { "0x25 down", "0x25 up" }, KeysOf(((int)CommandTypes.Left).ToString()));
            // A number that matches no command sends no keys.
            Assert.Empty(KeysOf("99"));
        }

        [Fact]
        public void ScreenAsksTheHostForThePage()
        {
            AddInHost host = addIn.NewHost();
            addIn.Get("/screen?type=MovieLibrary&params=abc");
            Assert.Equal(ScreenType.MovieLibrary, host.MediaCenterEnvironment.Page);
            Assert.Equal("abc", host.MediaCenterEnvironment.PageInfo);
        }

        [Fact]
        public void EnumTextParsesByNameOrNumberAndTimesWrapPastADay()
        {
            Assert.Equal(MediaTypes.Movie, "movie".ToEnum<MediaTypes>());
            Assert.Equal(MediaTypes.Folder, "2".ToEnum<MediaTypes>());
            // A name that MediaTypes does not define falls back to Unkown.
            Assert.Equal(MediaTypes.Unkown, "AggregateFolder".ToEnum<MediaTypes>());
            // Twenty-five hours prints as 01:00:00, because whole days are dropped.
            Assert.Equal("01:00:00", System.TimeSpan.FromHours(25).ToStringHHmmss());
        }
    }
}
