/*
 * Carries one media-usage record (search keyword, site, media identifiers, user, country, action
 * and session) through the SharePoint usage pipeline. GetObjectData flattens the fields into named
 * key/value pairs, and the internal constructor that takes SPKeyValuePairSerializationInfo reads
 * the same keys back, so the two key lists must stay in step. ParentType ties each entry to
 * MediaDataUsageProvider. MediaDataUsageReceiver later reads the properties to build database
 * rows.
 */
using System;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace LORDARIO.Globe.Search.Analytics
{
	/// <summary>
	/// Serializable SPUsageEntry instance
	/// </summary>
	[Serializable]
	public class MediaDataUsageEntry : SPUsageEntry, ISerializableUsageEntry
	{
		/// <summary>
		/// Each backing field below is written by its property setter, filled from a serialized
		/// pair in the deserializing constructor, and emitted by GetObjectData.
		/// </summary>
		private string keyword;
		private Guid siteId;
		private string mediaSource;
		private string mediaTitle;
		private string mediaArtist;
		private string mediaVersionTitle;
		private string mediaStreamingUPC;
		private string mediaISRC;
		private string mediaProductId;
		private string userId;
		private string countryId;
		private MediaItemAction action;
		private string sessionId;

		/// <summary>
		/// Gets and sets the keyword associated with the media item
		/// </summary>
		public string Keyword
		{
			get
			{
				return keyword;
			}
			set
			{
                keyword = value;
			}
		}

		/// <summary>
		/// Gets and sets the source for the media item used
		/// </summary>
		public string MediaSource
		{
			get
			{
				return mediaSource;
			}
			set
			{
				mediaSource = value;
			}
		}

		/// <summary>
		/// Gets and sets the ID for the site where media item was used
		/// </summary>
		public Guid SiteId
		{
			get { return siteId;  }
			set { siteId = value; }
		}

		public string MediaTitle
		{
			get
			{
				return mediaTitle;
			}
			set
			{
				mediaTitle = value;
			}
		}

		public string MediaArtist
		{
			get
			{
				return mediaArtist;
			}
			set
			{
				mediaArtist = value;
			}
		}

		public string MediaVersionTitle
		{
			get
			{
				return mediaVersionTitle;
			}
			set
			{
				mediaVersionTitle = value;
			}
		}

		public string MediaStreamingUPC
		{
			get
			{
				return mediaStreamingUPC;
			}
			set
			{
				mediaStreamingUPC = value;
			}
		}

		public string MediaISRC
		{
			get
			{
				return mediaISRC;
			}
			set
			{
				mediaISRC = value;
			}
		}
		
		public string MediaProductId
		{
			get
			{
				return mediaProductId;
			}
			set
			{
				mediaProductId = value;
			}
		}

		public string SessionId
		{
			get
			{
				return sessionId;
			}
			set
			{
				sessionId = value;
			}
		}

		public string UserId
		{
			get
			{
				return userId;
			}
			set
			{
				userId = value;
			}
		}

		public string CountryId
		{
			get
			{
				return countryId;
			}
			set
			{
				countryId = value;
			}
		}

		public MediaItemAction Action
		{
            get { return action; }
			set { action = value; }
		}

		/// <summary>
		/// Parameterless constructor for building an entry in code; its fields are then filled
		/// through the property setters.
		/// </summary>
		internal MediaDataUsageEntry()
		{
		}

		/// <summary>
		/// Rebuilds an entry from stored pairs after the base class restores its own data, reading
		/// each key with TryGetValue so each field is looked up independently. Four keys differ
		/// from their property names: SessionId uses MediaSessionId, UserId uses MediaUserId,
		/// CountryId uses MediaUserCountry and Action uses MediaAction.
		/// </summary>
		internal MediaDataUsageEntry(SPKeyValuePairSerializationInfo info) 
			: base (info)
		{
			info.TryGetValue<string>("Keyword", out keyword);

			info.TryGetValue<Guid>("SiteId", out siteId);

			info.TryGetValue<string>("MediaTitle", out mediaTitle);

			info.TryGetValue<string>("MediaSource", out mediaSource);

			info.TryGetValue<string>("MediaArtist", out mediaArtist);

			info.TryGetValue<string>("MediaVersionTitle", out mediaVersionTitle);

			info.TryGetValue<string>("MediaStreamingUPC", out mediaStreamingUPC);

			info.TryGetValue<string>("MediaProductId", out mediaProductId);

			info.TryGetValue<string>("MediaISRC", out mediaISRC);

			info.TryGetValue<string>("MediaSessionId", out sessionId);

			info.TryGetValue<string>("MediaUserId", out userId);

			info.TryGetValue<string>("MediaUserCountry", out countryId);

			info.TryGetValue<MediaItemAction>("MediaAction", out action);
		}

		/// <summary>
		/// Names MediaDataUsageProvider as the usage definition that this entry belongs to.
		/// </summary>
		public override Type ParentType
		{
			get
			{
				return typeof(MediaDataUsageProvider);
			}
		}

		/// <summary>
		/// Writes every field under the same key that the deserializing constructor reads. If a key
		/// is renamed here but not in the constructor, that field is no longer found when entries
		/// are read back.
		/// </summary>
		public void GetObjectData(SPKeyValuePairSerializationInfo info)
		{
			info.AddValue("Keyword", keyword);
			info.AddValue("SiteId", siteId);
			info.AddValue("MediaTitle", mediaTitle);
			info.AddValue("MediaSource", mediaSource);
			info.AddValue("MediaArtist", mediaArtist);
			info.AddValue("MediaVersionTitle", mediaVersionTitle);
			info.AddValue("MediaStreamingUPC", mediaStreamingUPC);
			info.AddValue("MediaProductId", mediaProductId);
			info.AddValue("MediaISRC", mediaISRC);
			info.AddValue("MediaSessionId", sessionId);
			info.AddValue("MediaUserId", userId);
			info.AddValue("MediaUserCountry", countryId);
			info.AddValue("MediaAction", action);
		}
	}
}
