// Stand-in for the media library's items (see Library.cs): each is read from the file system.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using MediaBrowser.Library.ImageManagement;
using MediaBrowser.LibraryManagement;

namespace MediaBrowser.Library.ImageManagement
{
    public class LibraryImage
    {
        public string Path { get; set; }
    }
}

namespace MediaBrowser.Library.Entities
{
    public class BaseItem
    {
        private static readonly string[] imageExtensions = { ".bmp", ".gif", ".jpeg", ".jpg", ".png", ".tif", ".tiff" };

        internal BaseItem(string path)
        {
            Path = System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            // The same path gives the same id from run to run.
            using (MD5 md5 = MD5.Create())
            {
                Id = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Path)));
            }
            bool isFolder = Directory.Exists(Path);
            Name = isFolder ? System.IO.Path.GetFileName(Path) : System.IO.Path.GetFileNameWithoutExtension(Path);
            DateCreated = File.GetCreationTime(Path);
            DateModified = File.GetLastWriteTime(Path);
            if (isFolder)
            {
                PrimaryImage = FindImage("primary");
                SecondaryImage = FindImage("secondary");
                BackdropImage = FindImage("backdrop");
                BannerImage = FindImage("banner");
            }
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public DateTime DateCreated { get; private set; }
        public DateTime DateModified { get; private set; }
        public string Overview { get; protected set; }
        public string CustomRating { get; protected set; }
        public LibraryImage PrimaryImage { get; private set; }
        public LibraryImage SecondaryImage { get; private set; }
        public LibraryImage BackdropImage { get; private set; }
        public LibraryImage BannerImage { get; private set; }

        private LibraryImage FindImage(string name)
        {
            return Directory.GetFiles(Path, name + ".*")
                .Where(file => imageExtensions.Contains(System.IO.Path.GetExtension(file).ToLowerInvariant()))
                .Select(file => new LibraryImage { Path = file })
                .FirstOrDefault();
        }

        internal static List<string> VideosIn(string folder)
        {
            return Directory.GetFiles(folder).Where(Helper.IsVideo).OrderBy(file => file).ToList();
        }
    }

    public class Folder : BaseItem
    {
        internal Folder(string path) : base(path)
        {
            Children = Directory.GetDirectories(Path).OrderBy(dir => dir)
                .Select(dir => VideosIn(dir).Any() ? (BaseItem)new Movie(dir) : new Folder(dir))
                .Concat(VideosIn(Path).Select(file => new Movie(file)))
                .ToList();
        }

        public IList<BaseItem> Children { get; private set; }

        /// <summary>
        /// The media items below this folder; nothing records watching here, so that is all of them.
        /// </summary>
        public int UnwatchedCount
        {
            get { return Children.Sum(child => child is Folder ? ((Folder)child).UnwatchedCount : 1); }
        }
    }

    public class AggregateFolder : Folder
    {
        internal AggregateFolder(string path) : base(path)
        {
        }
    }

    public interface IShow
    {
        float? ImdbRating { get; }
        int? ProductionYear { get; }
        int? RunningTime { get; }
        List<string> Genres { get; }
    }

    public class Media : BaseItem
    {
        internal Media(string path) : base(path)
        {
        }

        public List<string> Files { get; protected set; }
    }

    public class Movie : Media, IShow
    {
        internal Movie(string path) : base(path)
        {
            TrailerFiles = new List<string>();
            if (!Directory.Exists(Path))
            {
                Files = new List<string> { Path };
                return;
            }
            Files = VideosIn(Path);
            string trailers = System.IO.Path.Combine(Path, "trailers");
            if (Directory.Exists(trailers))
            {
                TrailerFiles = VideosIn(trailers);
            }
            string metadata = System.IO.Path.Combine(Path, "mymovies.xml");
            if (File.Exists(metadata))
            {
                XDocument doc = XDocument.Load(metadata);
                Overview = Value(doc, "Overview");
                CustomRating = Value(doc, "CustomRating");
                string rating = Value(doc, "ImdbRating"), year = Value(doc, "ProductionYear"), runningTime = Value(doc, "RunningTime");
                ImdbRating = rating == null ? (float?)null : float.Parse(rating, CultureInfo.InvariantCulture);
                ProductionYear = year == null ? (int?)null : int.Parse(year);
                RunningTime = runningTime == null ? (int?)null : int.Parse(runningTime);
                List<string> genres = doc.Descendants("Genre").Select(genre => genre.Value).ToList();
                Genres = genres.Any() ? genres : null;
            }
        }

        public List<string> TrailerFiles { get; private set; }
        public bool ContainsTrailers { get { return TrailerFiles.Any(); } }
        public float? ImdbRating { get; private set; }
        public int? ProductionYear { get; private set; }
        public int? RunningTime { get; private set; }
        public List<string> Genres { get; private set; }

        private static string Value(XDocument doc, string name)
        {
            return doc.Descendants(name).Select(element => element.Value).FirstOrDefault();
        }
    }
}
