// Stand-in for SharePoint Server 2010's search query API (Microsoft.Office.Server.Search.Query),
// written from this project's calls: a FullTextSqlQuery runs its SELECT and WHERE over the crawled
// items of the application proxy it was made for.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Server.Search.Administration;

namespace Microsoft.Office.Server.Search.Query
{
    public enum ResultType
    {
        /// <summary>
        /// This stub has only RelevantResults. SharePoint's ResultType also has other kinds, such
        /// as SpecialTermResults and HighConfidenceResults.
        /// </summary>
        RelevantResults
    }

    public enum SearchProvider
    {
        Default
    }

    public class FullTextSqlQuery
    {
        private static readonly Regex Select = new Regex(@"^\s*SELECT\s+(?<columns>.+?)\s+FROM\s+SCOPE\(\)\s+WHERE\s+(?<where>.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex Contains = new Regex(@"CONTAINS\(\s*(?<property>\w+)\s*,\s*'""(?<word>(?:[^']|'')*?)\*""'\s*\)", RegexOptions.IgnoreCase);

        private static readonly Regex Equal = new Regex(@"""(?<property>\w+)""\s*=\s*'(?<value>(?:[^']|'')*)'");

        private readonly SearchServiceApplicationProxy proxy;

        public FullTextSqlQuery(SearchServiceApplicationProxy proxy)
        {
            this.proxy = proxy;
        }

        public string QueryText { get; set; }

        public SearchProvider ResultsProvider { get; set; }

        public ResultType ResultTypes { get; set; }

        public int RowLimit { get; set; }

        /// <summary>
        /// Execute in this stub reads neither RankingModelId nor ResultsProvider, unlike
        /// SharePoint, where they select the ranking model and the search provider.
        /// </summary>
        public string RankingModelId { get; set; }

        public bool TrimDuplicates { get; set; }

        /// <summary>
        /// Runs QueryText over the crawled items. A CONTAINS term matches where a word of the
        /// property starts with the term's word, ignoring case.
        /// </summary>
        public ResultTableCollection Execute()
        {
            Match query = Select.Match(QueryText);
            if (!query.Success)
            {
                throw new ArgumentException("Not a FullTextSqlQuery: " + QueryText);
            }
            string[] columns = query.Groups["columns"].Value.Split(',').Select(column => column.Trim()).ToArray();
            string filter = Contains.Replace(query.Groups["where"].Value, term =>
            {
                string property = "[" + term.Groups["property"].Value + "]";
                string word = Regex.Replace(term.Groups["word"].Value, @"[\[\]*%]", "[$0]");
                // This stub turns a CONTAINS term into a LIKE prefix match on the start of the
                // value or on a word after a space. SharePoint instead matches terms in its
                // full-text index.
                return "(" + property + " LIKE '" + word + "*' OR " + property + " LIKE '* " + word + "*')";
            });
            filter = Equal.Replace(filter, "[${property}] = '${value}'");

            var view = new DataView(proxy.CrawledItems, filter, string.Empty, DataViewRowState.CurrentRows);
            DataTable rows = view.ToTable(TrimDuplicates, columns);
            while (rows.Rows.Count > RowLimit)
            {
                rows.Rows.RemoveAt(rows.Rows.Count - 1);
            }

            var results = new ResultTableCollection();
            results.Add(ResultTypes, new ResultTable(rows));
            return results;
        }
    }

    public class ResultTableCollection
    {
        private readonly Dictionary<ResultType, ResultTable> tables = new Dictionary<ResultType, ResultTable>();

        public ResultTable this[ResultType resultType]
        {
            get { return tables[resultType]; }
        }

        internal void Add(ResultType resultType, ResultTable table)
        {
            tables[resultType] = table;
        }
    }

    /// <summary>
    /// The rows of one result type, read as an IDataReader.
    /// </summary>
    public class ResultTable : IDataReader
    {
        private readonly DataTableReader reader;

        internal ResultTable(DataTable rows)
        {
            reader = rows.CreateDataReader();
        }

        public object this[int i] { get { return reader[i]; } }
        public object this[string name] { get { return reader[name]; } }
        public int Depth { get { return reader.Depth; } }
        public bool IsClosed { get { return reader.IsClosed; } }
        public int RecordsAffected { get { return reader.RecordsAffected; } }
        public int FieldCount { get { return reader.FieldCount; } }
        public void Close() { reader.Close(); }
        public void Dispose() { reader.Dispose(); }
        public DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
        public bool NextResult() { return reader.NextResult(); }
        public bool Read() { return reader.Read(); }
        public bool GetBoolean(int i) { return reader.GetBoolean(i); }
        public byte GetByte(int i) { return reader.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return reader.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return reader.GetData(i); }
        public string GetDataTypeName(int i) { return reader.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return reader.GetDateTime(i); }
        public decimal GetDecimal(int i) { return reader.GetDecimal(i); }
        public double GetDouble(int i) { return reader.GetDouble(i); }
        public Type GetFieldType(int i) { return reader.GetFieldType(i); }
        public float GetFloat(int i) { return reader.GetFloat(i); }
        public Guid GetGuid(int i) { return reader.GetGuid(i); }
        public short GetInt16(int i) { return reader.GetInt16(i); }
        public int GetInt32(int i) { return reader.GetInt32(i); }
        public long GetInt64(int i) { return reader.GetInt64(i); }
        public string GetName(int i) { return reader.GetName(i); }
        public int GetOrdinal(string name) { return reader.GetOrdinal(name); }
        public string GetString(int i) { return reader.GetString(i); }
        public object GetValue(int i) { return reader.GetValue(i); }
        public int GetValues(object[] values) { return reader.GetValues(values); }
        public bool IsDBNull(int i) { return reader.IsDBNull(i); }
    }
}
