/*
 * Finds people whose preferred name matches every word of the keyword as a prefix, and returns
 * each one as a person entity with a profile URL and a picture. GetSearchResults appends the
 * clause built by GetNameSearchClause to a scope-limited FullTextSqlQuery with duplicate trimming
 * turned on. GetParsedResults reads columns at the positions GetColumnIndex returns. For every row
 * it asks the User Profile service for the account's public URL through GetUserProfileUrl, so each
 * result costs one profile lookup.
 */
using System.Collections.Generic;
using System.Data;
using Microsoft.Office.Server.Search.Administration;
using Microsoft.Office.Server.Search.Query;
using Microsoft.Office.Server.UserProfiles;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Search
{
    public class PersonSearchQuery : SearchQuery<PersonSearchEntity>
    {
        /// <summary>
        /// Uses the base defaults: relevant results, 7 rows and an empty ranking model id.
        /// </summary>
        public PersonSearchQuery(string keyword)
        {
            this.keyword = keyword;
        }

        public PersonSearchQuery(string keyword, string resultType, int rowLimit, string rankingModelId)
        {
            this.keyword = keyword;
            this.resultType = GetResultType(resultType);
            this.rowLimit = rowLimit;
            this.rankingModelId = rankingModelId;
        }

        public override ICollection<ISearchResults<PersonSearchEntity>> GetSearchResults(string scope)
        {

            var applicationName = GetSearchServiceName();

            SearchQueryAndSiteSettingsServiceProxy searchServiceProxy = SPFarm.Local.ServiceProxies.GetValue<SearchQueryAndSiteSettingsServiceProxy>();
            SearchServiceApplicationProxy searchServiceApplicationProxy = searchServiceProxy.ApplicationProxies.GetValue<SearchServiceApplicationProxy>(applicationName);


            var query = new FullTextSqlQuery(searchServiceApplicationProxy);
            // The scope literal is escaped here. The name clause escapes each word of the keyword
            // on its own.
            query.QueryText = "SELECT FirstName, LastName, PreferredName, PictureURL, AccountName FROM SCOPE() WHERE \"scope\" = '" + EscapeQueryValue(scope) + "' " 
                + GetNameSearchClause();
            query.ResultsProvider = SearchProvider.Default;
            query.ResultTypes = resultType;
            query.RowLimit = rowLimit;
            query.RankingModelId = rankingModelId;
            // Asks the search service to drop results it considers duplicates before they reach
            // parsing.
            query.TrimDuplicates = true;

            return GetParsedResults(query.Execute());
        }

        protected override List<ISearchResults<PersonSearchEntity>> GetParsedResults(ResultTableCollection results)
        {
            var searchResuls = new List<ISearchResults<PersonSearchEntity>>();
            foreach (DataRow row in GetDataRows(results))
            {
                
                if (!HasDuplicatedTitle(row))
                {
                    var resultItems = new List<PersonSearchEntity>();

                    var type = "Person";
                    // The display name is first name and last name joined by one space, so an
                    // empty LastName leaves a trailing space. The profile URL is empty when the
                    // account has no profile.
                    resultItems.Add(new PersonSearchEntity(GetColumnValue(row, "FirstName") + " " + GetColumnValue(row, "LastName"), 
                        GetUserProfileUrl(GetColumnValue(row, "AccountName")), GetColumnValue(row, "PictureURL")));
                    var searchResult = new SearchResults<PersonSearchEntity>(type, resultItems);
                    searchResuls.Add(searchResult);
                }
            }
            return searchResuls;
        }

        /// <summary>
        /// Indices follow the SELECT order of FirstName, LastName, PreferredName, PictureURL and
        /// AccountName. Names not listed give -1.
        /// </summary>
        protected override int GetColumnIndex(string columnName)
        {
            var columnIndex = -1;
            switch (columnName)
            {
                case "FirstName":
                    columnIndex = 0;
                    break;
                case "LastName":
                    columnIndex = 1;
                    break;
                case "PrefferedName":
                    columnIndex = 2;
                    break;
                case "PictureURL":
                    columnIndex = 3;
                    break;
                case "AccountName":
                    columnIndex = 4;
                    break;

            }

            return columnIndex;
        }

        /// <summary>
        /// Resolves a profile through the current service context. A UserNotFoundException is
        /// logged as an error and an empty string is returned, so one missing account does not stop
        /// the result list. Other exceptions from the lookup reach the caller.
        /// </summary>
        protected string GetUserProfileUrl(string accountName)
        {
            var context = SPServiceContext.Current;
            var profileManager = new UserProfileManager(context);
            UserProfile profile = null;
            var userProfileUrl = string.Empty;
            try
            {
                profile = profileManager.GetUserProfile(accountName);
                userProfileUrl = profile.PublicUrl.ToString();
            }
            catch(UserNotFoundException)
           {
                LORDARIO.Globe.Common.SPLogger.LogToOperations("Failed to get user profile for account name " + accountName, EventSeverity.Error);
            }

            return userProfileUrl;
        }

        /// <summary>
        /// Splits the keyword on single spaces and joins one prefix CONTAINS per part with AND, all
        /// wrapped in AND ( ... ). For the keyword ab cd the result is AND (CONTAINS(PreferredName,
        /// '"ab*"') AND CONTAINS(PreferredName, '"cd*"')). Two spaces in a row give an empty part,
        /// which becomes CONTAINS(PreferredName, '"*"'). An empty keyword yields only that clause.
        /// </summary>
        protected string GetNameSearchClause()
        {

            var nameparts = keyword.Split(' ');
            var preferredNameClause = string.Empty;
            bool firstPart = true;
            for (short i = 0; i < nameparts.Length; i++)
            {
                if (firstPart)
                {
                    preferredNameClause = "AND (";
                }
                else
                {
                    preferredNameClause += " AND ";
                }

                preferredNameClause += "CONTAINS(PreferredName, '\"" + EscapeQueryValue(nameparts[i]) + "*\"')";

                firstPart = false;
            }
            // Closes the group opened on the first part. Split returns at least one part, so the
            // parenthesis always has a match.
            preferredNameClause += ")";

            return preferredNameClause;
        }
    }
}
