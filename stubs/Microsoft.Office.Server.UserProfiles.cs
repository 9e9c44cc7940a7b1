// Stand-in for SharePoint Server 2010's user profile service (Microsoft.Office.Server.UserProfiles),
// written from this project's calls: profiles kept in the service context's profile store.
using System;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.UserProfiles
{
    public class UserProfileManager
    {
        private readonly SPServiceContext context;

        public UserProfileManager(SPServiceContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Puts a profile for the account into the store, as the profile import would.
        /// </summary>
        public UserProfile CreateUserProfile(string accountName, Uri publicUrl)
        {
            var profile = new UserProfile { PublicUrl = publicUrl };
            context.UserProfiles[accountName] = profile;
            return profile;
        }

        /// <summary>
        /// Throws UserNotFoundException for an account that has no profile in the store.
        /// </summary>
        public UserProfile GetUserProfile(string accountName)
        {
            UserProfile profile;
            if (!context.UserProfiles.TryGetValue(accountName, out profile))
            {
                throw new UserNotFoundException("No user profile for " + accountName);
            }
            return profile;
        }
    }

    public class UserProfile
    {
        public Uri PublicUrl { get; internal set; }
    }

    public class UserNotFoundException : Exception
    {
        public UserNotFoundException(string message)
            : base(message)
        {
        }
    }
}
