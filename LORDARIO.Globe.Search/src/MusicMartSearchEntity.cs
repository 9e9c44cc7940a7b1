/*
 * Defines the data-contract entities that searches return. SearchEntity holds the display name and
 * result type shared by all of them. MusicMartSearchEntity adds master ids and a project id, and
 * ArtistSearchEntity adds site and picture URLs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LORDARIO.Globe.Search
{
    [DataContract]
    public abstract class SearchEntity : ISearchEntity
    {
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string Type { get; set; }
    }

    [DataContract]
    public abstract class MusicMartSearchEntity : SearchEntity
    {
        [DataMember]
        public ICollection<string> MasterIds { get; set; }
        [DataMember]
        public string ProjectId { get; set; }
    }

    [DataContract]
    public class ArtistSearchEntity : SearchEntity
    {
        public ArtistSearchEntity(string displayName, string siteUrl)
        {
            Type = "Artist";
            DisplayName = displayName;
            SiteUrl = siteUrl;
        }

        [DataMember]
        public string SiteUrl { get; set; }

        /// <summary>
        /// The constructor does not set PictureUrl, so it stays null unless assigned.
        /// </summary>
        [DataMember]
        public string PictureUrl { get; set; }
    }
}
