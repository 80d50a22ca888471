using System;
using Microsoft.Extensions.DependencyInjection;

namespace BrariNor.Xamarin.Core.DependencyInjection
{
    /// <summary>
    /// App-wide container over Microsoft.Extensions.DependencyInjection. Registrations made after
    /// the provider was built are picked up by rebuilding it on the next Resolve; singletons
    /// created by the earlier provider are kept.
    /// </summary>
    public static class IocHelper
    {
        private static readonly object _lock = new object();
        private static IServiceProvider _provider;
        private static int _builtCount;

        public static IServiceCollection ServiceCollection { get; } = new ServiceCollection();

        public static void BuildServiceProvider()
        {
            lock (_lock)
            {
                var previous = _provider;
                IServiceCollection services = new ServiceCollection();
                for (int i = 0; i < ServiceCollection.Count; i++)
                {
                    var descriptor = ServiceCollection[i];
                    // A singleton the previous provider knew is taken from it, so its instance
                    // survives the rebuild.
                    if (previous != null && i < _builtCount && descriptor.Lifetime == ServiceLifetime.Singleton && !descriptor.IsKeyedService
                        && !descriptor.ServiceType.IsGenericTypeDefinition)
                    {
                        services.AddSingleton(descriptor.ServiceType, _ => previous.GetService(descriptor.ServiceType));
                    }
                    else
                    {
                        services.Add(descriptor);
                    }
                }
                _provider = services.BuildServiceProvider();
                _builtCount = ServiceCollection.Count;
            }
        }

        /// <summary>
        /// Returns null for a type that is not registered.
        /// </summary>
        public static T Resolve<T>()
        {
            IServiceProvider provider;
            lock (_lock)
            {
                if (_provider == null || _builtCount != ServiceCollection.Count)
                {
                    BuildServiceProvider();
                }
                provider = _provider;
            }
            return provider.GetService<T>();
        }

        public static void RegisterSingleton<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService
        {
            ServiceCollection.AddSingleton<TService, TImplementation>();
        }

        public static void RegisterSingleton<TService>(TService instance) where TService : class
        {
            ServiceCollection.AddSingleton(instance);
        }
    }
}
