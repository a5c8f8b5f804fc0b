/*
 * Serialisable view of a library item that may hold children. For a Folder it lists each child,
 * one level deep, as a plain BasicItem, forces Type to Folder and copies the unwatched count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MediaBrowser.Library.Entities;
using MediaBrowserWS.Service.Enums;

namespace MediaBrowserWS.Service.Classes
{
    [DataContract]
    public class BasicCollectionItem : BasicItem
    {
        public BasicCollectionItem(BaseItem item)
            : base(item)
        {
            var folder = item as Folder;
            if (folder != null)
            {
                Children = folder.Children.ToBasicEnumerable();
                this.Type = MediaTypes.Folder;
                this.UnwatchedCount = folder.UnwatchedCount;
            }
        }

        /// <summary>
        /// Stays null for non-folders and is then written as null.
        /// </summary>
        [DataMember]
        public IEnumerable<BasicItem> Children { get; set; }
        /// <summary>
        /// Non-folders keep 0, which is left out of the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int UnwatchedCount { get; set; }
    }
}
