/*
 * Product entry in MusicMart search results that adds the artist name to the shared fields. Unlike
 * the artist entity, its Type is whatever the caller passes, and MusicMartSearchQuery takes it
 * from the ProductGroup column.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LORDARIO.Globe.Search
{
    [DataContract]
    public class MusicMartProductSearchEntity : MusicMartSearchEntity
    {
        public MusicMartProductSearchEntity(string displayName, string artistName, ICollection<string> masterIds, string projectId, string type)
        {
            DisplayName = displayName;
            MasterIds = masterIds;
            ProjectId = projectId;
            Type = type;
            ArtistName = artistName;
        }

        [DataMember]
        public string ArtistName { get; set; } 
    }
}
