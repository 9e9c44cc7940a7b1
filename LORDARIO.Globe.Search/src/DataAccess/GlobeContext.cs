/*
 * Buffers MediaUsage rows in memory and writes them when SaveChanges is called. The writes go over
 * a connection that must already be open; GlobeWorkScope opens it and disposes it. Each row
 * becomes one parameterized INSERT, and all the inserts of one SaveChanges share a single
 * transaction.
 */
using System;
using System.Collections.Generic;
using LORDARIO.Globe.DataAccess.DataEntities;
using Npgsql;

namespace LORDARIO.Globe.DataAccess
{
    /// <summary>
    /// Keeps the rows added to it until SaveChanges writes them to the Globe database.
    /// </summary>
    public class GlobeContext
    {
        /// <summary>
        /// $1 to $10 are positional parameters, bound in the order SaveChanges adds the values.
        /// "user" is quoted because user is a reserved word in PostgreSQL.
        /// </summary>
        private const string InsertMediaUsage = "INSERT INTO MediaUsage (SessionId, \"user\", Timestamp, Keyword, MediaAction, MediaArtist, MediaISRC, MediaProductID, MediaTitle, MediaVersionTitle) "
            + "VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10)";

        private readonly NpgsqlConnection connection;

        private readonly List<MediaUsage> mediaUsages = new List<MediaUsage>();

        internal GlobeContext(NpgsqlConnection connection)
        {
            this.connection = connection;
        }

        public void AddToMediaUsages(MediaUsage mediaUsage)
        {
            mediaUsages.Add(mediaUsage);
        }

        /// <summary>
        /// Inserts the added rows in one transaction; once written they are no longer kept.
        /// </summary>
        public void SaveChanges()
        {
            // If any insert throws, the transaction is disposed without Commit, so every row of
            // the batch is rolled back. The list is also not cleared, so a later SaveChanges tries
            // all of them again.
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var usage in mediaUsages)
                {
                    using (var command = new NpgsqlCommand(InsertMediaUsage, connection, transaction))
                    {
                        foreach (object value in new object[] { usage.SessionId, usage.User, usage.Timestamp, usage.Keyword, usage.MediaAction,
                            usage.MediaArtist, usage.MediaISRC, usage.MediaProductID, usage.MediaTitle, usage.MediaVersionTitle })
                        {
                            // A null property is sent as DBNull, since a null parameter value is
                            // not a database NULL.
                            command.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
                        }
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
            // Cleared only after Commit, so rows are dropped from memory once they are stored.
            mediaUsages.Clear();
        }
    }
}
