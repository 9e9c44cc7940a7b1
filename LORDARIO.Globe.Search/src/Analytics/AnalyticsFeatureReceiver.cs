using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Search.Analytics
{
    /// <summary>
    /// Starts and stops the analytics part: the search and media usage providers and the media usage
    /// receiver that writes to the Globe database.
    /// </summary>
    public class AnalyticsFeatureReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Creates both providers in the local farm where absent, then registers them and the
        /// receiver.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            if (SearchDataUsageProvider.Local == null)
            {
                new SearchDataUsageProvider(SPFarm.Local).Update();
            }
            if (MediaDataUsageProvider.Local == null)
            {
                new MediaDataUsageProvider(SPFarm.Local).Update();
            }
            SearchDataUsageProvider.Register();
            MediaDataUsageProvider.Register();
            MediaDataUsageReceiver.Register();
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            MediaDataUsageReceiver.Unregister();
            MediaDataUsageProvider.Unregister();
            SearchDataUsageProvider.Unregister();
        }
    }
}
