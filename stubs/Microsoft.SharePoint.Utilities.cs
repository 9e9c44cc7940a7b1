// Stand-in for SharePoint Server 2010 (Microsoft.SharePoint.Utilities), written from this project's
// calls: the key and value pairs that a usage entry is serialized into.
using System.Collections.Generic;

namespace Microsoft.SharePoint.Utilities
{
    public interface ISerializableUsageEntry
    {
        void GetObjectData(SPKeyValuePairSerializationInfo info);
    }

    public class SPKeyValuePairSerializationInfo
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddValue(string key, object value)
        {
            values[key] = value;
        }

        /// <summary>
        /// False, with default(T), for a key that was not added.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            if (values.TryGetValue(key, out stored))
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
