/*
 * Pairs content of one class type with its update time. GetContentAsJson uses default
 * System.Text.Json settings, so null content gives the text null.
 */
using System.Text.Json;

namespace Jalvavik.Api.Persistance.Model
{
    public class ApiPersistanceLayerTypedEntry<TContentType>
       where TContentType : class
    {
        public required TContentType? Content { get; set; }
        public required DateTime UpdatedAt { get; set; }

        public string GetContentAsJson()
        {
            return JsonSerializer.Serialize(Content);
        }
    }
}
