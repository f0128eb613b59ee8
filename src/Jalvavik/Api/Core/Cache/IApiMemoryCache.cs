using System.Diagnostics.CodeAnalysis;

namespace Jalvavik.Api.Core.Cache
{
    /// <summary>
    /// Key-value store kept in memory; each value is wrapped in an entry that records when it was stored.
    /// </summary>
    internal interface IApiMemoryCache<TKey, TValue> where TKey : notnull
    {
        void AddOrUpdate(TKey key, TValue value);

        bool TryGetValue(TKey key, [NotNullWhen(true)] out ApiMemoryCacheEntry<TValue>? entry);

        bool TryRemove(TKey key, [NotNullWhen(true)] out ApiMemoryCacheEntry<TValue>? entry);

        bool Remove(TKey key);

        IEnumerable<KeyValuePair<TKey, ApiMemoryCacheEntry<TValue>>> GetAllEntries();
    }
}
