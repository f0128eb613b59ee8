/*
 * Typed result of a listing, readable either as key-entry pairs or as contents alone.
 */
using Jalvavik.Api.Persistance.Model;

namespace Jalvavik.Api.Persistance.Selector
{
    public interface IApiPersistanceLayerTypedSelector<TType>
        where TType : class
    {
        IEnumerable<TType?> GetAllValues();

        IEnumerable<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> GetAllEntries();
    }
}
