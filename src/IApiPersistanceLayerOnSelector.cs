/*
 * Read-only selector contracts returning matched entries either as typed pairs and values or as
 * untyped pairs and plain objects.
 */
using Jalvavik.Api.Persistance.Model;
using System.Collections.Generic;

namespace Jalvavik.Api.Persistance
{
    public interface IApiPersistanceLayerOnSelector<TType> where TType : class
    {
        IEnumerable<TType> GetAllValues();
        IEnumerable<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> GetAllEntries();
    }

    public interface IApiPersistanceLayerOnSelector
    {
        IEnumerable<object> GetAllValues();

        IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAllEntries();
    }
}
