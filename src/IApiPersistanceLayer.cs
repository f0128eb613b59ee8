/*
 * Public surface of the persistence layer: the keyed operations of a driver, an overload that
 * wraps bare content with a timestamp, and On, which lists entries with their content converted to
 * a class type.
 */
using Jalvavik.Api.Persistance.Model;
using Jalvavik.Api.Persistance.Selector;
using System.Diagnostics.CodeAnalysis;

namespace Jalvavik.Api.Persistance
{
    public interface IApiPersistanceLayer
    {
        void AddOrUpdate(string key, ApiPersistanceLayerEntry entry);

        void AddOrUpdate(string key, object content);

        bool TryGetValue(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry);

        bool TryRemove(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry);

        bool Remove(string key);

        IApiPersistanceLayerTypedSelector<TType> On<TType>(ApiPersistanceLayerGetEntryFilter? filter = null) where TType : class;
    }
}
