/*
 * Checks that a CachedConnectorService answers its first read from the list that PopulateCache
 * fills rather than from DatabaseCall. It also checks that it logs through the given ILogger only
 * at Information severity.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.SharePoint.Common.Logging;
using Microsoft.SharePoint.Administration;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using LORDARIO.Globe.Search.Patterns;

namespace LORDARIO.Globe.Search.Tests
{
	[TestClass]
	public class PatternsCachedConnectorTests
	{
		[TestMethod]
		public void ReadItemFromCacheLogsInformationTest()
		{
			var cached = new PatternsTestEntity { Identifier = 4 };
			var logger = new RecordingLogger();
			// DatabaseCall returns a new entity, so AreSame below can tell a cache hit from a
			// database read.
			var service = new CachedConnectorService<PatternsTestEntity, int>(new CachedConnectorParameters<PatternsTestEntity, int>()
			{
				PopulateCache = entities => entities.Add(cached),
				DatabaseCall = identifier => new PatternsTestEntity { Identifier = identifier },
				Logger = logger
			});

			Assert.AreSame(cached, service.ReadItem(4));
			// Reading, cache null, getting the list and loaded.
			Assert.AreEqual(4, logger.Severities.Count);
			Assert.IsTrue(logger.Severities.All(severity => severity == EventSeverity.Information));
		}
	}

	public class PatternsTestEntity : BDCEntity<int>
	{
	}

	public class RecordingLogger : ILogger
	{
		public readonly List<EventSeverity> Severities = new List<EventSeverity>();

		public void LogToOperations(string message)
		{
			// Failing here means any log written without a severity fails the test.
			Assert.Fail("The copy in LORDARIO.Globe.Search logs every message with its severity.");
		}

		public void LogToOperations(string message, EventSeverity severity)
		{
			Severities.Add(severity);
		}
	}
}
