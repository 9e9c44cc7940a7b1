// Stand-in for SharePoint Server 2010 (Microsoft.SharePoint.Administration), written from this
// project's calls: the local farm with its service proxies and usage definitions, and the usage
// service that logs entries into usage tables and hands them to the definitions' receivers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Microsoft.SharePoint.Utilities;

namespace Microsoft.SharePoint.Administration
{
    public enum EventSeverity
    {
        Information,
        Error
    }

    public class SPFarm
    {
        private static readonly SPFarm local = new SPFarm();

        /// <summary>
        /// The usage definitions as last kept by Update, one per definition type.
        /// </summary>
        internal readonly Dictionary<Type, SPUsageDefinition> UsageDefinitions = new Dictionary<Type, SPUsageDefinition>();

        private readonly SPServiceProxyCollection serviceProxies = new SPServiceProxyCollection();

        public static SPFarm Local
        {
            get { return local; }
        }

        public SPServiceProxyCollection ServiceProxies
        {
            get { return serviceProxies; }
        }
    }

    public class SPServiceProxyCollection : List<object>
    {
        /// <summary>
        /// The farm's proxy of type T, or null.
        /// </summary>
        public T GetValue<T>() where T : class
        {
            return this.OfType<T>().FirstOrDefault();
        }
    }

    public abstract class SPServiceApplicationProxy
    {
        public string Name { get; set; }
    }

    public class SPServiceApplicationProxyCollection : List<SPServiceApplicationProxy>
    {
        /// <summary>
        /// The application proxy of type T with that name, or null.
        /// </summary>
        public T GetValue<T>(string name) where T : SPServiceApplicationProxy
        {
            return this.OfType<T>().FirstOrDefault(proxy => proxy.Name == name);
        }
    }

    /// <summary>
    /// A usage definition of the farm. GetLocal hands out a copy of the kept definition, so changes
    /// count only once Update keeps them.
    /// </summary>
    public abstract class SPUsageDefinition
    {
        private SPFarm farm;

        private List<Type> receivers = new List<Type>();

        protected SPUsageDefinition()
        {
        }

        protected SPUsageDefinition(SPFarm farm)
        {
            this.farm = farm;
        }

        public bool Enabled { get; set; }

        public bool EnableReceivers { get; set; }

        /// <summary>
        /// The receiver types whose UsageImported is called for each logged entry.
        /// </summary>
        public List<Type> Receivers
        {
            get { return receivers; }
        }

        /// <summary>
        /// The farm's definition of type T, or null when none was kept.
        /// </summary>
        public static T GetLocal<T>() where T : SPUsageDefinition
        {
            SPUsageDefinition kept;
            return SPFarm.Local.UsageDefinitions.TryGetValue(typeof(T), out kept) ? (T)kept.Copy() : null;
        }

        public void Update()
        {
            farm.UsageDefinitions[GetType()] = Copy();
        }

        public void Delete()
        {
            farm.UsageDefinitions.Remove(GetType());
        }

        private SPUsageDefinition Copy()
        {
            var copy = (SPUsageDefinition)MemberwiseClone();
            copy.receivers = new List<Type>(receivers);
            return copy;
        }
    }

    public abstract class SPUsageProvider : SPUsageDefinition
    {
        protected SPUsageProvider()
        {
        }

        protected SPUsageProvider(SPFarm farm)
            : base(farm)
        {
        }

        public abstract IList<SPColumnDefinition> Columns { get; }

        public abstract string TableName { get; }

        public abstract Type UsageEntryType { get; }

        public virtual string Description
        {
            get { return string.Empty; }
        }
    }

    public class SPColumnDefinition
    {
        private readonly string name;

        private readonly SqlDbType dbType;

        private readonly int size;

        public SPColumnDefinition(string name, SqlDbType dbType)
            : this(name, dbType, -1)
        {
        }

        public SPColumnDefinition(string name, SqlDbType dbType, int size)
        {
            this.name = name;
            this.dbType = dbType;
            this.size = size;
        }

