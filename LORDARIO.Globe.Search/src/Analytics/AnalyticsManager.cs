/*
 * Writes custom usage entries to the local SharePoint usage log. One overload records a search
 * query and the other records a media item action. Each builds an entry object and stamps it with
 * the current site's ID from SPContext.Current. It then hands the entry to
 * SPUsageManager.Local.LogUsage, and when no local usage manager exists the call does nothing.
 */
using System;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint;
using LORDARIO.Globe.Common;

namespace LORDARIO.Globe.Search.Analytics
{
    public static class AnalyticsManager
    {
        /// <summary>
        /// Search overload: the location comes from the current user, not from the caller.
        /// </summary>
        public static void UpdateAnalytics(string keyword, string url, string scope, string method)
        {
            SPUsageManager logcurrent = SPUsageManager.Local;
            if (logcurrent != null)
            {
                // Stays "Unknown" unless there is a current user with regional settings (an
                // anonymous visitor has none).
                string countryId = "Unknown";
                if (SPContext.Current.Web.CurrentUser != null && SPContext.Current.Web.CurrentUser.RegionalSettings != null)
                {
                    countryId = SPUserHelper.GetUserCountry();
                }

                // SearchDataUsageProvider names SearchDataUsageEntry as its UsageEntryType, so
                // that provider's column list describes these fields.
                var searchUsageEntry = new SearchDataUsageEntry
                {
                    Keyword = keyword,
                    Url = url,
                    Scope = scope,
                    SiteId = SPContext.Current.Web.Site.ID,
                    Method = method,
                    Location = countryId
                };

                logcurrent.LogUsage(searchUsageEntry);
            }
        }

        /// <summary>
        /// Media overload: the caller supplies the user ID and country, so no user lookup or
        /// request-user check happens here, unlike the search overload.
        /// </summary>
        public static void UpdateAnalytics(string keyword, string source, string title,
            string artist, string version, string upc, string isrc, string productId, string sessionId,
            string userId, string countryId, MediaItemAction action)
        {
            SPUsageManager logcurrent = SPUsageManager.Local;
            if (logcurrent != null)
            {

                var mediaDataUsageEntry = new MediaDataUsageEntry()
                {
                    Keyword = keyword,
                    MediaTitle = title,
                    MediaSource = source, 
                    MediaArtist = artist,
                    MediaVersionTitle = version,
                    MediaStreamingUPC = upc,
                    MediaISRC = isrc,
                    MediaProductId = productId,
                    SessionId = sessionId,
                    UserId = userId,
                    CountryId=countryId,
                    Action = action,
                    SiteId = SPContext.Current.Web.Site.ID
                };

                logcurrent.LogUsage(mediaDataUsageEntry);
            }
        }
    }
}
