/*
 * Converts an untyped entry to a typed one. Content that is already the target type is reused as
 * it is. A string is parsed as JSON into the type, and text that is not valid JSON throws the
 * serializer's JsonException. Anything else, null included, throws InvalidCastException. Both
 * successful paths keep UpdatedAt.
 */
using System.Text.Json;

namespace Jalvavik.Api.Persistance.Model
{
    public class ApiPersistanceLayerEntry : ApiPersistanceLayerTypedEntry<object>
    {
        public ApiPersistanceLayerTypedEntry<TContentType> TypedEntry<TContentType>()
            where TContentType : class
        {
            if (Content is TContentType tContent)
                return new ApiPersistanceLayerTypedEntry<TContentType>() { Content = tContent, UpdatedAt = UpdatedAt };

            // Database drivers hand back content other than a string as JSON text; a JSON null gives
            // InvalidCastException.
            if (Content is string contentAsJson)
                return new ApiPersistanceLayerTypedEntry<TContentType>() { Content = JsonSerializer.Deserialize<TContentType>(contentAsJson) ?? throw new InvalidCastException($"{typeof(TContentType)} from {contentAsJson}"), UpdatedAt = UpdatedAt };

            throw new InvalidCastException($"From {Content?.GetType()} to {typeof(TContentType)}");
        }
    }
}
