/*
 * In-memory driver that keeps persistence entries in a string-keyed memory cache; the cache wraps
 * each entry in its own cache entry, so every read unwraps Content before handing the entry back.
 */
using Microsoft.Extensions.DependencyInjection;
using Jalvavik.Api.Core.Cache;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace Jalvavik.Api.Persistance
{
    internal class ApiPersistanceLayerMemoryDriver : IApiPersistanceLayerDriver
    {
        private readonly IApiMemoryCache<string, ApiPersistanceLayerEntry> _memoryCache;

        public ApiPersistanceLayerMemoryDriver(IApiMemoryCache<string, ApiPersistanceLayerEntry> memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public bool UsesCache => true;

        public void AddOrUpdate(string key, ApiPersistanceLayerEntry value)
        {
            _memoryCache.AddOrUpdate(key, value);
        }
        public IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAll(Expression<Func<ApiPersistanceLayerEntry, bool>>? predicate = null)
        {
            if (predicate is not null)
            {
                // The expression is compiled on each call, then tested against the unwrapped entry
                // of each cached item.
                var condition = predicate.Compile();
                // ToList returns a snapshot, so later cache changes do not alter the returned
                // sequence.
                return _memoryCache.GetAllEntries().Where(x => condition(x.Value.Content)).Select(x => new KeyValuePair<string, ApiPersistanceLayerEntry>(x.Key, x.Value.Content)).ToList();
            }
            return _memoryCache.GetAllEntries().Select(x => new KeyValuePair<string, ApiPersistanceLayerEntry>(x.Key, x.Value.Content)).ToList();
        }

        public bool Remove(string key, out ApiPersistanceLayerEntry? entry)
        {
            bool result = _memoryCache.Remove(key, out ApiMemoryCacheEntry<ApiPersistanceLayerEntry>? e);
            // When the cache yields no wrapper, the out entry is null and the cache's result flag
            // is passed through unchanged.
            entry = e?.Content;
            return result;
        }

        public void SetDataExpirationSeconds(int seconds)
        {

        }

        public bool TryGetValue(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            // Same unwrapping as Remove; entry ends up null when no wrapper comes back.
            bool result = _memoryCache.TryGetValue(key, out ApiMemoryCacheEntry<ApiPersistanceLayerEntry>? e);
            entry = e?.Content;
            return result;
        }

        public bool TryRemove(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            bool result = _memoryCache.TryRemove(key, out ApiMemoryCacheEntry<ApiPersistanceLayerEntry>? e);
            entry = e?.Content;
            return result;
        }
    }
}
