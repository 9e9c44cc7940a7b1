/*
 * Holds one media event of a search session as plain properties. Its fields match, in order, the
 * columns GlobeContext inserts, and any property left null is stored as a database NULL.
 */
using System;

namespace LORDARIO.Globe.DataAccess.DataEntities
{
    /// <summary>
    /// A row of the MediaUsage table: one media event of a search session.
    /// </summary>
    public class MediaUsage
    {
        public string SessionId { get; set; }

        public string User { get; set; }

        public DateTime Timestamp { get; set; }

        public string Keyword { get; set; }

        public string MediaAction { get; set; }

        public string MediaArtist { get; set; }

        public string MediaISRC { get; set; }

        public string MediaProductID { get; set; }

        public string MediaTitle { get; set; }

        public string MediaVersionTitle { get; set; }

        /// <summary>
        /// Sets only the session, user and time. Every media field stays null until assigned, and
        /// is then written as NULL.
        /// </summary>
        public static MediaUsage CreateMediaUsage(string sessionId, string user, DateTime timestamp)
        {
            return new MediaUsage { SessionId = sessionId, User = user, Timestamp = timestamp };
        }
    }
}
