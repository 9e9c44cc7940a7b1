/*
 * Checks the artist, catalogue and people searches against crawled items. Crawl gives each test a
 * fresh search application and returns its item table. The test then adds rows whose first value
 * is the scope, followed by values in the order the properties were passed. Each test runs one
 * query and compares its grouped results.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using Microsoft.Office.Server.Search.Administration;
using Microsoft.Office.Server.UserProfiles;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace LORDARIO.Globe.Search.Tests
{
	[TestClass]
	public class SearchQueryTests
	{
		[TestMethod]
		public void ArtistSearchTest()
		{
			var items = Crawl("ArtistName", "ArtistSiteUrl");
			// Values fill columns by position: the scope column first, then ArtistName and
			// ArtistSiteUrl.
			items.Rows.Add("artists", "Adele Adkins", "http://globe/artists/adele");
			items.Rows.Add("artists", "Ben Adams", "http://globe/artists/ben");
			// "Sade" contains "ad" only inside a word, and "Adam Ant" is in the catalogue scope,
			// so only the first two rows are expected to match.
			items.Rows.Add("artists", "Sade", "http://globe/artists/sade");
			items.Rows.Add("catalogue", "Adam Ant", "http://globe/artists/adam");

			// The mixed-case keyword checks that matching ignores case. "Ben Adams" matches on its
			// second word.
			var results = new ArtistSearchQuery("aD").GetSearchResults("artists").ToList();

			Assert.AreEqual(2, results.Count);
			Assert.IsTrue(results.All(result => result.Type == "Artist" && result.Results.Count == 1));
			var ben = results[1].Results.Single();
			Assert.AreEqual("Ben Adams", ben.DisplayName);
			Assert.AreEqual("http://globe/artists/ben", ben.SiteUrl);
			Assert.AreEqual("Adele Adkins", results[0].Results.Single().DisplayName);
		}

		[TestMethod]
		public void CatalogueSearchTest()
		{
			var items = Crawl("ArtistName", "MasterID", "ProductTitle", "ProductGroup", "ProjectID");
			// An artist row with no product title or group; the test expects it back as an Artist
			// result.
			items.Rows.Add("catalogue", "Queen", "M1", null, null, "P1");
			items.Rows.Add("catalogue", "Various Artists", "M2", "Queen of the Night", "Album", "P2");
			// This row matches "que" too, but only results from P1 and P2 are expected.
			items.Rows.Add("catalogue", "Queen", "M3", "Innuendo", "Single", "P3");
			items.Rows.Add("catalogue", "Kings", "M4", "Royal", "Album", "P4");

			var results = new MusicMartSearchQuery("que", "RelevantResults", 2, string.Empty).GetSearchResults("catalogue").ToList();

			Assert.AreEqual(2, results.Count);
			Assert.AreEqual("Artist", results[0].Type);
			var artist = (MusicMartArtistSearchEntity)results[0].Results.Single();
			Assert.AreEqual("Queen", artist.DisplayName);
			Assert.AreEqual("Album", results[1].Type);
			var product = (MusicMartProductSearchEntity)results[1].Results.Single();
			Assert.AreEqual("Queen of the Night", product.DisplayName);
			// The product matched on its title, not on its artist, which is "Various Artists".
			Assert.AreEqual("Various Artists", product.ArtistName);
			CollectionAssert.AreEqual(new[] { "M2" }, product.MasterIds.ToArray());
			Assert.AreEqual("P2", product.ProjectId);
		}

		[TestMethod]
		public void PeopleSearchTest()
		{
			var items = Crawl("FirstName", "LastName", "PreferredName", "PictureURL", "AccountName");
			items.Rows.Add("people", "John", "Smith", "John Smith", "http://globe/pictures/jsmith.jpg", "globe\\jsmith");
			items.Rows.Add("people", "Joan", "Smithers", "Joan Smithers", "http://globe/pictures/joan.jpg", "globe\\joan");
			items.Rows.Add("people", "John", "Doe", "John Doe", "http://globe/pictures/jdoe.jpg", "globe\\jdoe");
			items.Rows.Add("people", "Sam", "Jones", "Sam Jones", "http://globe/pictures/sam.jpg", "globe\\sam");
			// Only jsmith gets a profile, so only John Smith is expected to get a profile URL as
			// SiteUrl.
			new UserProfileManager(SPServiceContext.Current).CreateUserProfile("globe\\jsmith", new Uri("http://my.globe/person.aspx?user=jsmith"));

			// Both words must start a word of the person's properties. John Doe has no "sm", and
			// Sam Jones has "jo" but no word starting with "sm".
			var results = new PersonSearchQuery("jo sm").GetSearchResults("people").ToList();

			Assert.AreEqual(2, results.Count);
			Assert.IsTrue(results.All(result => result.Type == "Person"));
			var john = results[0].Results.Single();
			Assert.AreEqual("John Smith", john.DisplayName);
			Assert.AreEqual("http://globe/pictures/jsmith.jpg", john.PictureUrl);
			Assert.AreEqual("http://my.globe/person.aspx?user=jsmith", john.SiteUrl);
			// Joan Smithers has no profile, and her SiteUrl is expected to be empty rather than an
			// exception.
			Assert.AreEqual(string.Empty, results[1].Results.Single().SiteUrl);
		}

		[TestMethod]
		public void KeywordWithApostropheTest()
		{
			var items = Crawl("ArtistName", "ArtistSiteUrl");
			items.Rows.Add("artists", "Tara O'Neil", "http://globe/artists/tara");
			items.Rows.Add("artists", "Oneida", "http://globe/artists/oneida");

			// The apostrophe has to survive being quoted inside the query text. "Oneida" shares
			// the letters but not the apostrophe, so only Tara O'Neil is expected.
			var results = new ArtistSearchQuery("O'Neil").GetSearchResults("artists").ToList();

			Assert.AreEqual("Tara O'Neil", results.Single().Results.Single().DisplayName);
		}

		[TestMethod]
		[ExpectedException(typeof(ArgumentException))]
		public void UnknownResultTypeTest()
		{
			// A result type name other than RelevantResults is expected to make the constructor
			// throw.
			new PersonSearchQuery("jo", "BestResults", 5, string.Empty);
		}

		/// <summary>
		/// Gives the farm a new search application under the configured name, whose crawled items
		/// have these managed properties beside the scope.
		/// </summary>
		private static DataTable Crawl(params string[] properties)
		{
			// SPFarm.Local is shared by every test, so an existing search proxy is reused rather
			// than added a second time.
			var searchProxy = SPFarm.Local.ServiceProxies.GetValue<SearchQueryAndSiteSettingsServiceProxy>();
			if (searchProxy == null)
			{
				searchProxy = new SearchQueryAndSiteSettingsServiceProxy();
				SPFarm.Local.ServiceProxies.Add(searchProxy);
			}
			var applicationProxy = new SearchServiceApplicationProxy(ConfigurationManager.AppSettings["SearchServiceAppName"]);
			// Dropping the previous test's application keeps its crawled rows out of this test's
			// results.
			searchProxy.ApplicationProxies.Clear();
			searchProxy.ApplicationProxies.Add(applicationProxy);
			foreach (var property in properties)
			{
				applicationProxy.CrawledItems.Columns.Add(property);
			}
			return applicationProxy.CrawledItems;
		}
	}
}
