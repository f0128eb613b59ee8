using Jalvavik.Api.Core.Abstractions.Paths;
using System.Collections.Generic;
using System.Linq;

namespace Jalvavik.Api.Persistance;
internal class ApiPersistanceLayerOnSelector : IApiPersistanceLayerOnSelector
{
    /// <summary>
    /// Kept by reference, not copied.
    /// </summary>
    private readonly IList<KeyValuePair<string, ApiPersistanceLayerEntry>> _entries;

    private readonly IList<object> _values;

    public ApiPersistanceLayerOnSelector(IList<KeyValuePair<string, ApiPersistanceLayerEntry>> entries)
    {
        _entries = entries;
        // Contents are copied once here, so later changes to an entry's Content are not seen by
        // GetAllValues, while GetAllEntries reflects the stored list.
        _values = _entries.Select(x => x.Value.Content).ToList();
    }
    public IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAllEntries()
    => _entries;
    public IEnumerable<object> GetAllValues()
     => _values;
}
