/*
 * Keeps a lazily loaded in-memory list of entities and serves lookups from it. The first ReadItem
 * or ReadList call fills the list through PopulateCache while holding a lock. ReadItem then
 * searches the list by Identifier and falls back to DatabaseCall when nothing matches. Progress
 * and errors go to the logger when one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Search.Patterns
{
    public class CachedConnectorService<T,I> where T : BDCEntity<I>
    {
        private List<T> cache;

        private static Object lockObject = new Object();

        private CachedConnectorParameters<T,I> parameters;

        public CachedConnectorService(CachedConnectorParameters<T,I> parameters)
        {
            this.parameters = parameters;
        }

        public T ReadItem(I identifier)
        {
            LogToOperations("Reading BDC Item: " + typeof(T).ToString() + ", identifier=" + identifier, EventSeverity.Information);
            T value = default(T);

            try
            {
                if (cache == null)
                {
                    LogToOperations(typeof(T).ToString() + " cache is null, reloading cache from database.", EventSeverity.Information);
                    ReadList();
                }

                value = GetFromCache(identifier);

                // Database results are returned but not added to the cache, so each miss calls
                // DatabaseCall again; for example, with identifiers 1 and 2 cached, ReadItem(5)
                // returns DatabaseCall(5) every time.
                if (value == null)
                {
                    LogToOperations("Identifier not found in local cache, getting from database.", EventSeverity.Information);
                    value = GetFromDatabase(identifier, parameters.DatabaseCall);
                }
            }
            catch (Exception)
            {
                // The failure is logged and swallowed, so the caller gets null, the default for
                // the class type T, instead of an exception.
                LogToOperations("Exception occured reading BDC Item: " + typeof(T).ToString() + ", Identifier=" + identifier, EventSeverity.Error);
            }

            return value;
        }

        public IEnumerable<T> ReadList()
        {
            if (cache == null)
            {
                // Double-checked locking: the second null test stops threads that waited on the
                // lock from loading the list again.
                lock (lockObject)
                {
                    try
                    {
                        if (cache == null)
                        {
                            LogToOperations("Getting list of " + typeof(T).ToString(), EventSeverity.Information);
                            var list = new List<T>();
                            parameters.PopulateCache(list);
                            LogToOperations("Loaded " + list.Count + typeof(T).ToString(), EventSeverity.Information);
                            // The list is assigned only once it is fully filled, so readers never
                            // see a partly loaded cache.
                            cache = list;
                        }
                    }
                    catch (Exception)
                    {
                        LogToOperations("Exception occured getting list of " + typeof(T).ToString(), EventSeverity.Error);
                    }
                }
            }

            // Returns an array copy, so callers cannot change the cached list.
            return cache.ToArray();
        }

        private T GetFromCache(I identifier)
        {
            lock (lockObject)
            {
                return cache.Where(a => a.Identifier.Equals(identifier)).FirstOrDefault();
            }
        }

        private T GetFromDatabase(I identifier, Func<I, T> databaseCall)
        {
            return databaseCall(identifier);
        }

        private void LogToOperations(string message, EventSeverity severity)
        {
            if (parameters.Logger != null)
            {
                parameters.Logger.LogToOperations(message, severity);
            }
        }
    }
}
