namespace Jalvavik.Api.Core.Cache
{
    internal class ApiMemoryCacheEntry<TValue>
    {
        public ApiMemoryCacheEntry(TValue content)
        {
            Content = content;
        }

        public TValue Content { get; }

        /// <summary>
        /// UTC time the value was stored, used for expiration.
        /// </summary>
        public DateTime StoredAt { get; } = DateTime.UtcNow;
    }
}
