/*
 * Builds a serialisable picture record for one image of a library item. The constructor picks the
 * requested image and opens it as a stream, resizing first when a positive bound is given, and
 * records the original file's extension. ResizeImage scales the image to fit the bounds while
 * keeping its aspect ratio. It caches the result under the web-service folder, keyed by size, item
 * id and image type, so later requests that come out at the same size reuse the file.
 */
using System;
using System.IO;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Web;
using MediaBrowserWS.Service.Enums;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.ImageManagement;
using MediaBrowserWS.Code;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using MediaBrowserWS.Logging;

namespace MediaBrowserWS.Service.Classes
{
    [DataContract]
    public class PictureItem : BasicItem
    {
        public PictureItem(BaseItem item, ImageTypes type, int maxWidth, int maxHeight)
            : base(item)
        {
            this.ImageType = type;

            LibraryImage image = null;

            // An ImageTypes value without a case here leaves image null, so PictureStream and
            // FileExtension both stay null.
            switch (type)
            {
                case ImageTypes.BackdropImage:
                    image = item.BackdropImage;
                    break;
                case ImageTypes.BannerImage:
                    image = item.BannerImage;
                    break;
                case ImageTypes.PrimaryImage:
                    image = item.PrimaryImage;
                    break;
                case ImageTypes.SecondaryImage:
                    image = item.SecondaryImage;
                    break;
                default:
                    break;
            }

            if (image != null)
            {
                this.PictureStream = this.GetImageFromLibraryImage(image, type, maxHeight, maxWidth);
                // Uses the original path, so a resized copy reports the source's extension; for
                // example a .png image gives png.
                this.FileExtension = Path.GetExtension(image.Path).Replace(".", String.Empty);
            }
        }

        private Stream GetImageFromLibraryImage(LibraryImage image, ImageTypes type, int maxHeight, int maxWidth)
        {
            string path = image.Path;

            try
            {
                
                if (File.Exists(path))
                {
                    // With both bounds zero or negative the file is served unchanged; one positive
                    // bound is enough to resize.
                    if (maxHeight > 0 || maxWidth > 0)
                    {
                        path = ResizeImage(path, type, maxWidth, maxHeight);
                    }
                    // The caller owns this stream and must close it. A missing file, or any
                    // failure while resizing or opening, gives null instead of an exception.
                    FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    return stream;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string ResizeImage(string origFile, ImageTypes type, int maxWidth, int maxHeight)
        {
            string resultFile = origFile;
            Image img = Image.FromFile(origFile);
            // Two half turns cancel out and leave the pixels as loaded. The round trip drops any
            // embedded thumbnail, which GetThumbnailImage below would otherwise scale instead of
            // the full image.
            img.RotateFlip(RotateFlipType.Rotate180FlipNone);
            img.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // A non-positive bound means no limit on that side.
            if (maxWidth <= 0)
            {
                maxWidth = Int32.MaxValue;
            }
            if (maxHeight <= 0)
            {
                maxHeight = Int32.MaxValue;
            }
            if (img.Height > maxHeight || img.Width > maxWidth)
            {
                int width;
                int height;
                // Fit by height: 1000x2000 with no width bound and max height 500 gives width 1000
                // * 500 / 2000, so 250x500. Integer division rounds down.
                if (img.Height >= maxHeight && img.Width <= maxWidth)
                {
                    height = maxHeight;
                    width = img.Width * maxHeight / img.Height;
                }
                else if (img.Width >= maxWidth && img.Height <= maxHeight)
                {
                    width = maxWidth;
                    height = img.Height * maxWidth / img.Width;
                }
                else if (img.Width > maxWidth && img.Height > maxHeight)
                {
                    // Both over: taller than the bounds fits by height, otherwise by width, e.g.
                    // 2000x1000 with max 800x600 has ratio 0.5 against 0.75, giving 800x400.
                    if (((double)img.Height / img.Width) > ((double)maxHeight / maxWidth))
                    {
                        height = maxHeight;
                        width = img.Width * maxHeight / img.Height;
                    }
                    else
                    {
                        width = maxWidth;
                        height = img.Height * maxWidth / img.Width;
                    }
                }
                else
                {
                    // Not reached: one side is over its bound, so a branch above matches.
                    throw new Exception("Image resizing not handled properly");
                }
                // The name carries only the resulting size, not the bounds asked for, so different
                // bounds that give the same size share one cached file.
                string resizedFileName = String.Format("{0}x{1}.{2}.{3}.jpg", width, height, this.Id, type);
                resultFile = Path.Combine(this.ResizeImageCacheDir.FullName, resizedFileName);
                // An existing file is reused without being checked against the source.
                if (!File.Exists(resultFile))
                {
                    Image newImg = img.GetThumbnailImage(width,height,null,IntPtr.Zero);
                    // In the original's format, which FileExtension reports.
                    newImg.Save(resultFile, img.RawFormat);
                    newImg.Dispose();
                }
            }
            img.Dispose();
            return resultFile;
        }

        private DirectoryInfo ResizeImageCacheDir
        {
            get
            {
                // Recomputed on each access, and the directory is created if missing.
                string cacheDir = Path.Combine(AppSettings.MediaBrowserWsDirectory.FullName, "WebServiceImageResizeCache");
                DirectoryInfo cacheDirInfo = new DirectoryInfo(cacheDir);
                cacheDirInfo.EnsureDirectoryExistance();
                return cacheDirInfo;
            }
        }

        /// <summary>
        /// Has no DataMember attribute, so the serializer skips it.
        /// </summary>
        public Stream PictureStream { get; set; }
        [DataMember]
        public String FileExtension { get; set; }
        [DataMember]
        public ImageTypes ImageType { get; private set; }
    }
    
}
