/*
 * Registers the persistence layer in one of two ways. Without arguments, it builds one in-memory
 * driver over a cache created with DataExpirationSeconds -1 and registers a singleton around it,
 * so every resolution shares that store. With a configuration action, it binds options through the
 * options system and registers the layer as transient.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Jalvavik.Api.Core.Cache;
using Jalvavik.Api.Core.Cache.Factory;
using Jalvavik.Api.Persistance.Driver;
using Jalvavik.Api.Persistance.Model;

namespace Jalvavik.Api.Persistance.Dependency
{
    public static class ApiInjectorExtension
    {
        public static IServiceCollection AddPersistanceLayerSupport(this IServiceCollection services)
        {
            var localOptions = new ApiPersistanceLayerOptions();

            var memoryCacheConfiguration = new MemoryCacheOptions() { DataExpirationSeconds = -1 };
            localOptions.UseDriver(new ApiPersistanceLayerMemoryDriver(MemoryCacheFactory.Create<string, ApiPersistanceLayerEntry>(memoryCacheConfiguration)));

            services.AddSingleton<IApiPersistanceLayer>(x => new ApiPersistanceLayer(Options.Create(localOptions)));

            return services;
        }

        public static IServiceCollection AddPersistanceLayerSupport(this IServiceCollection services, Action<ApiPersistanceLayerOptions> options)
        {
            if (options == null)
                throw new InvalidOperationException(nameof(options));

            services.Configure<ApiPersistanceLayerOptions>(options);
            // Each resolution constructs a new layer, which runs Validate again on whatever driver
            // the action set.
            services.AddTransient<IApiPersistanceLayer, ApiPersistanceLayer>();

            return services;
        }
    }
}
