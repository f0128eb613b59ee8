/*
 * Untyped stored value with its update time, convertible on demand into a typed entry.
 */
using System;

namespace Jalvavik.Api.Persistance
{
    public class ApiPersistanceLayerEntry : ApiPersistanceLayerTypedEntry<object>
    {
        public ApiPersistanceLayerEntry(object content, DateTime updatedAt) : base(content, updatedAt)
        {

        }
        public ApiPersistanceLayerTypedEntry<TType> TypedEntry<TType>() where TType : class
        {
            if (Content is TType content)
            {
                return new(content, UpdatedAt);
            }
            // Content of any other type fails here instead of returning null.
            throw new InvalidCastException($"From {Content.GetType()} to {typeof(TType)}");
        }
    }
}
