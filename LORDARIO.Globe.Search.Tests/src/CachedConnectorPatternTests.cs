/*
 * Unit tests for a generic cached connector service. Each test builds the service from parameters
 * holding two fakes: a database delegate that returns one stub item, and a cache-fill delegate
 * that adds items with ids 1 to 10. The tests then check ReadItem and ReadList results, using
 * TestValue to tell cached items apart from database stubs.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using IXNOTIA.SharePoint.Patterns.BCS;
using System.Collections.Generic;

namespace LORDARIO.Globe.Search.Tests
{
	[TestClass]
	public class CachedConnectorPatternTests
	{
		[TestMethod]
		public void ReadItemTest()
		{
			// Id 4 is in the 1 to 10 range that the cache fill adds, so the expected text is the
			// cached one.
			int testId = 4;

			var entity = GetServiceInstance().ReadItem(testId);

			Assert.AreEqual(entity.Identifier, testId);
			Assert.AreEqual("This is a fake entity with id " + testId, entity.TestValue);
		}

		[TestMethod]
		public void ReadListTest()
		{		
			var entities = GetServiceInstance().ReadList();

			//Fake includes 10 entities.
			Assert.AreEqual(entities.Count(), 10);
		}

		[TestMethod]
		public void ReadItemNotInCacheTest()
		{
			// 42 is outside ids 1 to 10, so the assertions expect the fixed text from the database
			// delegate.
			var entity = GetServiceInstance().ReadItem(42);

			Assert.AreEqual(42, entity.Identifier);
			Assert.AreEqual("Fake entity to stub database call.", entity.TestValue);
		}

		[TestMethod]
		public void FailedPopulateCacheTest()
		{
			// Counts fill attempts. The post-increment makes attempts 0 and 1 throw, and the third
			// fills the cache.
			int calls = 0;
			var populate = GetPopulateCacheDelegate();
			var service = new CachedConnectorService<TestBDCEntity, int>(new CachedConnectorParameters<TestBDCEntity, int>()
			{
				DatabaseCall = GetDatabaseDelegate(),
				PopulateCache = entities =>
				{
					if (calls++ < 2)
					{
						throw new InvalidOperationException("The database is down.");
					}
					populate(entities);
				}
			});

			// The assertions expect each of these calls to try one fill. The first two fail,
			// giving an empty list and a null item, and the third returns all 10.
			Assert.AreEqual(0, service.ReadList().Count());
			Assert.IsNull(service.ReadItem(4));
			Assert.AreEqual(10, service.ReadList().Count());
		}

		private CachedConnectorService<TestBDCEntity, int> GetServiceInstance()
		{
			var serviceParams = new CachedConnectorParameters<TestBDCEntity, int>()
			{
				DatabaseCall = GetDatabaseDelegate(),
				PopulateCache = GetPopulateCacheDelegate(),
				Logger = null
			};

			return new CachedConnectorService<TestBDCEntity, int>(serviceParams);
		}

		#region Fake Database call / Cache population routine

		private Func<int, TestBDCEntity> GetDatabaseDelegate()
		{
			return identifier =>
			{
				return new TestBDCEntity
				{
					Identifier = identifier,
					TestValue = "Fake entity to stub database call."
				};
			};
		}

		private Action<List<TestBDCEntity>> GetPopulateCacheDelegate()
		{
			return entities =>
			{
				foreach (int id in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 })
				{
					entities.Add(GetTestEntity(id));
				}
			};
		}

		private TestBDCEntity GetTestEntity(int identifier)
		{
			return new TestBDCEntity
			{
				Identifier = identifier,
				TestValue = "This is a fake entity with id " + identifier
			};
		}

		#endregion		
	}

	/// <summary>
	/// TestValue shows which delegate produced an item.
	/// </summary>
	public class TestBDCEntity : BDCEntity<int>
	{
		#region Mock fields, replacement for DB queries

		public string TestValue { get; set; }

		#endregion
	}
}
