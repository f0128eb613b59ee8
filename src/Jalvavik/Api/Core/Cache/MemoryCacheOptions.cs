namespace Jalvavik.Api.Core.Cache
{
    internal class MemoryCacheOptions
    {
        /// <summary>
        /// Entries older than this many seconds are dropped; zero or less (-1) keeps them for ever.
        /// </summary>
        public int DataExpirationSeconds { get; set; }
    }
}
