/*
 * Minimal contract for a search result: a display name and a type label.
 */
using System;

namespace LORDARIO.Globe.Search
{
    public interface ISearchEntity
    {
        string DisplayName { get; set; }

        string Type { get; set; }
    }
}
