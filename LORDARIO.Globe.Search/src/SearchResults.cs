using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LORDARIO.Globe.Search
{
	/// <summary>
	/// Search results of a particular type
	/// </summary>
	/// <typeparam name="T">the result type</typeparam>
	[DataContract]
	public class SearchResults<T> : ISearchResults<T> where T : ISearchEntity
	{
		[DataMember]
		public ICollection<T> Results { get; set; }
		[DataMember]
		public string Type { get; set; }

		/// <summary>
		/// Type labels the group, such as "Artist", "Person" or a product group; the given
		/// collection is kept as Results.
		/// </summary>
		public SearchResults(string type, ICollection<T> results)
		{
			Results = results;
			Type = type;
		}
	}
}
