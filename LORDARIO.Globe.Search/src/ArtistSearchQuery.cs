/*
 * Runs a prefix search for artists by name against a SharePoint search service application and
 * turns each row into a one-item result group. GetSearchResults finds the proxy named by
 * GetSearchServiceName, builds a FullTextSqlQuery limited to the given scope, executes it and
 * hands the result tables to GetParsedResults. Column values are read by position, so
 * GetColumnIndex must follow the order of the SELECT columns.
 */
using System.Collections.Generic;
using System.Data;
using Microsoft.Office.Server.Search.Administration;
using Microsoft.Office.Server.Search.Query;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Search
{
    public class ArtistSearchQuery : SearchQuery<ArtistSearchEntity>
    {
        /// <summary>
        /// Leaves the base defaults in place: relevant results, up to 7 rows and an empty ranking
        /// model id.
        /// </summary>
        public ArtistSearchQuery(string keyword)
        {
            this.keyword = keyword;
        }

        /// <summary>
        /// resultType must be the name of a ResultType member, because Enum.Parse throws on any
        /// other text.
        /// </summary>
        public ArtistSearchQuery(string keyword, string resultType, int rowLimit, string rankingModelId)
        {
            this.keyword = keyword;
            this.resultType = GetResultType(resultType);
            this.rowLimit = rowLimit;
            this.rankingModelId = rankingModelId;
        }

        public override ICollection<ISearchResults<ArtistSearchEntity>> GetSearchResults(string scope)
        {

            var applicationName = GetSearchServiceName();
            SearchQueryAndSiteSettingsServiceProxy searchServiceProxy = SPFarm.Local.ServiceProxies.GetValue<SearchQueryAndSiteSettingsServiceProxy>();
            SearchServiceApplicationProxy searchServiceApplicationProxy = searchServiceProxy.ApplicationProxies.GetValue<SearchServiceApplicationProxy>(applicationName);

            var query = new FullTextSqlQuery(searchServiceApplicationProxy);
            // Both values pass through EscapeQueryValue. For the keyword ab'c the clause becomes
            // CONTAINS(ArtistName, '"ab''c*"'), a prefix match on ArtistName.
            query.QueryText = "SELECT ArtistName, ArtistSiteUrl FROM SCOPE() WHERE \"scope\" = '" + EscapeQueryValue(scope)
                            + "' AND CONTAINS(ArtistName, '\"" + EscapeQueryValue(keyword) + "*\"')";
            query.ResultsProvider = SearchProvider.Default;
            query.ResultTypes = resultType;
            query.RowLimit = rowLimit;
            query.RankingModelId = rankingModelId;

            return GetParsedResults(query.Execute());
        }

        protected override List<ISearchResults<ArtistSearchEntity>> GetParsedResults(ResultTableCollection results)
        {
            var searchResuls = new List<ISearchResults<ArtistSearchEntity>>();
            foreach (DataRow row in GetDataRows(results))
            {
                // HasDuplicatedTitle in SearchQuery returns false, so every row is kept.
                if (!HasDuplicatedTitle(row))
                {
                    var resultItems = new List<ArtistSearchEntity>();
                    var type = "Artist";
                    // Each row becomes its own SearchResults group of type Artist, holding one
                    // entity; rows are never merged.
                    resultItems.Add(new ArtistSearchEntity(GetColumnValue(row, "ArtistName"), GetColumnValue(row, "ArtistSiteUrl")));
                    var searchResult = new SearchResults<ArtistSearchEntity>(type, resultItems);
                    searchResuls.Add(searchResult);
                }
            }
            return searchResuls;
        }

        protected override int GetColumnIndex(string columnName)
        {
            var columnIndex = -1;
            switch (columnName)
            {
                // Indices 0 and 1 follow the SELECT list. Any other name yields -1.
                case "ArtistName":
                    columnIndex = 0;
                    break;
                case "ArtistSiteUrl":
                    columnIndex = 1;
                    break;

            }

            return columnIndex;
        }
    }
}
