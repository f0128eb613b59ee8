using System.Collections.Generic;

namespace Jalvavik.Api.Persistance;
public interface IApiPersistanceLayerOnSelector
{
    /// <summary>
    /// Yields contents only, in entry order, without keys.
    /// </summary>
    IEnumerable<object> GetAllValues();

    IEnumerable<KeyValuePair<string, ApiPersistanceLayerEntry>> GetAllEntries();
}
