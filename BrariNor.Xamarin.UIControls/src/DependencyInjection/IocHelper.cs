/*
 * Builds one container holding three singletons on the first Resolve call and reuses it
 * afterwards. Lazy's default mode builds it only once, even under concurrent first calls. Resolve
 * throws for any type not registered here.
 */
using System;
using LorleVo.Services;
using Microsoft.Extensions.DependencyInjection;

namespace LorleVo.DependencyInjection
{
    /// <summary>
    /// The library's own services, built on first use.
    /// </summary>
    public static class IocHelper
    {
        private static readonly Lazy<IServiceProvider> provider = new Lazy<IServiceProvider>(() =>
            new ServiceCollection()
                .AddSingleton<IDeviceDisplay, DeviceDisplayService>()
                .AddSingleton<IEssentialsService, EssentialsService>()
                .AddSingleton<IImageCapture, ImageCaptureService>()
                .BuildServiceProvider());

        public static T Resolve<T>()
        {
            return provider.Value.GetRequiredService<T>();
        }
    }
}
