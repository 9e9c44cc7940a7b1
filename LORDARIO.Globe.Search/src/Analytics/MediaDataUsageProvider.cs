/*
 * Describes the SharePoint usage provider that stores MediaDataUsageEntry records in its own usage
 * table. The overridden properties give SharePoint the table name, entry type, description and
 * column layout. The static Local property finds the farm's instance. Register switches that
 * instance on, and Unregister detaches its receiver, switches it off and deletes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Administration;
using System.Data;

namespace LORDARIO.Globe.Search.Analytics
{
    public class MediaDataUsageProvider : SPUsageProvider
    {
         /// <summary>
         /// Shared schema for the usage table, with names taken from SearchUsageConstants and
         /// MediaUsageConstants; text columns are capped at 256 characters.
         /// </summary>
         private static SPColumnDefinition[] columns = new SPColumnDefinition[]{
            new SPColumnDefinition(SearchUsageConstants.KeywordColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(SearchUsageConstants.SiteIdColumnName, SqlDbType.UniqueIdentifier),
            new SPColumnDefinition(MediaUsageConstants.MediaTitleColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(MediaUsageConstants.MediaVersionTitleColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(MediaUsageConstants.MediaArtistColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(MediaUsageConstants.MediaISRCColumnName, SqlDbType.NVarChar, 256), 
            new SPColumnDefinition(MediaUsageConstants.MediaProductIdColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(MediaUsageConstants.MediaStreamingUPCColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(MediaUsageConstants.MediaSessionIdColumnName, SqlDbType.NVarChar, 256),
            new SPColumnDefinition(MediaUsageConstants.MediaActionColumnName, SqlDbType.NVarChar, 256)
        };

        public static MediaDataUsageProvider Local
        {
            get
            {
                // Returns the instance registered in the local farm; Register and Unregister treat
                // a null result as nothing to do.
                return SPUsageDefinition.GetLocal<MediaDataUsageProvider>();
            }
        }

        public MediaDataUsageProvider()
        {
        }

        public MediaDataUsageProvider(SPFarm farm)
            : base(farm)
        {
        }

        public override IList<SPColumnDefinition> Columns
        {
            get
            {
                // ToList builds a fresh list on each call, so a caller that changes it leaves the
                // static array untouched.
                return columns.ToList<SPColumnDefinition>();
            }
        }

        public override string TableName
        {
            get
            {
                return MediaUsageConstants.MediaDataUsageProviderName;
            }
        }

        public override Type UsageEntryType
        {
            get
            {
                return typeof(MediaDataUsageEntry);
            }
        }

        public override string Description
        {
            get
            {
                return MediaUsageConstants.MediaDataUsageProviderDescription;
            }
        }

        public static void Register()
        {
            MediaDataUsageProvider local = Local;
            // Only a disabled provider is enabled, and Update persists the change, so a second
            // call does nothing.
            if (local != null && !local.Enabled)
            {
                local.Enabled = true;
                local.Update();
            }
        }

        public static void Unregister()
        {
            MediaDataUsageProvider local = Local;
            if (local != null && local.Enabled)
            {
                // The receiver is detached and the disabled state is saved before Delete removes
                // the provider; a provider that is already disabled is left in place.
                local.Receivers.Remove(typeof(MediaDataUsageReceiver));
                local.Enabled = false;
                local.Update();
                local.Delete();
            }
        }
    }
}
