/*
 * Helper extensions for parsing enum names, turning entity lists into BasicItem lists, creating
 * folders and formatting durations.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;
using System.IO;
using MediaBrowserWS.Service.Classes;
using MediaBrowser.Library.Entities;


namespace MediaBrowserWS.Service
{
    public static class Extensions
    {
        /// <summary>
        /// Case-insensitive via Enum.Parse. Null, unmatched text or a T that is not an enum gives
        /// false, with output left at default(T). Numeric text such as "2" also parses, even when
        /// no member has that value.
        /// </summary>
        public static bool TryParseEnum<T>(this String value, out T output) where T : struct 
        {
            bool result = false;
            output = default(T);
            try
            {
                output = (T)Enum.Parse(typeof(T), value, true);
                result = true;
            }
            catch (ArgumentNullException)
            { }
            catch (ArgumentException)
            { }
            return result;
        }

        /// <summary>
        /// Ignores the success flag, so a failed parse cannot be told apart from the enum's default
        /// value.
        /// </summary>
        public static T ToEnum<T>(this String value) where T : struct
        {
            T result;
            TryParseEnum<T>(value, out result);
            return result;
        }

        public static IEnumerable<BasicItem> ToBasicEnumerable(this IList<BaseItem> items)
        {
            List<BasicItem> basicChildren = new List<BasicItem>();
            foreach (var child in items)
            {
                // Each child becomes a plain BasicItem, and the list is built eagerly.
                basicChildren.Add(new BasicItem(child));
            }
            return basicChildren;
        }

        public static void EnsureDirectoryExistance(this DirectoryInfo dir)
        {
            if (!Directory.Exists(dir.FullName))
            {
                Directory.CreateDirectory(dir.FullName);
            }
        }

        public static bool IsNullOrEmpty(this String stringVal)
        {
            return String.IsNullOrEmpty(stringVal);
        }

        public static string ToStringHHmmss(this TimeSpan timeSpan)
        {
            // Adding to DateTime.MinValue keeps only the time of day, so 25 hours shows as
            // 01:00:00 and 90 minutes as 01:30:00.
            DateTime minTime = DateTime.MinValue;
            DateTime time = minTime.Add(timeSpan);
            String timeString = time.ToString("HH:mm:ss");
            return timeString;
        }
    }
}
