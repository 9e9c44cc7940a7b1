/*
 * Serves BCS entity reads from an in-memory list loaded once through the PopulateCache callback,
 * falling back to the DatabaseCall callback for single items the list lacks; items fetched that
 * way are not added to it. ReadItem loads the list through ReadList on first use and then scans
 * it. Loading uses a double-checked lock on a static object, and failures are logged and turned
 * into an empty or default result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNOTIA.SharePoint.Patterns.BCS
{
    /// <summary>
    /// A caching behavior for the BCS connector
    /// </summary>
    public class CachedConnectorService<BCSEntity, TIdentifier> 
        where BCSEntity : BDCEntity<TIdentifier>
    {
        /// <summary>
        /// Static in a generic class, so one lock is shared by every instance with the same entity
        /// and identifier types.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// The cache
        /// </summary>
        private List<BCSEntity> cache;

        private CachedConnectorParameters<BCSEntity, TIdentifier> parameters;

        public CachedConnectorService(CachedConnectorParameters<BCSEntity, TIdentifier> parameters)
        {
            this.parameters = parameters;
        }
        /// <summary>
        /// Returns an individual BDC Entity item by checking the local cache, then the remote 
        /// </summary>
        /// <param name="identifier">The Identifier of the BDC item to retrieve.</param>
        public BCSEntity ReadItem(TIdentifier identifier)
        {
            LogToOperations("Reading BDC Item: " + typeof(BCSEntity).ToString() + ", identifier=" + identifier);
            BCSEntity item = default(BCSEntity);
            try
            {
                if (this.cache == null)
                {
                    LogToOperations(typeof(BCSEntity).ToString() + " cache is null, reloading cache from database.");
                    this.ReadList();
                }
                item = this.GetFromCache(identifier);
                // A miss, for example identifier 7 absent from a loaded list of ids 1 to 5, falls
                // through to the database call.
                if (item == null)
                {
                    LogToOperations("Identifier not found in local cache, getting from database.");
                    item = this.GetFromDatabase(identifier, this.parameters.DatabaseCall);
                }
            }
            catch (Exception)
            {
                // Any exception, including one from either callback, ends here, and item keeps its
                // current value, which is null or default.
                LogToOperations("Exception occured reading BDC Item: " + typeof(BCSEntity).ToString() + ", Identifier=" + identifier);
            }
            return item;
        }

        /// <summary>
        /// Reads all items
        /// </summary>
        public IEnumerable<BCSEntity> ReadList()
        {
            if (this.cache == null)
            {
                lock (lockObject)
                {
                    try
                    {
                        // Checked again inside the lock because another thread may have loaded the
                        // list while this one waited.
                        if (this.cache == null)
                        {
                            LogToOperations("Getting list of " + typeof(BCSEntity).ToString());
                            List<BCSEntity> result = new List<BCSEntity>();
                            // The callback fills a fresh local list that is published only on
                            // success, so a throwing callback leaves the cache null and the next
                            // call retries.
                            this.parameters.PopulateCache(result);
                            LogToOperations("Loaded " + result.Count + typeof(BCSEntity).ToString());
                            this.cache = result;
                        }
                    }
                    catch (Exception)
                    {
                        LogToOperations("Exception occured getting list of " + typeof(BCSEntity).ToString());
                    }
                }
            }
            // ToArray hands back a copy, so callers cannot alter the cached list; an empty array
            // stands in when loading failed.
            return this.cache == null ? new BCSEntity[0] : this.cache.ToArray();
        }

        /// <summary>
        /// Gets the data from cache.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns>The object</returns>
        private BCSEntity GetFromCache(TIdentifier identifier)
        {
            lock (lockObject)
            {
                // Linear scan under the shared lock; with duplicate identifiers the first in load
                // order wins.
                return this.cache.Where(item => item.Identifier.Equals(identifier)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the data from database.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="databaseCall">The get database result.</param>
        /// <returns>The object</returns>
        private BCSEntity GetFromDatabase(TIdentifier identifier, Func<TIdentifier, BCSEntity> databaseCall)
        {
            return databaseCall(identifier);
        }

        private void LogToOperations(string message)
        {
            if (this.parameters.Logger != null)
            {
                this.parameters.Logger.LogToOperations(message);
            }
        }
    }
}
