/*
 * Groups search results of one entity type under a type label.
 */
using System;
using System.Collections.Generic;

namespace LORDARIO.Globe.Search
{
    public interface ISearchResults<T> where T : ISearchEntity
    {
        ICollection<T> Results { get; set; }

        string Type { get; set; }
    }
}
