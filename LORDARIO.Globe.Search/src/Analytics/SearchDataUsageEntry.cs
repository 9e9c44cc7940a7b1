/*
 * Carries one search-usage record (keyword, result URL, scope, site, method, location) through the
 * SharePoint usage pipeline, and ParentType links it to SearchDataUsageProvider. GetObjectData
 * writes each field under a key equal to its property name. The internal constructor reads those
 * keys back, so both lists must match.
 */
using System;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace LORDARIO.Globe.Search.Analytics
{
	[Serializable]
	public class SearchDataUsageEntry : SPUsageEntry, ISerializableUsageEntry
	{
		private string keyword;
		private string url;
		private string scope;
		private Guid siteId;
		private string method;
		private string location;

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
		
		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}
		
		public string Scope
		{
			get
			{
				return scope;
			}
			set
			{
				scope = value;
			}
		}
		
		public Guid SiteId
		{
			get
			{
				return siteId;
			}
			set
			{
				siteId = value;
			}
		}

		public string Method
		{
			get
			{
				return method;
			}
			set
			{
				method = value;
			}
		}

		public string Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		internal SearchDataUsageEntry()
		{
		}

		/// <summary>
		/// Lets the base class restore its data first, then fills each field from its pair with
		/// TryGetValue.
		/// </summary>
		internal SearchDataUsageEntry(SPKeyValuePairSerializationInfo info)
			: base(info)
		{
			info.TryGetValue<string>("Keyword", out keyword);

			info.TryGetValue<string>("Url", out url);

			info.TryGetValue<string>("Scope", out scope);

			info.TryGetValue<Guid>("SiteId", out siteId);

			info.TryGetValue<string>("Method", out method);

			info.TryGetValue<string>("Location", out location);
		}

		public override Type ParentType
		{
			get
			{
				return typeof(SearchDataUsageProvider);
			}
		}

		/// <summary>
		/// Every key written here must be spelled exactly as the constructor reads it, or that
		/// field is lost on the way back.
		/// </summary>
		public void GetObjectData(SPKeyValuePairSerializationInfo info)
		{
			info.AddValue("Keyword", keyword);
			info.AddValue("Url", url);
			info.AddValue("Scope", scope);
			info.AddValue("SiteId", siteId);
			info.AddValue("Method", method);
			info.AddValue("Location", location);			
		}
	}
}
