/*
 * A search result for a person, tagged with the type "Person" and carrying site and picture URLs.
 */
using System;
using System.Runtime.Serialization;

namespace LORDARIO.Globe.Search
{
    [DataContract]
    public class PersonSearchEntity : SearchEntity
    {
        private string siteUrl;

        private string pictureUrl;

        public PersonSearchEntity(string displayName, string siteUrl, string pictureUrl)
        {
            Type = "Person";
            DisplayName = displayName;
            SiteUrl = siteUrl;
            PictureUrl = pictureUrl;
        }

        /// <summary>
        /// DataMember marks this property, and PictureUrl below, for DataContractSerializer output.
        /// </summary>
        [DataMember]
        public string SiteUrl
        {
            get { return siteUrl; }
            set { siteUrl = value; }
        }

        [DataMember]
        public string PictureUrl
        {
            get { return pictureUrl; }
            set { pictureUrl = value; }
        }
    }
}
