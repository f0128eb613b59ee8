/*
 * Holds the results of a typed listing. It keeps the key-entry pairs it receives and, once at
 * construction, a separate list of their contents in the same order. Both getters return those
 * stored lists, so repeated calls do no new work and return the same items.
 */
using Jalvavik.Api.Persistance.Model;

namespace Jalvavik.Api.Persistance.Selector
{
    internal class ApiPersistanceLayerTypedSelector<TType> : IApiPersistanceLayerTypedSelector<TType>
        where TType : class
    {
        private readonly IList<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> _entries;
        private readonly IList<TType?> _values;

        public ApiPersistanceLayerTypedSelector(IList<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> entries)
        {
            _entries = entries;
            _values = _entries.Select(x => x.Value.Content).ToList();
        }

        public IEnumerable<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> GetAllEntries()
        {
            return _entries;
        }

        public IEnumerable<TType?> GetAllValues()
        {
            return _values;
        }
    }
}
