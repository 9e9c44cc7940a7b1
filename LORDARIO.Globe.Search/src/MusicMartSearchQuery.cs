/*
 * Searches MusicMart content for rows whose artist name or product title starts with the keyword,
 * and turns each hit into an artist or a product entity. GetSearchResults builds and runs a
 * FullTextSqlQuery on the configured search service application. GetParsedResults reads columns at
 * the positions GetColumnIndex gives, which follow the SELECT order. The ProductGroup column
 * decides both the entity kind and the group type.
 */
using System.Collections.Generic;
using System.Data;
using Microsoft.Office.Server.Search.Administration;
using Microsoft.Office.Server.Search.Query;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Search
{
	/// <summary>
	/// Represents a search query for Musicmart
	/// </summary>
	public class MusicMartSearchQuery : SearchQuery<MusicMartSearchEntity>
	{
		public MusicMartSearchQuery(string keyword)
		{
			this.keyword = keyword;
		}

		public MusicMartSearchQuery(string keyword, string resultType, int rowLimit, string rankingModelId)
		{
			this.keyword = keyword;
			this.resultType = GetResultType(resultType);
			this.rowLimit = rowLimit;
			this.rankingModelId = rankingModelId;
		}

		public override ICollection<ISearchResults<MusicMartSearchEntity>> GetSearchResults(string scope)
		{

			var applicationName = GetSearchServiceName();
			SearchQueryAndSiteSettingsServiceProxy searchServiceProxy = SPFarm.Local.ServiceProxies.GetValue<SearchQueryAndSiteSettingsServiceProxy>();
			SearchServiceApplicationProxy searchServiceApplicationProxy = searchServiceProxy.ApplicationProxies.GetValue<SearchServiceApplicationProxy>(applicationName);

			var escapedKeyword = EscapeQueryValue(keyword);
			var query = new FullTextSqlQuery(searchServiceApplicationProxy);
			// The keyword is escaped once and used in both CONTAINS clauses, so a row matches if
			// either ArtistName or ProductTitle begins with it.
			query.QueryText = "SELECT ArtistName, MasterID, ProductTitle, ProductGroup, ProjectID FROM SCOPE() WHERE \"scope\" = '" + EscapeQueryValue(scope)
					 + "' AND (CONTAINS(ArtistName, '\"" + escapedKeyword + "*\"') OR CONTAINS(ProductTitle, '\"" + escapedKeyword + "*\"'))";
			query.ResultsProvider = SearchProvider.Default;
			query.ResultTypes = resultType;
			query.RowLimit = rowLimit;
			query.RankingModelId = rankingModelId;

			return GetParsedResults(query.Execute());
		}

		protected override List<ISearchResults<MusicMartSearchEntity>> GetParsedResults(ResultTableCollection results)
		{
			var searchResuls = new List<ISearchResults<MusicMartSearchEntity>>();
			foreach (DataRow row in GetDataRows(results))
			{
				if (!HasDuplicatedTitle(row))
				{
					// Each entity gets a list that holds only the row's single MasterID.
					List<string> masterIds = new List<string>();
					masterIds.Add(GetColumnValue(row, "MasterID"));
					List<MusicMartSearchEntity> resultItems = new List<MusicMartSearchEntity>();

					var type = string.Empty;
					// An empty ProductGroup marks an artist row: ArtistName becomes the display
					// name and the group type is Artist. Otherwise ProductTitle becomes the
					// display name and the ProductGroup text becomes both the entity Type and the
					// group type. For example, a row with ProductGroup Single yields a group typed
					// Single.
					if (string.IsNullOrEmpty(GetColumnValue(row, "ProductGroup")))
					{
						resultItems.Add(new MusicMartArtistSearchEntity(GetColumnValue(row, "ArtistName"), masterIds, GetColumnValue(row, "ProjectID")));
						type = "Artist";
					}
					else
					{
						resultItems.Add(new MusicMartProductSearchEntity(GetColumnValue(row, "ProductTitle"), GetColumnValue(row, "ArtistName"),
						                                                 masterIds, GetColumnValue(row, "ProjectID"), GetColumnValue(row, "ProductGroup")));
						type = GetColumnValue(row, "ProductGroup");
					}

					var searchResult = new SearchResults<MusicMartSearchEntity>(type, resultItems);
					searchResuls.Add(searchResult);
				}
			}
			return searchResuls;
		}

		/// <summary>
		/// Indices 0 to 4 mirror the order of the SELECT list. Names not listed give -1.
		/// </summary>
		protected override int GetColumnIndex(string columnName)
		{
			var columnIndex = -1;
			switch (columnName)
			{
				case "ArtistName":
					columnIndex = 0;
					break;
				case "MasterID":
					columnIndex = 1;
					break;
				case "ProductTitle":
					columnIndex = 2;
					break;
				case "ProductGroup":
					columnIndex = 3;
					break;
				case "ProjectID":
					columnIndex = 4;
					break;
			}

			return columnIndex;
		}
	}
}
