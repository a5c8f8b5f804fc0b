// Stand-in for the media library that the add-in reads: a small working replacement that builds the
// library from a media folder. A folder holding video files is a movie (its videos are its files, the
// videos in its trailers folder its trailers, its mymovies.xml its metadata); a video file directly in any
// other folder is a movie too; any other folder is a folder of its subfolders and loose videos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MediaBrowser.Library.Entities;

namespace MediaBrowser.Library
{
    public class Kernel
    {
        public static Kernel Instance { get; private set; }

        public AggregateFolder RootFolder { get; private set; }
        public ItemRepository ItemRepository { get; private set; }

        /// <summary>
        /// Builds the library from the media folder at path.
        /// </summary>
        public static void Init(string path)
        {
            AggregateFolder root = new AggregateFolder(path);
            Instance = new Kernel { RootFolder = root, ItemRepository = new ItemRepository(root) };
        }
    }

    public class ItemRepository
    {
        private readonly Dictionary<Guid, BaseItem> items = new Dictionary<Guid, BaseItem>();

        internal ItemRepository(Folder root)
        {
            Add(root);
        }

        private void Add(BaseItem item)
        {
            items[item.Id] = item;
            Folder folder = item as Folder;
            if (folder != null)
            {
                foreach (BaseItem child in folder.Children)
                {
                    Add(child);
                }
            }
        }

        /// <summary>
        /// Null for an id that no item has.
        /// </summary>
        public BaseItem RetrieveItem(Guid id)
        {
            BaseItem item;
            items.TryGetValue(id, out item);
            return item;
        }
    }
}

namespace MediaBrowser.LibraryManagement
{
    public static class Helper
    {
        private static readonly string[] videoExtensions = { ".avi", ".divx", ".dvr-ms", ".flv", ".iso", ".m2ts", ".m4v", ".mkv", ".mov", ".mp4", ".mpeg", ".mpg", ".ogm", ".ogv", ".ts", ".webm", ".wmv", ".wtv" };

        public static bool IsVideo(string path)
        {
            return videoExtensions.Contains(Path.GetExtension(path).ToLowerInvariant());
        }
    }
}
