/*
 * Runs the layer against a MySQL database through the MySQL driver, with the connection string
 * read from an environment variable. Each test starts by emptying the store and then stores,
 * reads, filters, pages and removes records, checking what comes back. This covers SQL-side
 * filtering, the return of a plain string as itself, and a quote in KeyLike being treated as a
 * value.
 */
using Jalvavik.Api.Persistance.Dependency;
using Jalvavik.Api.Persistance.Model;
using Jalvavik.Api.Persistance.MySqlDriver;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalvavik.Api.Persistance.Tests
{
    /// <summary>
    /// Runs on the MariaDB that .ci/run starts; the connection string comes from PERSISTANCE_MYSQL_CONNECTION.
    /// </summary>
    public class MySqlDriverTests
    {
        private static IApiPersistanceLayer EmptyLayer()
        {
            // Without the variable the tests fail at once with a clear message, instead of trying
            // a default connection.
            var connectionString = Environment.GetEnvironmentVariable("PERSISTANCE_MYSQL_CONNECTION")
                ?? throw new InvalidOperationException("PERSISTANCE_MYSQL_CONNECTION is not set: run the tests through .ci/run or see the README");
            var layer = new ServiceCollection()
                .AddPersistanceLayerSupport(o => o.UseDriver(new ApiPersistanceLayerMySqlDriver(connectionString)))
                .BuildServiceProvider().GetRequiredService<IApiPersistanceLayer>();
            // Every stored entry is listed as object and removed by key, so each test sees only
            // the rows it writes.
            foreach (var entry in layer.On<object>().GetAllEntries())
                layer.Remove(entry.Key);
            return layer;
        }

        [Fact]
        public void Layer_KeepsItsEntriesInTheDatabase()
        {
            var layer = EmptyLayer();
            layer.AddOrUpdate("user:1", new Person("Ada", 35));
            // Storing user:1 again replaces the earlier record, so three records remain, not four.
            layer.AddOrUpdate("user:1", new Person("Ada", 36));
            layer.AddOrUpdate("user:2", new Person("Alan", 41));
            layer.AddOrUpdate("admin:1", new Person("Grace", 45));

            Assert.True(layer.TryGetValue("user:1", out var entry));
            Assert.Equal(new Person("Ada", 36), entry.TypedEntry<Person>().Content);
            Assert.Equal(3, layer.On<Person>().GetAllValues().Count());
            // "USER" matching the lowercase keys relies on LIKE ignoring case in the database's
            // collation.
            Assert.Equal(["user:1", "user:2"], layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "USER" }).GetAllEntries().Select(x => x.Key).Order());
            Assert.Equal("Alan", Assert.Single(layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { ContentLike = "alan" }).GetAllValues())!.Name);
            // Two keys match "user", and an offset of 1 leaves one.
            Assert.Single(layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "user", Offset = 1 }).GetAllValues());
            // With three rows, an offset of 1 and a limit of 5 return the remaining two.
            Assert.Equal(2, layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { Offset = 1, Limit = 5 }).GetAllValues().Count());

            Assert.True(layer.Remove("user:2"));
            Assert.False(layer.Remove("user:2"));
            // TryRemove also hands back the removed entry, so its content can still be read.
            Assert.True(layer.TryRemove("admin:1", out var removed));
            Assert.Equal("Grace", removed.TypedEntry<Person>().Content!.Name);
            Assert.Equal("user:1", Assert.Single(layer.On<Person>().GetAllEntries()).Key);
        }

        [Fact]
        public void TryGetValue_GivesAStoredStringBackAsItself()
        {
            var layer = EmptyLayer();
            layer.AddOrUpdate("greeting", "hello");

            Assert.True(layer.TryGetValue("greeting", out var entry));
            Assert.Equal("hello", entry.TypedEntry<string>().Content);
            // Read as object, the stored string comes back as the same string value.
            Assert.Equal("hello", Assert.Single(layer.On<object>().GetAllValues()));
        }

        [Fact]
        public void On_TakesAQuoteInKeyLikeAsAValue()
        {
            var layer = EmptyLayer();
            layer.AddOrUpdate("note:o'brien", new Person("Flann", 55));
            layer.AddOrUpdate("note:obrien", new Person("Other", 20));

            // The quote reaches the database as a parameter value, so "o'b" matches only the key
            // that contains it, not note:obrien.
            Assert.Equal("note:o'brien", Assert.Single(layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "o'b" }).GetAllEntries()).Key);
        }
    }
}
