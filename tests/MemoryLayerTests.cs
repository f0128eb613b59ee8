/*
 * Checks the in-memory persistance layer, which registration picks when no driver is given. The
 * tests cover replacing, reading, removing, listing and filtering entries, typed access, and how
 * registration treats a null delegate or a missing driver. Each test stores records under string
 * keys and then checks the counts, keys or contents it gets back.
 */
using Jalvavik.Api.Core.Dependency;
using Jalvavik.Api.Persistance;
using Jalvavik.Api.Persistance.Dependency;
using Jalvavik.Api.Persistance.Model;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jalvavik.Api.Persistance.Tests
{
    public record Person(string Name, int Age);

    public class MemoryLayerTests
    {
        private static IApiPersistanceLayer Layer()
        {
            // Calling AddPersistanceLayerSupport without options sets up the in-memory store, and
            // each call builds a new provider.
            return new ServiceCollection().AddPersistanceLayerSupport().BuildServiceProvider().GetRequiredService<IApiPersistanceLayer>();
        }

        [Fact]
        public void AddOrUpdate_SecondStoreReplacesTheFirst()
        {
            var layer = Layer();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));
            // The second store passes a ready entry instead of a bare value, and its Content is
            // expected to replace the first.
            layer.AddOrUpdate("user:1", new ApiPersistanceLayerEntry() { Content = new Person("Ada", 37), UpdatedAt = DateTime.UtcNow });

            Assert.True(layer.TryGetValue("user:1", out var entry));
            Assert.Equal(new Person("Ada", 37), entry.Content);
            // Exactly one value shows the replacement did not add a second entry.
            Assert.Single(layer.On<Person>().GetAllValues());
        }

        [Fact]
        public void TryGetValue_GivesTheEntryAsItsType()
        {
            var layer = Layer();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));

            Assert.True(layer.TryGetValue("user:1", out var entry));
            Assert.Equal("Ada", entry.TypedEntry<Person>().Content!.Name);
            // A key that was never stored gives false instead of throwing.
            Assert.False(layer.TryGetValue("user:2", out _));
        }

        [Fact]
        public void Remove_AndTryRemove_DropTheEntry()
        {
            var layer = Layer();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));
            layer.AddOrUpdate("user:2", new Person("Alan", 41));

            Assert.True(layer.Remove("user:1"));
            // The key is already gone, so the second Remove reports false.
            Assert.False(layer.Remove("user:1"));
            Assert.True(layer.TryRemove("user:2", out var removed));
            Assert.Equal("Alan", removed.TypedEntry<Person>().Content!.Name);
            Assert.False(layer.TryGetValue("user:2", out _));
        }

        [Fact]
        public void On_ListsAllEntriesAsTheType()
        {
            var layer = Layer();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));
            layer.AddOrUpdate("user:2", new Person("Alan", 41));

            var selector = layer.On<Person>();
            // Keys are sorted before comparing because the store lists entries in no fixed order.
            Assert.Equal(["user:1", "user:2"], selector.GetAllEntries().Select(x => x.Key).Order());
            Assert.Equal(["Ada", "Alan"], selector.GetAllValues().Select(x => x!.Name).Order());
        }

        [Fact]
        public void OlderEntryPoint_GivesAWorkingLayer()
        {
            // The AddPresistanceLayerSupport entry point, spelled as it stands, is expected to
            // give a working in-memory layer too.
            var layer = new ServiceCollection().AddPresistanceLayerSupport().BuildServiceProvider().GetRequiredService<IApiPersistanceLayer>();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));

            Assert.True(layer.TryGetValue("user:1", out var entry));
            Assert.Equal(new Person("Ada", 36), entry.Content);
        }

        [Fact]
        public void Registration_RefusesANullDelegateAndAMissingDriver()
        {
            // A null configuration delegate is refused while registering, before any provider is
            // built.
            Assert.Throws<InvalidOperationException>(() => new ServiceCollection().AddPersistanceLayerSupport(null!));

            var provider = new ServiceCollection().AddPersistanceLayerSupport(o => { }).BuildServiceProvider();
            // An empty delegate sets no driver, so resolving the layer throws.
            Assert.Throws<InvalidOperationException>(() => provider.GetRequiredService<IApiPersistanceLayer>());
        }

        [Fact]
        public void On_RefusesAFilterWithNothingSet()
        {
            // A zero offset and a white-space KeyLike are expected to count as an empty filter,
            // which On refuses.
            Assert.Throws<InvalidOperationException>(() => Layer().On<Person>(new ApiPersistanceLayerGetEntryFilter() { Offset = 0, KeyLike = " " }));
        }

        [Fact]
        public void On_MatchesKeyLikeAndContentLikeIgnoringCase()
        {
            var layer = Layer();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));
            layer.AddOrUpdate("user:2", new Person("Alan", 41));
            layer.AddOrUpdate("admin:1", new Person("Grace", 45));

            // "USER" finds both lowercase user keys, because matching ignores case.
            Assert.Equal(2, layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "USER" }).GetAllValues().Count());
            // Both conditions must hold, and only user:2 passes the key and content conditions
            // together.
            var match = Assert.Single(layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "user", ContentLike = "alan" }).GetAllEntries());
            Assert.Equal("user:2", match.Key);
        }

        [Fact]
        public void On_PagesTheMatchesAfterFiltering()
        {
            // The store has no fixed order, so counts and keys are checked, not positions.
            var layer = Layer();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));
            layer.AddOrUpdate("user:2", new Person("Alan", 41));
            layer.AddOrUpdate("admin:1", new Person("Grace", 45));
            layer.AddOrUpdate("admin:2", new Person("Linus", 30));

            // Two keys match "admin", and skipping one leaves a single match, so the filter runs
            // before the paging.
            var rest = Assert.Single(layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "admin", Offset = 1 }).GetAllEntries());
            Assert.StartsWith("admin:", rest.Key);
            // A limit of 2 with exactly two admin matches returns both.
            Assert.Equal(2, layer.On<Person>(new ApiPersistanceLayerGetEntryFilter() { KeyLike = "admin", Limit = 2 }).GetAllValues().Count());
        }

        [Fact]
        public void TypedEntry_ToAWrongTypeThrows()
        {
            var layer = Layer();
            layer.AddOrUpdate("user:1", new Person("Ada", 36));

            Assert.True(layer.TryGetValue("user:1", out var entry));
            Assert.Throws<InvalidCastException>(() => entry.TypedEntry<Uri>());
            // The stored values are Person records, so asking for them as Uri is expected to fail
            // in On itself.
            Assert.Throws<InvalidCastException>(() => layer.On<Uri>());
        }
    }
}
