using Microsoft.Extensions.DependencyInjection;
using Jalvavik.Api.Core.Cache;
using Jalvavik.Api.Core.Cache.Factory;
using Jalvavik.Api.Persistance;
using System;

namespace Jalvavik.Api.Core.Dependency
{
    public static class ApiInjectorExtension
    {
        public static IServiceCollection AddPresistanceLayerSupport(this IServiceCollection services)
        {
            services.AddPresistanceLayerSupport(o =>
            {
                o.UseCachingIfNeeded = true;
                o.DataExpirationSeconds = -1;
                o.SetDriver(new ApiPersistanceLayerMemoryDriver(MemoryCacheFactory.Create<string, ApiPersistanceLayerEntry>(new MemoryCacheOptions { DataExpirationSeconds = o.DataExpirationSeconds })));
            });

            return services;
        }

        public static IServiceCollection AddPresistanceLayerSupport(this IServiceCollection services, Action<ApiPersistanceLayerOptions> options)
        {
            if (options == null)
            {
                throw new InvalidOperationException(nameof(options));
            }

            services.Configure(options);
            services.AddTransient<IApiPersistanceLayer, ApiPersistanceLayer>();

            return services;
        }
    }
}
