/*
 * Checks the analytics path from each update call to where its data lands. Each test starts from a
 * current context with a US-locale user and empty usage tables, then activates the analytics
 * feature. Search updates are expected as rows in the usage table named after the search provider.
 * A media update is expected as one row in the media usage table plus one row in the Globe
 * database's MediaUsage table. After deactivation, neither kind of update may leave a table
 * behind.
 */
using System;
using System.Data;
using LORDARIO.Globe.DataAccess;
using LORDARIO.Globe.Search.Analytics;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Npgsql;

namespace LORDARIO.Globe.Search.Tests
{
	[TestClass]
	public class AnalyticsTests
	{
		private static readonly Guid SiteId = new Guid("6a1c4e0b-2f7d-4c55-9a43-3d1f0c2b8e71");

		/// <summary>
		/// An instance field, and MSTest makes a new instance for each test, so a test that clears
		/// RegionalSettings does not affect the next one. LCID 1033 gives the region "US", the last
		/// value expected in the first search row.
		/// </summary>
		private readonly SPUser user = new SPUser { LoginName = "globe\\tester", RegionalSettings = new SPRegionalSettings { LocaleId = 1033 } };

		[TestInitialize]
		public void ActivateFeature()
		{
			SPContext.Current = new SPContext { Web = new SPWeb { CurrentUser = user, Site = new SPSite { ID = SiteId } } };
			// Clearing the tables makes the row and table counts below start at zero even though
			// SPUsageManager.Local outlives each test.
			SPUsageManager.Local.UsageTables.Tables.Clear();
			new AnalyticsFeatureReceiver().FeatureActivated(new SPFeatureReceiverProperties());
		}

		[TestMethod]
		public void SearchUsageTest()
		{
			AnalyticsManager.UpdateAnalytics("queen", "http://globe/search", "catalogue", "GET");
			// Without regional settings the country cannot be read, and the second row's location
			// is expected to be "Unknown".
			user.RegionalSettings = null;
			AnalyticsManager.UpdateAnalytics("adele", "http://globe/search", "artists", "POST");
			// Removing the user itself is expected to give "Unknown" as well.
			SPContext.Current.Web.CurrentUser = null;
			AnalyticsManager.UpdateAnalytics("abba", "http://globe/search", "artists", "GET");

			var rows = SearchUsageRows();
			Assert.AreEqual(3, rows.Count);
			// Expected column order: keyword, URL, scope, site id, HTTP method, country.
			CollectionAssert.AreEqual(new object[] { "queen", "http://globe/search", "catalogue", SiteId, "GET", "US" }, rows[0].ItemArray);
			Assert.AreEqual("Unknown", rows[1][SearchUsageConstants.LocationColumnName]);
			Assert.AreEqual("Unknown", rows[2][SearchUsageConstants.LocationColumnName]);
		}

		[TestMethod]
		public void MediaUsageTest()
		{
			var sessionId = Guid.NewGuid().ToString();
			// The stored timestamp must fall between these two readings. The one millisecond of
			// slack on each side absorbs rounding when the database stores the time.
			var before = DateTime.UtcNow;
			UpdateMediaAnalytics(sessionId);
			var after = DateTime.UtcNow;

			Assert.AreEqual(1, SPUsageManager.Local.UsageTables.Tables[MediaUsageConstants.MediaDataUsageProviderName].Rows.Count);
			using (var connection = new NpgsqlConnection(DatabaseManager.EFConnectionString))
			using (var command = new NpgsqlCommand("SELECT \"user\", Timestamp, Keyword, MediaAction, MediaArtist, MediaISRC, MediaProductID, MediaTitle, MediaVersionTitle FROM MediaUsage WHERE SessionId = $1", connection))
			{
				connection.Open();
				// The session id is a fresh Guid, so only this run's row is found even though
				// database rows persist between runs; the Read that must be false below proves
				// there is exactly one.
				command.Parameters.Add(new NpgsqlParameter { Value = sessionId });
				using (var reader = command.ExecuteReader())
				{
					Assert.IsTrue(reader.Read());
					var timestamp = reader.GetDateTime(1);
					Assert.IsTrue(before.AddMilliseconds(-1) <= timestamp && timestamp <= after.AddMilliseconds(1));
					CollectionAssert.AreEqual(new object[] { "globe\\tester", "queen", "Start", "Queen", "GBUM71029604", "P2", "Bohemian Rhapsody", "Remastered 2011" },
						new object[] { reader[0], reader[2], reader[3], reader[4], reader[5], reader[6], reader[7], reader[8] });
					Assert.IsFalse(reader.Read());
				}
			}
		}

		[TestMethod]
		public void FeatureDeactivatingTest()
		{
			new AnalyticsFeatureReceiver().FeatureDeactivating(new SPFeatureReceiverProperties());

			Assert.IsNull(SearchDataUsageProvider.Local);
			Assert.IsNull(MediaDataUsageProvider.Local);
			AnalyticsManager.UpdateAnalytics("queen", "http://globe/search", "catalogue", "GET");
			UpdateMediaAnalytics(Guid.NewGuid().ToString());
			// Tables were cleared before activation, so a count of 0 shows that neither update
			// created a usage table after deactivation.
			Assert.AreEqual(0, SPUsageManager.Local.UsageTables.Tables.Count);
		}

		private static void UpdateMediaAnalytics(string sessionId)
		{
			AnalyticsManager.UpdateAnalytics("queen", "catalogue", "Bohemian Rhapsody", "Queen", "Remastered 2011", "00602527", "GBUM71029604",
				"P2", sessionId, "globe\\tester", "GB", MediaItemAction.Start);
		}

		private static DataRowCollection SearchUsageRows()
		{
			return SPUsageManager.Local.UsageTables.Tables[SearchUsageConstants.SearchDataUsageProviderName].Rows;
		}
	}
}
