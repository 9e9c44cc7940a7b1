/*
 * Runs the search and analytics code against in-memory SharePoint classes. FillFarm first fills
 * the farm with crawled items, user profiles and a current user, and then the analytics feature is
 * activated. Each search prints its results and logs a search usage event, and the first catalogue
 * hit is logged as a media Load event. After that every usage table is printed, and a cached
 * connector reads one track id that PopulateCache adds and one it does not.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using IXNOTIA.SharePoint.Patterns.BCS;
using LORDARIO.Globe.Common;
using LORDARIO.Globe.Search;
using LORDARIO.Globe.Search.Analytics;
using Microsoft.Office.Server.Search.Administration;
using Microsoft.Office.Server.UserProfiles;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Example
{
    /// <summary>
    /// Does the farm's part in the SharePoint stand-in, then runs each job for the keyword given.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Without an argument the keyword is "jo", which matches John Legend, Joss Stone, The
            // Joshua Tree, Joan Smith and John Doe in the filled data.
            var keyword = args.Length > 0 ? args[0] : "jo";
            // Must come first: it sets SPContext.Current, which the feature activation, the
            // analytics updates and GetUserCountry all read.
            FillFarm();
            new AnalyticsFeatureReceiver().FeatureActivated(new SPFeatureReceiverProperties());

            Print("Artist search", new ArtistSearchQuery(keyword).GetSearchResults("artists"), artist => artist.SiteUrl);
            AnalyticsManager.UpdateAnalytics(keyword, "http://globe/search/artists", "artists", "GET");
            // Kept because its first hit is reused for the media event below.
            var catalogue = new MusicMartSearchQuery(keyword).GetSearchResults("catalogue");
            Print("Catalogue search", catalogue, item => string.Join(",", item.MasterIds) + ", project " + item.ProjectId
                + (item is MusicMartProductSearchEntity ? ", by " + ((MusicMartProductSearchEntity)item).ArtistName : string.Empty));
            AnalyticsManager.UpdateAnalytics(keyword, "http://globe/search/catalogue", "catalogue", "GET");
            Print("People search", new PersonSearchQuery(keyword).GetSearchResults("people"), person => person.SiteUrl + ", picture " + person.PictureUrl);
            AnalyticsManager.UpdateAnalytics(keyword, "http://globe/search/people", "people", "GET");

            // Takes the first result across all groups. It is null when the catalogue search found
            // nothing, and then no media event is logged.
            var first = catalogue.SelectMany(group => group.Results).FirstOrDefault();
            if (first != null)
            {
                var product = first as MusicMartProductSearchEntity;
                // Going by the argument order the analytics test checks, the first master id fills
                // the ISRC position and the project id the product id. An artist hit uses its own
                // name as the artist. MasterIds needs at least one entry here.
                AnalyticsManager.UpdateAnalytics(keyword, "catalogue", first.DisplayName, product != null ? product.ArtistName : first.DisplayName,
                    string.Empty, string.Empty, first.MasterIds.First(), first.ProjectId, Guid.NewGuid().ToString(),
                    SPContext.Current.Web.CurrentUser.LoginName, SPUserHelper.GetUserCountry(), MediaItemAction.Load);
            }
            // Lists every usage table the activated providers created, with each row's values
            // joined by " | ".
            foreach (DataTable table in SPUsageManager.Local.UsageTables.Tables)
            {
                Console.WriteLine("Usage table " + table.TableName + ":");
                foreach (DataRow row in table.Rows)
                {
                    Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
                }
            }

            var tracks = new CachedConnectorService<Track, int>(new CachedConnectorParameters<Track, int>
            {
                PopulateCache = list => list.AddRange(Enumerable.Range(1, 3).Select(id => new Track { Identifier = id, Title = "Cached track " + id })),
                DatabaseCall = id => new Track { Identifier = id, Title = "Track " + id + " from the database" }
            });
            // Id 2 is among the ids PopulateCache adds and 9 is not, so the printed titles show
            // which reads the cache answered.
            foreach (var id in new[] { 2, 9 })
            {
                Console.WriteLine("Cached connector, item " + id + ": " + tracks.ReadItem(id).Title);
            }
        }

        /// <summary>
        /// The search application with crawled artists, catalogue and people, two user profiles and
        /// a request by a user in the United Kingdom.
        /// </summary>
        private static void FillFarm()
        {
            var searchProxy = new SearchQueryAndSiteSettingsServiceProxy();
            var application = new SearchServiceApplicationProxy(ConfigurationManager.AppSettings["SearchServiceAppName"]);
            searchProxy.ApplicationProxies.Add(application);
            SPFarm.Local.ServiceProxies.Add(searchProxy);
            var items = application.CrawledItems;
            // Rows are added by position after the scope column. Artist rows fill only the first
            // two properties, catalogue rows put null in ArtistSiteUrl, and people rows leave the
            // six artist and catalogue columns null.
            foreach (var property in new[] { "ArtistName", "ArtistSiteUrl", "MasterID", "ProductTitle", "ProductGroup", "ProjectID",
                "FirstName", "LastName", "PreferredName", "PictureURL", "AccountName" })
            {
                items.Columns.Add(property);
            }
            items.Rows.Add("artists", "John Legend", "http://globe/artists/john-legend");
            items.Rows.Add("artists", "Joss Stone", "http://globe/artists/joss-stone");
            items.Rows.Add("artists", "Adele", "http://globe/artists/adele");
            // No product title or group, like the artist-only row the catalogue test expects back
            // as an Artist result.
            items.Rows.Add("catalogue", "John Legend", null, "M100", null, null, "P100");
            items.Rows.Add("catalogue", "U2", null, "M200", "The Joshua Tree", "Album", "P200");
            items.Rows.Add("catalogue", "Joss Stone", null, "M300", "Mind Body & Soul", "Album", "P300");
            items.Rows.Add("catalogue", "Adele", null, "M400", "Someone Like You", "Single", "P400");
            items.Rows.Add("people", null, null, null, null, null, null, "Joan", "Smith", "Joan Smith", "http://globe/pictures/joan.jpg", "globe\\joan");
            items.Rows.Add("people", null, null, null, null, null, null, "John", "Doe", "John Doe", "http://globe/pictures/john.jpg", "globe\\john");
            items.Rows.Add("people", null, null, null, null, null, null, "Ann", "Lee", "Ann Lee", "http://globe/pictures/ann.jpg", "globe\\ann");

            var profiles = new UserProfileManager(SPServiceContext.Current);
            // Joan and Ann get profiles but John does not, so John Doe's SiteUrl is expected to
            // print empty.
            profiles.CreateUserProfile("globe\\joan", new Uri("http://my.globe/person.aspx?user=joan"));
            profiles.CreateUserProfile("globe\\ann", new Uri("http://my.globe/person.aspx?user=ann"));

            // LCID 2057 gives the region "GB", the country sent with the media event.
            var user = new SPUser { LoginName = "globe\\joan", RegionalSettings = new SPRegionalSettings { LocaleId = 2057 } };
            SPContext.Current = new SPContext { Web = new SPWeb { CurrentUser = user, Site = new SPSite { ID = new Guid("0b6f3a52-8d0e-4f1c-9a7b-5e2d4c3f1a90") } } };
        }

        /// <summary>
        /// Prints each result as its group's Type, its DisplayName and whatever details returns for
        /// it.
        /// </summary>
        private static void Print<T>(string title, ICollection<ISearchResults<T>> results, Func<T, string> details) where T : ISearchEntity
        {
            Console.WriteLine(title + ":");
            foreach (var group in results)
            {
                foreach (var item in group.Results)
                {
                    Console.WriteLine("  " + group.Type + ": " + item.DisplayName + " (" + details(item) + ")");
                }
            }
        }

        /// <summary>
        /// A minimal BDC entity, with Title only to make cache hits and database reads visible in
        /// the output.
        /// </summary>
        private class Track : BDCEntity<int>
        {
            public string Title { get; set; }
        }
    }
}
