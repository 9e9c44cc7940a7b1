/*
 * Moves imported media-usage entries into the database and registers itself on the media usage
 * provider. SharePoint calls UsageImported with a batch. WriteEntry writes each entry in its own
 * work scope and saves it at once. Register and Unregister edit the receiver list of the local
 * MediaDataUsageProvider and persist it with Update.
 */
using Microsoft.SharePoint.Administration;
using LORDARIO.Globe.DataAccess;
using DataEntities = LORDARIO.Globe.DataAccess.DataEntities;

namespace LORDARIO.Globe.Search.Analytics
{
    public class MediaDataUsageReceiver : SPUsageReceiver
    {
        public override void UsageImported(SPUsageReceiverProperties usageProperties)
        {
            if (usageProperties != null && usageProperties.UsageEntries != null)
            {
                var usageEntries = usageProperties.UsageEntries;
                // Walks the batch one entry at a time, so there is one database save per entry.
                while (usageEntries.MoveNext())
                {
                    WriteEntry(usageEntries.Current as MediaDataUsageEntry);
                }
            }
        }

        private void WriteEntry(MediaDataUsageEntry entry)
        {
            using (var workScope = new GlobeWorkScope(DatabaseManager.EFConnectionString))
            {
                // Session, user and timestamp go to the factory method. The other copied fields
                // are set afterwards, and the action is stored as the text of its enum name.
                var usage = DataEntities.MediaUsage.CreateMediaUsage(
                    entry.SessionId,
					entry.User,
                    entry.Timestamp);

                usage.Keyword = entry.Keyword;
                usage.MediaAction = entry.Action.ToString();
                usage.MediaArtist = entry.MediaArtist;
                usage.MediaISRC = entry.MediaISRC;
                usage.MediaProductID = entry.MediaProductId;
                usage.MediaTitle = entry.MediaTitle;
                usage.MediaVersionTitle = entry.MediaVersionTitle;

                // Add the usage entry to the DB here
                workScope.CurrentContext.AddToMediaUsages(usage);
                workScope.CurrentContext.SaveChanges();
            }
        }

        public static void Register()
        {
            MediaDataUsageProvider local = SPUsageDefinition.GetLocal<MediaDataUsageProvider>();
            if (local != null)
            {
                if (!local.EnableReceivers)
                {
                    local.EnableReceivers = true;
                }
                // Removing before adding keeps the receiver listed once even when Register runs
                // repeatedly. Update persists the change.
                local.Receivers.Remove(typeof(MediaDataUsageReceiver));
                local.Receivers.Add(typeof(MediaDataUsageReceiver));
                local.Update();
            }
        }

        public static void Unregister()
        {
            MediaDataUsageProvider local = SPUsageDefinition.GetLocal<MediaDataUsageProvider>();
            if (local != null)
            {
                // Update saves the removal. When there is no local provider, nothing changes.
                local.Receivers.Remove(typeof(MediaDataUsageReceiver));
                local.Update();
            }
        }
    }
}
