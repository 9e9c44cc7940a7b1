/*
 * Base for cached entities, carrying the identifier the connector service matches.
 */
namespace LORDARIO.Globe.Search.Patterns
{
    public abstract class BDCEntity<T>
    {
        private T identifier;

        public T Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }
    }
}
