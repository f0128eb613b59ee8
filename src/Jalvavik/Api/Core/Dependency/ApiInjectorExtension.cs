/*
 * Registers the persistence layer with a service collection: the parameterless overload configures
 * an in-memory cache driver and delegates to the overload that binds the given options and
 * registers the layer as transient.
 */
using Microsoft.Extensions.DependencyInjection;
using Jalvavik.Api.Core.Cache;
using Jalvavik.Api.Core.Cache.Factory;
using Jalvavik.Api.Persistance;
using Jalvavik.Api.Persistance.Driver;
using Jalvavik.Api.Persistance.Model;
using System;

namespace Jalvavik.Api.Core.Dependency
{
    public static class ApiInjectorExtension
    {
        public static IServiceCollection AddPresistanceLayerSupport(this IServiceCollection services)
        {
            services.AddPresistanceLayerSupport(o =>
            {
                o.UseDriver(new ApiPersistanceLayerMemoryDriver(MemoryCacheFactory.Create<string, ApiPersistanceLayerEntry>(new MemoryCacheOptions { DataExpirationSeconds = -1 })));
            });

            return services;
        }

        public static IServiceCollection AddPresistanceLayerSupport(this IServiceCollection services, Action<ApiPersistanceLayerOptions> options)
        {
            if (options == null)
            {
                // A null delegate is rejected before anything is registered, so the collection is
                // left unchanged.
                throw new InvalidOperationException(nameof(options));
            }

            services.Configure(options);
            // Transient, so each resolution builds a new layer instance.
            services.AddTransient<IApiPersistanceLayer, ApiPersistanceLayer>();

            return services;
        }
    }
}
