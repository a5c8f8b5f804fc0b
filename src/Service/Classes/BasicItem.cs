/*
 * Data-contract types that the web service sends for library entities. BasicItem copies the id,
 * name and creation date, and derives a MediaTypes value from the entity's class name.
 * MetadataItem adds descriptive fields, plus show data when the entity is an IShow. For movies it
 * also adds the TMDb and IMDb ids read from a mymovies.xml file inside the item's path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MediaBrowser.Library.Entities;
using MediaBrowserWS.Service.Enums;
using System.ServiceModel;

namespace MediaBrowserWS.Service.Classes
{
    /// <summary>
    /// The KnownType entries let the serializer emit MetadataItem and BasicCollectionItem objects
    /// where BasicItem is the declared type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(MetadataItem))]
    [KnownType(typeof(BasicCollectionItem))]
    public class BasicItem 
    {
        public BasicItem()
        { }
        internal BasicItem(BaseItem item)
        {
            Id = item.Id;
            Name = item.Name;
            TypeName = item.GetType().Name;
            // Matched case-insensitively through ToEnum, so a class named Folder gives
            // MediaTypes.Folder, while a name with no matching member gives the enum's default
            // value.
            Type = TypeName.ToEnum<MediaTypes>();
            //A trap for all folders that don't derive from MB.Library.Entities.Folder
            if (Type == MediaTypes.Unkown && item is MediaBrowser.Library.Entities.Folder)
            {
                Type = MediaTypes.Folder;
            }
            DateCreated = item.DateCreated;
        }
        
        
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public DateTime DateCreated {get; private set;}
        [DataMember]
        public String Name { get; set; }
        /// <summary>
        /// Has no DataMember attribute, so it stays on the server and is never serialized.
        /// </summary>
        public String TypeName { get; set; }
        [DataMember]
        public MediaTypes Type { get; set; }

        public override string ToString()
        {
            return Type.ToString() + ": " + Name;
        }

        /// <summary>
        /// Always builds a plain BasicItem, even for an entity that MetadataItem or
        /// BasicCollectionItem could describe.
        /// </summary>
        public static explicit operator BasicItem(BaseItem item)
        {
            return new BasicItem(item);
        }
    }


    [DataContract]
    public class MetadataItem : BasicItem
    {
        public MetadataItem(BaseItem item) : base(item)
        {
            Overview = item.Overview;
            DateModified = item.DateModified;
            CustomRating = item.CustomRating;
            if (item is IShow)
            {
                IShow show = item as IShow;
                ImdbRating = show.ImdbRating;
                ProductionYear = show.ProductionYear;
                RunningTime = show.RunningTime;
                Genres = show.Genres;
            }
            if (this.Type == MediaTypes.Movie)
            {
                SetMovieId(item);
            }
        }

        private void SetMovieId(BaseItem item)
        {
            //We need to get movie ids to match MB2
            string metaFile = System.IO.Path.Combine(item.Path, "mymovies.xml");
            // item.Path is treated as a folder. When it names a file or the XML is absent, both
            // ids stay null and are left out of the output, while a malformed file throws out of
            // the constructor.
            if (System.IO.File.Exists(metaFile))
            {
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(metaFile);
                // Each id is the first element with that name anywhere in the document.
                var tmdb = doc.Descendants("TMDbId").FirstOrDefault();
                var imdb = doc.Descendants("IMDB").FirstOrDefault();
                if (tmdb != null)
                {
                    TmdbId = tmdb.Value;
                }
                if (imdb != null)
                {
                    ImdbId = imdb.Value;
                }
            }
        }

        [DataMember]
        public string Overview {get; private set;}
        [DataMember]
        public DateTime DateModified {get; private set;}
        [DataMember(EmitDefaultValue = false)]
        public float? ImdbRating {get; private set;}
        [DataMember(EmitDefaultValue=false)]
        public string CustomRating { get; private set; }
        [DataMember(EmitDefaultValue = false)]
        public int? ProductionYear { get; private set; }
        [DataMember(EmitDefaultValue = false)]
        public int? RunningTime { get; private set; }
        [DataMember]
        public IEnumerable<string> Genres { get; private set; }
        [DataMember(EmitDefaultValue = false)]
        public string ImdbId { get; private set; }
        [DataMember(EmitDefaultValue = false)]
        public string TmdbId { get; private set; }
    }
    
    
}
