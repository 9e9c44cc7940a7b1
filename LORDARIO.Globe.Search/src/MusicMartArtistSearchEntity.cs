/*
 * Artist entry in MusicMart search results. Its constructor fixes Type to Artist and stores the
 * display name, master ids and project id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LORDARIO.Globe.Search
{
	[DataContract]
	public class MusicMartArtistSearchEntity : MusicMartSearchEntity
	{
		public MusicMartArtistSearchEntity(string displayName, ICollection<string> masterIds, string projectId)
		{
			Type = "Artist";
			DisplayName = displayName;
			MasterIds = masterIds;
			ProjectId = projectId;
		}
	}
}
