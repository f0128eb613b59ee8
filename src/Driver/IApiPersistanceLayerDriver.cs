/*
 * Lists what a storage backend provides to the persistence layer: keyed add-or-update, lookup,
 * removal that returns the removed entry, plain removal that reports success, and a listing with
 * an optional filter.
 */
using Jalvavik.Api.Persistance.Model;
using System.Diagnostics.CodeAnalysis;

namespace Jalvavik.Api.Persistance.Driver
{
    public interface IApiPersistanceLayerDriver
    {
        void AddOrUpdate(string key, ApiPersistanceLayerEntry entry);

        bool TryGetValue(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry);

        bool TryRemove(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry);

        bool Remove(string key);

        IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAll(ApiPersistanceLayerGetEntryFilter? filter = null);
    }
}