        /// <summary>
        /// The usage table's column: a Guid for UniqueIdentifier, else text of at most size
        /// characters.
        /// </summary>
        internal DataColumn CreateColumn()
        {
            var column = new DataColumn(name, dbType == SqlDbType.UniqueIdentifier ? typeof(Guid) : typeof(string));
            column.MaxLength = size;
            return column;
        }
    }

    public abstract class SPUsageEntry
    {
        protected SPUsageEntry()
        {
        }

        protected SPUsageEntry(SPKeyValuePairSerializationInfo info)
        {
            string user;
            DateTime timestamp;
            info.TryGetValue<string>("User", out user);
            info.TryGetValue<DateTime>("Timestamp", out timestamp);
            User = user;
            Timestamp = timestamp;
        }

        /// <summary>
        /// The usage definition that this entry is logged under.
        /// </summary>
        public abstract Type ParentType { get; }

        public string User { get; internal set; }

        public DateTime Timestamp { get; internal set; }
    }

    public abstract class SPUsageReceiver
    {
        public virtual void UsageImported(SPUsageReceiverProperties usageProperties)
        {
        }
    }

    public class SPUsageReceiverProperties
    {
        internal SPUsageReceiverProperties(IEnumerable<SPUsageEntry> usageEntries)
        {
            UsageEntries = usageEntries.GetEnumerator();
        }

        public IEnumerator<SPUsageEntry> UsageEntries { get; private set; }
    }

    /// <summary>
    /// The farm's usage service.
    /// </summary>
    public class SPUsageManager
    {
        private static readonly SPUsageManager local = new SPUsageManager();

        private readonly DataSet usageTables = new DataSet();

        public static SPUsageManager Local
        {
            get { return local; }
        }

        /// <summary>
        /// The logged rows, a table for each usage definition's TableName, as the logging database
        /// holds them.
        /// </summary>
        public DataSet UsageTables
        {
            get { return usageTables; }
        }

        /// <summary>
        /// Keeps the entry in its definition's usage table and hands it to the definition's
        /// receivers; false, keeping nothing, when the farm holds no enabled definition for it.
        /// </summary>
        public bool LogUsage(SPUsageEntry entry)
        {
            SPUsageDefinition kept;
            var definition = SPFarm.Local.UsageDefinitions.TryGetValue(entry.ParentType, out kept) ? kept as SPUsageProvider : null;
            if (definition == null || !definition.Enabled)
            {
                return false;
            }

            SPUser user = SPContext.Current.Web.CurrentUser;
            entry.User = user == null ? null : user.LoginName; // an anonymous visitor has no login
            entry.Timestamp = DateTime.UtcNow;
            var info = new SPKeyValuePairSerializationInfo();
            info.AddValue("User", entry.User);
            info.AddValue("Timestamp", entry.Timestamp);
            ((ISerializableUsageEntry)entry).GetObjectData(info);

            DataTable table = usageTables.Tables[definition.TableName];
            if (table == null)
            {
                table = usageTables.Tables.Add(definition.TableName);
                foreach (SPColumnDefinition column in definition.Columns)
                {
                    table.Columns.Add(column.CreateColumn());
                }
            }
            DataRow row = table.NewRow();
            foreach (DataColumn column in table.Columns)
            {
                object value;
                info.TryGetValue<object>(column.ColumnName, out value);
                row[column] = value ?? DBNull.Value;
            }
            table.Rows.Add(row);

            if (definition.EnableReceivers)
            {
                var imported = (SPUsageEntry)Activator.CreateInstance(definition.UsageEntryType,
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { info }, null);
                foreach (Type receiverType in definition.Receivers)
                {
                    var receiver = (SPUsageReceiver)Activator.CreateInstance(receiverType);
                    receiver.UsageImported(new SPUsageReceiverProperties(new[] { imported }));
                }
            }
            return true;
        }
    }
}
