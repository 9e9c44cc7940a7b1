using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Configuration;
using Microsoft.Office.Server.Search.Administration;
using Microsoft.Office.Server.Search.Query;
using Microsoft.SharePoint.Administration;

namespace LORDARIO.Globe.Search
{
    /// <summary>
    /// Base class for Search operations
    /// </summary>
    public abstract class SearchQuery<T> where T : ISearchEntity {

        /// <summary>
        /// Defaults used by the keyword-only constructors: relevant results, at most 7 rows and an
        /// empty ranking model id.
        /// </summary>
        protected string keyword = String.Empty;
        protected ResultType resultType = ResultType.RelevantResults;
        protected int rowLimit = 7;
        protected string rankingModelId = string.Empty;

        /// <summary>
        /// Returns search results from the site
        /// </summary>
        /// <param name="scope">the search scope</param>
        /// <returns>a collection of search results</returns>
        public abstract ICollection<ISearchResults<T>> GetSearchResults(string scope);

        /// <summary>
        /// Parsers results of certain type
        /// </summary>
        /// <param name="results">the search results</param>
        /// <returns>a collection of search results</returns>
        protected abstract List<ISearchResults<T>> GetParsedResults(ResultTableCollection results);

        /// <summary>
        /// Maps a Search result table field name to a column index
        /// </summary>
        /// <param name="columnName">the column to get the index for</param>
        /// <returns>the column index, -1 if unknown</returns>
        protected abstract int GetColumnIndex(string columnName);

        /// <summary>
        /// Gets the result type
        /// </summary>
        /// <param name="resultType">the result type</param>
        /// <returns></returns>
        protected ResultType GetResultType(string resultType)
        {
            // Enum.Parse is case-sensitive here; a name that is not a ResultType member throws
            // ArgumentException, and null throws ArgumentNullException.
            return (ResultType) Enum.Parse(typeof (ResultType), resultType);
        }

        protected bool HasDuplicatedTitle(DataRow row)
        {
            return false;
        }

        /// <summary>
        /// The SearchServiceAppName app setting decides the search service application to query;
        /// the built-in name is returned when the setting is absent.
        /// </summary>
        protected string GetSearchServiceName()
        {
            string searchServiceName = "Search Service Application";
            if (WebConfigurationManager.AppSettings != null)
            {
                searchServiceName = WebConfigurationManager.AppSettings["SearchServiceAppName"] ?? searchServiceName;
            }

            return searchServiceName;
        }

        /// <summary>
        /// The name goes through the subclass's GetColumnIndex, so it must match the position of
        /// that column in the subclass's SELECT list.
        /// </summary>
        protected string GetColumnValue(DataRow row, string columnName)
        {
            return row[GetColumnIndex(columnName)].ToString();
        }

        /// <summary>
        /// Only the table for the configured result type is loaded, copied into a DataTable so rows
        /// can be read by column index.
        /// </summary>
        protected DataRowCollection GetDataRows(ResultTableCollection results)
        {
            
            ResultTable resultTable = results[resultType];

            DataTable dataTable = new DataTable();
            var ds = new DataSet();
            ds.Tables.Add(dataTable);
            ds.Load(resultTable, LoadOption.OverwriteChanges, dataTable);

            return ds.Tables[0].Rows;
        }

        /// <summary>
        /// Makes a value safe to place inside a quoted query literal
        /// </summary>
        /// <param name="value">the value to escape</param>
        /// <returns>the escaped value</returns>
        protected static string EscapeQueryValue(string value)
        {
            // Null or empty values are returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Single quotes are doubled so the value cannot close the quoted literal, and double
            // quotes are dropped because callers also wrap it in a double-quoted phrase. Example:
            // O'Neil "x" becomes O''Neil x.
            return value.Replace("'", "''").Replace("\"", string.Empty);
        }
    }
}
