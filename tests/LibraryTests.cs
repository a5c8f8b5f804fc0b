/*
 * Checks the add-in's browse, metadata and image endpoints against the media tree that
 * AddInFixture builds, by calling the running service over HTTP. Item ids are looked up by name in
 * the library, so the tests do not depend on how ids are derived. The resize rules are tested
 * separately by calling PictureItem.ResizeImage on generated images of known sizes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using MediaBrowserWS.Service.Classes;
using MediaBrowserWS.Service.Enums;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MediaBrowserWS.Tests
{
    /// <summary>
    /// Browse, metadata and images.
    /// </summary>
    [Collection("AddIn")]
    public class LibraryTests
    {
        /// <summary>
        /// This id is expected to match no item. For unknown ids the service answers with JSON null
        /// or a 200 status rather than an error.
        /// </summary>
        private const string Unknown = "00000000-0000-0000-0000-000000000001";
        private readonly AddInFixture addIn;

        public LibraryTests(AddInFixture addIn)
        {
            this.addIn = addIn;
        }

        private static string Names(JToken item)
        {
            // Sorting with an ordinal comparison makes the result independent of the service's
            // order, and it puts capitals first, so the root reads Movies,Shows,loose.
            return string.Join(",", item["Children"].Select(child => (string)child["Name"]).OrderBy(name => name, StringComparer.Ordinal));
        }

        [Fact]
        public void BrowseListsFoldersAndItemsAndNullForAnUnknownId()
        {
            JToken root = addIn.Json("/startup");
            Assert.Equal("media", (string)root["Name"]);
            Assert.Equal("Movies,Shows,loose", Names(root));
            // 3 = Alpha and Beta under Movies, nothing under Shows, plus loose.
            Assert.Equal(3, (int)root["UnwatchedCount"]);

            string movies = AddInFixture.Find("Movies").Id.ToString();
            JToken collection = addIn.Json("/collection?id=" + movies);
            Assert.Equal("Alpha,Beta", Names(collection));
            Assert.Equal(2, (int)collection["UnwatchedCount"]);
            Assert.Equal((int)MediaTypes.Folder, (int)collection["Type"]);

            // The service tags its JSON with a __type name, so a folder and a movie can be told
            // apart by that prefix.
            Assert.StartsWith("BasicCollectionItem:", (string)addIn.Json("/item?id=" + movies)["__type"]);
            JToken movie = addIn.Json("/item?id=" + AddInFixture.Find("Alpha").Id);
            Assert.StartsWith("MetadataItem:", (string)movie["__type"]);
            Assert.Equal((int)MediaTypes.Movie, (int)movie["Type"]);

            // The body is the literal text null, not an empty body or an error.
            Assert.Equal("null", addIn.Get("/item?id=" + Unknown));
            Assert.Equal("null", addIn.Get("/collection?id=" + Unknown));
        }

        [Fact]
        public void MetadataReadsTheMovieFolderIdsAndShowFields()
        {
            // Every expected value here comes from the mymovies.xml that the fixture wrote for
            // Alpha.
            JToken alpha = addIn.Json("/metadata?id=" + AddInFixture.Find("Alpha").Id);
            Assert.Equal("An alpha film.", (string)alpha["Overview"]);
            Assert.Equal("tt0000001", (string)alpha["ImdbId"]);
            Assert.Equal("42", (string)alpha["TmdbId"]);
            Assert.Equal(1999, (int)alpha["ProductionYear"]);
            Assert.Equal(7.5f, (float)alpha["ImdbRating"]);
            Assert.Equal(new[] { "Drama", "Comedy" }, alpha["Genres"].Select(genre => (string)genre));

            JToken loose = addIn.Json("/metadata?id=" + AddInFixture.Find("loose").Id);
            // loose is a bare file with no mymovies.xml. Its ImdbId key is absent, because the
            // JToken indexer gives C# null only for a missing key. Genres, by contrast, is present
            // as JSON null.
            Assert.Null(loose["ImdbId"]);
            Assert.Equal(JTokenType.Null, loose["Genres"].Type);
        }

        [Fact]
        public void ImagesComeAsJsonAsTheOriginalAndResizedIntoTheCache()
        {
            string alpha = AddInFixture.Find("Alpha").Id.ToString();
            // A bound of 0 means no bound, so the image info describes the original file.
            JToken picture = addIn.Json("/image?id=" + alpha + "&imagetype=PrimaryImage&maxheight=0&maxwidth=0");
            Assert.Equal("png", (string)picture["FileExtension"]);
            Assert.Equal((int)ImageTypes.PrimaryImage, (int)picture["ImageType"]);
            // Beta has no primary.* file, so its FileExtension is null.
            Assert.Null((string)addIn.Json("/image?id=" + AddInFixture.Find("Beta").Id + "&imagetype=PrimaryImage&maxheight=0&maxwidth=0")["FileExtension"]);

            var original = addIn.Send("/directimage/?id=" + alpha + "&imagetype=PrimaryImage");
            Assert.Equal("image/png", original.Content.Headers.ContentType.MediaType);
            Assert.Equal(File.ReadAllBytes(Path.Combine(AddInFixture.Find("Alpha").Path, "primary.png")), original.Content.ReadAsByteArrayAsync().Result);

            using (Image resized = Image.FromStream(addIn.Send("/directimage/?id=" + alpha + "&imagetype=PrimaryImage&maxheight=300").Content.ReadAsStreamAsync().Result))
            {
                // 400x600 with maxheight 300 gives a factor of 0.5, so the result is 200x300.
                Assert.Equal(new Size(200, 300), resized.Size);
            }
            // Resized copies are cached under the name width x height, then the item id, then the
            // image type, as a jpg.
            Assert.True(File.Exists(Path.Combine(AddInFixture.Home, "WebServiceImageResizeCache", "200x300." + alpha + ".PrimaryImage.jpg")));

            // A missing image and an unknown id both still answer 200 OK.
            Assert.Equal(System.Net.HttpStatusCode.OK, addIn.Send("/directimage/?id=" + AddInFixture.Find("Beta").Id + "&imagetype=PrimaryImage").StatusCode);
            Assert.Equal(System.Net.HttpStatusCode.OK, addIn.Send("/directimage/?id=" + Unknown + "&imagetype=PrimaryImage").StatusCode);
        }

        [Theory]
        [InlineData(400, 600, 1000, 300, "200x300")]    // only the height is over
        [InlineData(800, 200, 400, 1000, "400x100")]    // only the width is over
        [InlineData(400, 600, 100, 100, "66x100")]      // both over, taller than the bounds: fits the height
        [InlineData(2000, 1000, 800, 600, "800x400")]   // both over, wider than the bounds: fits the width
        [InlineData(1000, 1000, 200, 800, "200x200")]   // both over, wider than narrow tall bounds
        [InlineData(400, 600, 0, 1000, "original")]     // within bounds, 0 meaning no bound
        [InlineData(400, 600, 400, 300, "200x300")]     // one side over, the other exactly at its bound
        public void ResizeImageFitsWithinTheBounds(int width, int height, int maxWidth, int maxHeight, string expected)
        {
            // Each case gets its own file name, so cases never overwrite one another's images.
            string file = Path.Combine(addIn.Root, string.Format("{0}x{1}-{2}x{3}.png", width, height, maxWidth, maxHeight));
            AddInFixture.MakeImage(file, width, height);
            PictureItem item = new PictureItem(AddInFixture.Find("Beta"), ImageTypes.PrimaryImage, 0, 0);

            // Worked example: 400x600 into 100x100 gives a factor of 100/600, and 400 × 100/600 =
            // 66.7, which comes out as 66. Likewise, 1000x1000 into 200x800 is limited by the
            // width at 0.2, giving 200x200.
            string result = item.ResizeImage(file, ImageTypes.PrimaryImage, maxWidth, maxHeight);
            if (expected == "original")
            {
                // When nothing exceeds its bound, the original path is returned and no copy is
                // made.
                Assert.Equal(file, result);
                return;
            }
            using (Image resized = Image.FromFile(result))
            {
                Assert.Equal(expected, resized.Width + "x" + resized.Height);
            }
        }
    }
}
