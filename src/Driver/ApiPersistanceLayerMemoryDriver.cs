/*
 * Stores entries in an in-memory cache keyed by string. Each cache item wraps the stored entry,
 * and reads unwrap it through Content. Listing builds a query over the cache's entries, applies
 * the optional filter and returns the results as a list.
 */
using Jalvavik.Api.Core.Cache;
using Jalvavik.Api.Persistance.Model;
using Jalvavik.Core.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace Jalvavik.Api.Persistance.Driver
{
    internal class ApiPersistanceLayerMemoryDriver : IApiPersistanceLayerDriver
    {
        private readonly IApiMemoryCache<string, ApiPersistanceLayerEntry> _memoryCache;

        public ApiPersistanceLayerMemoryDriver(IApiMemoryCache<string, ApiPersistanceLayerEntry> memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public void AddOrUpdate(string key, ApiPersistanceLayerEntry entry)
        {
            _memoryCache.AddOrUpdate(key, entry);
        }

        public IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAll(ApiPersistanceLayerGetEntryFilter? filter = null)
        {
            if (filter != null)
            {
                // Steps run in this order: the key and content filters come before Skip and Take,
                // so paging cuts the matches, as in a database. With Offset 10, Limit 5 and KeyLike
                // set, matches 11 to 15 are returned.
                var query = _memoryCache.GetAllEntries().AsQueryable();

                // Only strings that pass IsValidStr are applied; a key is kept when StrContains
                // reports that it holds KeyLike.
                if (filter.KeyLike.IsValidStr())
                    query = query.Where(x => x.Key.StrContains(filter.KeyLike!));

                // Content is matched against the JSON text from GetContentAsJson, so property
                // names as well as values can match. Each entry is serialized again on every
                // filtered listing.
                if (filter.ContentLike.IsValidStr())
                    query = query.Where(x => x.Value.Content.GetContentAsJson().StrContains(filter.ContentLike!));

                // No sort is applied, so paging follows whatever order the cache enumerates in.
                if (filter.Offset.HasValue)
                    query = query.Skip(filter.Offset.Value);

                // Limit counts here whenever it has a value. Limit 0 with KeyLike set therefore
                // returns no entries, even though Validate treats 0 as unset when deciding whether
                // a filter is empty.
                if (filter.Limit.HasValue)
                    query = query.Take(filter.Limit.Value);

                // The results are materialized into a list, so the returned set of matches is
                // fixed at call time.
                return query.Select(x => new KeyValuePair<string, ApiPersistanceLayerEntry>(x.Key, x.Value.Content)).ToList();
            }

            return _memoryCache.GetAllEntries().Select(x => new KeyValuePair<string, ApiPersistanceLayerEntry>(x.Key, x.Value.Content)).ToList();
        }

        public bool Remove(string key)
        {
            return _memoryCache.Remove(key);
        }

        public bool TryGetValue(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            var result = _memoryCache.TryGetValue(key, out var cacheEntry);
            // When the lookup misses, cacheEntry is null, so entry is null and the cache's false
            // result is returned.
            entry = cacheEntry?.Content;
            return result;
        }

        public bool TryRemove(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            var result = _memoryCache.TryRemove(key, out var cacheEntry);
            entry = cacheEntry?.Content;
            return result;
        }
    }
}
