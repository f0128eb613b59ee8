/*
 * Passes storage calls to the driver held in options. Reads, writes and removals go straight to
 * that driver. Bare content is first wrapped into an entry stamped with the current UTC time. On
 * validates any filter, fetches the driver's matching entries, converts each to a typed entry and
 * hands the list to a selector.
 */
using Microsoft.Extensions.Options;
using Jalvavik.Api.Persistance.Model;
using Jalvavik.Api.Persistance.Selector;
using System.Diagnostics.CodeAnalysis;

namespace Jalvavik.Api.Persistance
{
    internal class ApiPersistanceLayer : IApiPersistanceLayer
    {
        private readonly ApiPersistanceLayerOptions _options;

        public ApiPersistanceLayer(IOptions<ApiPersistanceLayerOptions> options)
        {
            _options = options.Value;
            // Validate throws when no driver was set, so a missing driver fails when the layer is
            // constructed rather than on first use.
            _options.Validate();
        }

        public void AddOrUpdate(string key, ApiPersistanceLayerEntry entry)
        {
            _options.Driver.AddOrUpdate(key, entry);
        }

        public void AddOrUpdate(string key, object content)
        {
            AddOrUpdate(key, new ApiPersistanceLayerEntry() { Content = content, UpdatedAt = DateTime.UtcNow });
        }

        public IApiPersistanceLayerTypedSelector<TType> On<TType>(ApiPersistanceLayerGetEntryFilter? filter = null) where TType : class
        {
            filter?.Validate();

            // ToList runs the conversion at once, so a single entry whose content cannot become
            // TType makes On itself throw InvalidCastException.
            return new ApiPersistanceLayerTypedSelector<TType>(_options.Driver.GetAll(filter).Select(x =>
            {
                return new KeyValuePair<string, ApiPersistanceLayerTypedEntry<TType>>(x.Key, x.Value.TypedEntry<TType>());
            }).ToList());
        }

        public bool Remove(string key)
        {
            return _options.Driver.Remove(key);
        }

        public bool TryGetValue(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            return _options.Driver.TryGetValue(key, out entry);
        }

        public bool TryRemove(string key, [NotNullWhen(true)] out ApiPersistanceLayerEntry? entry)
        {
            return _options.Driver.TryRemove(key, out entry);
        }
    }
}
