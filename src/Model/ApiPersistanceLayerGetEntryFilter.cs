/*
 * Holds listing criteria: paging by Offset and Limit, plus substring matches on key or content.
 * Validate throws when both numbers are null or zero and neither string passes IsValidStr.
 */
using Jalvavik.Core.Extensions;

namespace Jalvavik.Api.Persistance.Model
{
    public sealed class ApiPersistanceLayerGetEntryFilter
    {
        public int? Offset { get; set; }
        public int? Limit { get; set; }
        public string? KeyLike { get; set; }
        public string? ContentLike { get; set; }

        internal void Validate()
        {
            if ((Offset ?? 0) == 0 && (Limit ?? 0) == 0 && !KeyLike.IsValidStr() && !ContentLike.IsValidStr())
                throw new InvalidOperationException("At least one valid filter is required");
        }
    }
}
