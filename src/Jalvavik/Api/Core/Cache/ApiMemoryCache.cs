/*
 * Keeps values in a concurrent dictionary, each wrapped in an entry stamped with its store time.
 * Every read, remove and listing first sweeps out entries older than the configured age, while
 * AddOrUpdate does not sweep.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace Jalvavik.Api.Core.Cache
{
    internal class ApiMemoryCache<TKey, TValue> : IApiMemoryCache<TKey, TValue> where TKey : notnull
    {
        private readonly ConcurrentDictionary<TKey, ApiMemoryCacheEntry<TValue>> _entries = new();
        private readonly MemoryCacheOptions _options;

        public ApiMemoryCache(MemoryCacheOptions options)
        {
            _options = options;
        }

        public void AddOrUpdate(TKey key, TValue value)
        {
            // Storing a key again replaces its entry, so its StoredAt time starts over.
            _entries[key] = new ApiMemoryCacheEntry<TValue>(value);
        }

        public bool TryGetValue(TKey key, [NotNullWhen(true)] out ApiMemoryCacheEntry<TValue>? entry)
        {
            // Sweeping first means an expired entry is never returned, even if it is still in the
            // dictionary.
            RemoveExpired();
            return _entries.TryGetValue(key, out entry);
        }

        public bool TryRemove(TKey key, [NotNullWhen(true)] out ApiMemoryCacheEntry<TValue>? entry)
        {
            RemoveExpired();
            return _entries.TryRemove(key, out entry);
        }

        public bool Remove(TKey key)
        {
            return TryRemove(key, out _);
        }

        public IEnumerable<KeyValuePair<TKey, ApiMemoryCacheEntry<TValue>>> GetAllEntries()
        {
            RemoveExpired();
            return _entries;
        }

        private void RemoveExpired()
        {
            // A value of zero or less turns expiry off, so the sweep does nothing.
            if (_options.DataExpirationSeconds <= 0)
                return;

            // With 60 seconds, an entry stored 61 seconds ago lies before this cutoff and is
            // dropped.
            var oldest = DateTime.UtcNow.AddSeconds(-_options.DataExpirationSeconds);
            // The key-and-value overload removes an entry only while the key still maps to that
            // same entry object, so an entry replaced meanwhile by AddOrUpdate stays.
            foreach (var item in _entries.Where(x => x.Value.StoredAt < oldest))
                _entries.TryRemove(item);
        }
    }
}
