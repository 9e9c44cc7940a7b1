/*
 * Names shared by the media usage provider and its entries: column names for the usage table, plus
 * the provider's table name and description.
 */
using System.Linq;

namespace LORDARIO.Globe.Search.Analytics
{
    public static class MediaUsageConstants
    {
        public const string MediaTitleColumnName = "MediaTitle";
        public const string MediaArtistColumnName = "MediaArtist";
        public const string MediaVersionTitleColumnName = "MediaVersionTitle";
        public const string MediaStreamingUPCColumnName = "MediaStreamingUPC";
        public const string MediaISRCColumnName = "MediaISRC";
        public const string MediaProductIdColumnName = "MediaProductId";
        public const string MediaSessionIdColumnName = "MediaSessionId";
        public const string MediaActionColumnName = "MediaAction";
        public const string MediaSourceColumnName = "MediaSource";
        public const string MediaUserIdColumnName = "MediaUserId";
        public const string MediaUserCountryIdColumnName = "MediaUserCountry";
        /// <summary>
        /// Returned as the provider's TableName, so it also names the usage table; the next
        /// constant is returned as its Description.
        /// </summary>
        public const string MediaDataUsageProviderName = "MediaDataUsageProvider";
        public const string MediaDataUsageProviderDescription = "Captures usage information from media search results.";
    }
}
