/*
 * Stores entries as rows of one Persistances table through Dapper. Each row holds the key, the
 * content serialized to JSON, and creation and update times. Subclasses supply the connection and
 * the WHERE text for filtered listings. Every operation opens its own connection and disposes it
 * when done. Reads turn the stored JSON back into content through ContentFromJson, and TypedEntry
 * finishes the conversion later.
 */
using Dapper;
using Jalvavik.Api.Persistance.Driver;
using Jalvavik.Api.Persistance.Model;
using Jalvavik.Core.Extensions;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace Jalvavik.Api.Persistance.MySqlDriver
{
    public abstract class ApiPersistanceLayerDbDriver : IApiPersistanceLayerDriver
    {
        protected readonly string _connectionString;

        public ApiPersistanceLayerDbDriver(string connectionString)
        {
            _connectionString = connectionString;
            // The base constructor calls the abstract CreateConnection, so a subclass's
            // CreateConnection runs before that subclass's own constructor body. At that point it
            // can rely only on _connectionString, which is assigned just above.
            EnsureTableCreated();
        }

        public void AddOrUpdate(string key, ApiPersistanceLayerEntry entry)
        {
            using var connection = CreateConnection();
            // A row is found by Storekey and, if present, updated by its Id, so Id and CreatedAt
            // stay as set at the first insert.
            var persistance = connection.QuerySingleOrDefault<Persistance>("SELECT * FROM Persistances WHERE Storekey = @key", new { key });
            if (persistance == null)
            {
                // CreatedAt is stamped in UTC; UpdatedAt is the caller's entry.UpdatedAt.
                connection.Execute("INSERT INTO Persistances (Id, Storekey, Content, CreatedAt, UpdatedAt) VALUES (@Id, @Storekey, @Content, @CreatedAt, @UpdatedAt)", new { Id = Guid.NewGuid().ToString(), Storekey = key, Content = JsonSerializer.Serialize(entry.Content), CreatedAt = DateTime.UtcNow, UpdatedAt = entry.UpdatedAt });
            }
            else
            {
                // Content is stored as JSON: a string abc is saved with its quotes, and an object
                // as its JSON object text.
                connection.Execute("UPDATE Persistances SET Content = @Content, UpdatedAt = @UpdatedAt WHERE Id = @Id", new { persistance.Id, Content = JsonSerializer.Serialize(entry.Content), UpdatedAt = entry.UpdatedAt });
            }
        }

        public IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAll(ApiPersistanceLayerGetEntryFilter? filter = null)
        {
            // Each subclass builds the condition text, and the filter object goes to Dapper as the
            // parameter source, so the clause can refer to @Offset, @Limit, @KeyLike and
            // @ContentLike. A clause that fails IsValidStr selects every row.
            var clause = CompileFilterClause(filter);

            using var connection = CreateConnection();
            // Content comes back as the JSON text, which TypedEntry later parses; a stored string
            // comes back as itself.
            return connection.Query<Persistance>("SELECT * FROM Persistances" + (clause.IsValidStr() ? " WHERE " + clause : string.Empty), filter).ToList().Select(p => new KeyValuePair<string, ApiPersistanceLayerEntry>(p.Storekey, new ApiPersistanceLayerEntry() { Content = ContentFromJson(p.Content), UpdatedAt = p.UpdatedAt })).ToList();
        }

        protected abstract string CompileFilterClause(ApiPersistanceLayerGetEntryFilter? filter = null);

        public bool Remove(string key)
        {
            using var connection = CreateConnection();
            // Execute returns the number of affected rows. Storekey is UNIQUE, so true means
            // exactly one row was deleted.
            return connection.Execute("DELETE FROM Persistances WHERE Storekey = @key", new { key }) > 0;
        }

        public bool TryGetValue(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            using var connection = CreateConnection();
            // QuerySingleOrDefault gives null when no row has the key. The UNIQUE Storekey keeps
            // it from finding more than one.
            var p = connection.QuerySingleOrDefault<Persistance>("SELECT * FROM Persistances WHERE Storekey = @key", new { key });
            if (p != null)
            {
                entry = new ApiPersistanceLayerEntry() { Content = ContentFromJson(p.Content), UpdatedAt = p.UpdatedAt };
                return true;
            }
            else
            {
                entry = null;
                return false;
            }
        }

        public bool TryRemove(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            using var connection = CreateConnection();
            var p = connection.QuerySingleOrDefault<Persistance>("SELECT * FROM Persistances WHERE Storekey = @key", new { key });
            if (p != null)
            {
                entry = new ApiPersistanceLayerEntry() { Content = ContentFromJson(p.Content), UpdatedAt = p.UpdatedAt };
                // The result comes from the DELETE's row count, not the earlier read. A row
                // deleted by another caller in between gives false while entry is already filled.
                return connection.Execute("DELETE FROM Persistances WHERE Storekey = @key", new { key }) > 0;
            }
            else
            {
                entry = null;
                return false;
            }
        }

        protected abstract IDbConnection CreateConnection();

        /// <summary>
        /// A serialized string starts with a quote and is read back as the string it holds.
        /// </summary>
        private static object ContentFromJson(string json)
        {
            // For example, the stored text "abc" with its quotes comes back as abc, while {"Id":1}
            // or 42 stays JSON text for TypedEntry to parse.
            return json.StartsWith('"') ? JsonSerializer.Deserialize<string>(json)! : json;
        }

        private void EnsureTableCreated()
        {
            using var connection = CreateConnection();
            // IF NOT EXISTS lets every driver construction run this without failing. A table that
            // already exists keeps its own columns, which are not checked.
            connection.Execute(@"
            CREATE TABLE IF NOT EXISTS Persistances (
                Id VARCHAR(255) PRIMARY KEY,
                Storekey VARCHAR(255) UNIQUE NOT NULL,
                Content TEXT,
                CreatedAt DATETIME NOT NULL,
                UpdatedAt DATETIME NOT NULL
            )");
        }

        /// <summary>
        /// Row shape that Dapper maps the SELECT * columns onto by name. Content holds the JSON
        /// text written by AddOrUpdate.
        /// </summary>
        private class Persistance
        {
            public required string Id { get; set; }

            public required string Storekey { get; set; }

            public required string Content { get; set; }

            public required DateTime CreatedAt { get; set; }

            public required DateTime UpdatedAt { get; set; }
        }
    }
}
