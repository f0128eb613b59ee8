/*
 * Contract for storage backends holding entries under string keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace Jalvavik.Api.Persistance
{
    public interface IApiPersistanceLayerDriver
    {
        bool UsesCache { get; }

        void SetDataExpirationSeconds(int seconds);
        void AddOrUpdate(string key, ApiPersistanceLayerEntry value);

        /// <summary>
        /// A true result guarantees a non-null entry; Remove carries no such guarantee.
        /// </summary>
        bool TryGetValue(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry);
        bool TryRemove(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry);
        bool Remove(string key, out ApiPersistanceLayerEntry? entry);

        /// <summary>
        /// The optional filter tests the untyped entry wrapper, so it can check UpdatedAt as well
        /// as the content.
        /// </summary>
        IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAll(Expression<Func<ApiPersistanceLayerEntry, bool>>? predicate = null);
    }
}
