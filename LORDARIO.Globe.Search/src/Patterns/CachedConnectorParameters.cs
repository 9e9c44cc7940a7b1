/*
 * Configuration passed to CachedConnectorService. It holds a callback that fills the whole cache
 * list, a lookup that fetches one item by identifier on cache misses, and an optional logger.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.SharePoint.Common.Logging;

namespace LORDARIO.Globe.Search.Patterns
{
    public class CachedConnectorParameters<T,I> where T : BDCEntity<I>
    {
        /// <summary>
        /// Receives an empty list and must add every item to it.
        /// </summary>
        private Action<List<T>> populateCache;

        private Func<I, T> databaseCall;

        private ILogger logger;

        public Action<List<T>> PopulateCache
        {
            get { return populateCache;}
            set { populateCache = value;}
        }

        public Func<I, T> DatabaseCall
        {
            get { return databaseCall; }
            set { databaseCall = value; }
        }

        public ILogger Logger
        {
            get { return logger; }
            set { logger = value; }
        }
    }
}
