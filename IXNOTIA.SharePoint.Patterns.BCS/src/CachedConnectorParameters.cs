/*
 * Holds what a cached connector uses: a callback filling a list with all entities, one fetching a
 * single entity by identifier, and an optional logger.
 */
using System;
using System.Collections.Generic;

namespace IXNOTIA.SharePoint.Patterns.BCS
{
    using Microsoft.Practices.SharePoint.Common.Logging;

    public class CachedConnectorParameters<TBDCEntity, TIdentifier>
        where TBDCEntity : BDCEntity<TIdentifier>
    {
        public Action<List<TBDCEntity>> PopulateCache { get; set; }

        public Func<TIdentifier, TBDCEntity> DatabaseCall { get; set; }

        public ILogger Logger { get; set; }
    }
}
