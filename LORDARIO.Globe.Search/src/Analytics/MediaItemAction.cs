/*
 * Actions on media entries; Load is 0, the rest 1 to 6.
 */
namespace LORDARIO.Globe.Search.Analytics
{
    public enum MediaItemAction
    {
        Load = 0, Start, Complete, Thirty, HD, FullScreen, Switch
    }
}
