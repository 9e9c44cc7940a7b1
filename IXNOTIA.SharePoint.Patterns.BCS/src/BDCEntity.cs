using System.Linq;

namespace IXNOTIA.SharePoint.Patterns.BCS
{
    /// <summary>
    /// Represents a base class for a SharePoint BCS entity.
    /// Derives from this class to implement a SharePoint BCS entity, pretty much a BCS model class.
    /// </summary>
    /// <typeparam name="T">The identifier type of the BCS entity.</typeparam>
    public abstract class BDCEntity<T>
    {
        /// <summary>
        /// The identifier for an entity object
        /// </summary>
        /// <value>The identifier of the entity.</value>
        public T Identifier
        {
            // Lookups compare this value with Equals, so the identifier type needs value equality.
            // A cached entity with a null identifier makes every lookup throw.
            get;
            set;
        }
    }
}
