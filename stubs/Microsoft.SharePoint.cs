// Stand-in for SharePoint Server 2010 (Microsoft.SharePoint), written from this project's calls:
// the request context, its web, user and site, the service context and the feature receiver.
using System;
using System.Collections.Generic;
using Microsoft.Office.Server.UserProfiles;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// The request's context; the host (here the example or a test) sets Current for each request.
    /// </summary>
    public class SPContext
    {
        public static SPContext Current { get; set; }

        public SPWeb Web { get; set; }
    }

    public class SPWeb
    {
        public SPUser CurrentUser { get; set; }

        public SPSite Site { get; set; }
    }

    public class SPSite
    {
        public Guid ID { get; set; }
    }

    public class SPUser
    {
        public string LoginName { get; set; }

        /// <summary>
        /// Null for a user who has not chosen regional settings.
        /// </summary>
        public SPRegionalSettings RegionalSettings { get; set; }
    }

    public class SPRegionalSettings
    {
        public uint LocaleId { get; set; }
    }

    /// <summary>
    /// The farm's service context; it holds the user profile store.
    /// </summary>
    public class SPServiceContext
    {
        private static readonly SPServiceContext current = new SPServiceContext();

        internal readonly Dictionary<string, UserProfile> UserProfiles = new Dictionary<string, UserProfile>(StringComparer.OrdinalIgnoreCase);

        public static SPServiceContext Current
        {
            get { return current; }
        }
    }

    public class SPFeatureReceiverProperties
    {
    }

    /// <summary>
    /// Called by the farm when a feature is activated or deactivated.
    /// </summary>
    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }
    }
}
