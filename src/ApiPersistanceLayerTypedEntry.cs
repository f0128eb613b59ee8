/*
 * Pairs a stored value of a reference type with the time it was last updated; both parts stay
 * settable after construction.
 */
namespace Jalvavik.Api.Persistance
{
    public class ApiPersistanceLayerTypedEntry<TValue> where TValue : class
    {
        public ApiPersistanceLayerTypedEntry(TValue content, DateTime updatedAt)
        {
            Content = content;
            UpdatedAt = updatedAt;
        }

        public TValue Content { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
