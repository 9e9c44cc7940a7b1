using System;
using Npgsql;

namespace LORDARIO.Globe.DataAccess
{
    /// <summary>
    /// One unit of work on the Globe database; disposing it releases the connection.
    /// </summary>
    public class GlobeWorkScope : IDisposable
    {
        private readonly NpgsqlConnection connection;

        private readonly GlobeContext currentContext;

        public GlobeWorkScope(string connectionString)
        {
            connection = new NpgsqlConnection(connectionString);
            connection.Open();
            currentContext = new GlobeContext(connection);
        }

        public GlobeContext CurrentContext
        {
            get { return currentContext; }
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
