using LorleVo.DependencyInjection;

namespace LorleVo.Services
{
    /// <summary>
    /// The library's services for code that has no container at hand.
    /// </summary>
    public static class ByServices
    {
        public static IEssentialsService Essentials => IocHelper.Resolve<IEssentialsService>();
    }
}
