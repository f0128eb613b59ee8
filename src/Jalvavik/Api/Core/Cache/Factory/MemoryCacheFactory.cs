/*
 * Creates the in-memory cache behind its interface from the given expiry options.
 */
namespace Jalvavik.Api.Core.Cache.Factory
{
    internal static class MemoryCacheFactory
    {
        public static IApiMemoryCache<TKey, TValue> Create<TKey, TValue>(MemoryCacheOptions options) where TKey : notnull
        {
            return new ApiMemoryCache<TKey, TValue>(options);
        }
    }
}
