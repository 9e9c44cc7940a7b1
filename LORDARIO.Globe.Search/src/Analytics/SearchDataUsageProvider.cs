/*
 * Declares the SharePoint usage provider for SearchDataUsageEntry records and follows the media
 * provider's pattern. Local finds the farm instance, Register enables and saves it, and Unregister
 * disables, saves and deletes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Administration;
using System.Data;

namespace LORDARIO.Globe.Search.Analytics
{
    public class SearchDataUsageProvider : SPUsageProvider
    {
        /// <summary>
        /// Six columns, one for each field AnalyticsManager sets on a search entry; SiteId holds a
        /// GUID and the rest are text capped at 256 characters.
        /// </summary>
        private static SPColumnDefinition[] columns = new SPColumnDefinition[]{
            new SPColumnDefinition(SearchUsageConstants.KeywordColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(SearchUsageConstants.UrlColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(SearchUsageConstants.ScopeColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(SearchUsageConstants.SiteIdColumnName, SqlDbType.UniqueIdentifier),
            new SPColumnDefinition(SearchUsageConstants.MethodColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(SearchUsageConstants.LocationColumnName, SqlDbType.NVarChar, 256)
         };

        public static SearchDataUsageProvider Local
        {
            get
            {
                return SPUsageDefinition.GetLocal<SearchDataUsageProvider>();
            }
        }

        /// <summary>
        /// SharePoint's persisted-object store needs a parameterless constructor to rebuild the
        /// provider.
        /// </summary>
        public SearchDataUsageProvider()
        {
        }

        public SearchDataUsageProvider(SPFarm farm)
            : base(farm)
        {
        }

        public override IList<SPColumnDefinition> Columns
        {
            get
            {
                // Returns a new list on each call and leaves the static array unchanged.
                return columns.ToList<SPColumnDefinition>();
            }
        }

        public override string TableName
        {
            get
            {
                return SearchUsageConstants.SearchDataUsageProviderName;
            }
        }

        public override Type UsageEntryType
        {
            get
            {
                return typeof(SearchDataUsageEntry);
            }
        }

        public override string Description
        {
            get
            {
                return SearchUsageConstants.SearchDataUsageProviderDescription;
            }
        }

        public static void Register()
        {
            SearchDataUsageProvider local = Local;
            // A null Local means no provider exists in the farm, and none is created here; a
            // provider that is already enabled is left as it is.
            if (local != null && !local.Enabled)
            {
                local.Enabled = true;
                local.Update();
            }
        }

        public static void Unregister()
        {
            SearchDataUsageProvider local = Local;
            if (local != null && local.Enabled)
            {
                // Unlike the media provider, this one removes no receiver before deletion.
                local.Enabled = false;
                local.Update();
                local.Delete();
            }
        }
    }
}
