/*
 * Column names, table name and description for SearchDataUsageProvider; the media provider's
 * schema also reuses the keyword and site ID names.
 */
using System.Linq;

namespace LORDARIO.Globe.Search.Analytics
{
    public static class SearchUsageConstants
    {
        public const string KeywordColumnName = "Keyword";
        public const string UrlColumnName = "Url";
        public const string ScopeColumnName = "Scope";
        public const string SiteIdColumnName = "SiteId";
        public const string MethodColumnName = "Method";
        public const string LocationColumnName = "Location";
        public const string SearchDataUsageProviderName = "SearchDataUsageProvider";
        public const string SearchDataUsageProviderDescription = "Captures usage information from custom search solution.";

    }
}
