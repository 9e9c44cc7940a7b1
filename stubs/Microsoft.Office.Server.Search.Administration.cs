// Stand-in for SharePoint Server 2010's search service (Microsoft.Office.Server.Search.Administration),
// written from this project's calls: the farm's search proxy and its named application proxies,
// each holding the items its crawl found.
using System.Data;
using Microsoft.SharePoint.Administration;

namespace Microsoft.Office.Server.Search.Administration
{
    public class SearchQueryAndSiteSettingsServiceProxy
    {
        private readonly SPServiceApplicationProxyCollection applicationProxies = new SPServiceApplicationProxyCollection();

        public SPServiceApplicationProxyCollection ApplicationProxies
        {
            get { return applicationProxies; }
        }
    }

    public class SearchServiceApplicationProxy : SPServiceApplicationProxy
    {
        private readonly DataTable crawledItems = new DataTable();

        public SearchServiceApplicationProxy(string name)
        {
            Name = name;
            crawledItems.Columns.Add("scope");
        }

        /// <summary>
        /// The crawled items: a "scope" column and a column for each managed property.
        /// </summary>
        public DataTable CrawledItems
        {
            get { return crawledItems; }
        }
    }
}
