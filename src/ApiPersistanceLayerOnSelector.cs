/*
 * Read-only views over a fixed set of key/entry pairs, one typed and one untyped, each exposing
 * both the pairs and just their contents.
 */
using Jalvavik.Api.Persistance.Model;
using System.Collections.Generic;
using System.Linq;

namespace Jalvavik.Api.Persistance
{
    internal class ApiPersistanceLayerOnSelector<TType> : IApiPersistanceLayerOnSelector<TType> where TType : class
    {
        private readonly IList<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> _entries;
        private readonly IList<TType> _values;


        public ApiPersistanceLayerOnSelector(IList<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> entries)
        {
            _entries = entries;
            // Contents are copied into a new list once here; the entries list is kept by
            // reference, so later edits to it show in GetAllEntries but not in GetAllValues.
            _values = _entries.Select(x => x.Value.Content).ToList();
        }

        public IEnumerable<KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>> GetAllEntries()
        {
            return _entries;
        }

        public IEnumerable<TType> GetAllValues()
        {
            return _values;
        }
    }

    internal class ApiPersistanceLayerOnSelector : IApiPersistanceLayerOnSelector
    {
        private readonly IList<KeyValuePair<string, ApiPersistanceLayerEntry>> _entries;

        private readonly IList<object> _values;

        public ApiPersistanceLayerOnSelector(IList<KeyValuePair<string, ApiPersistanceLayerEntry>> entries)
        {
            _entries = entries;
            // Same one-time copy of contents as the typed selector, here as plain objects.
            _values = _entries.Select(x => x.Value.Content).ToList();
        }
        public IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAllEntries()
        => _entries;
        public IEnumerable<object> GetAllValues()
         => _values;
    }
}
