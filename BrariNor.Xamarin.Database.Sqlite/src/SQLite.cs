/*
 * Registers DatabaseService as the container's single IDatabaseService; run Initialize before
 * anything resolves it.
 */
using BrariNor.Xamarin.Core.DependencyInjection;

namespace BrariNor.Xamarin.Database.Sqlite
{
    public static class SQLite
    {
        public static void Initialize()
        {
            IocHelper.RegisterSingleton<IDatabaseService,DatabaseService>();
        }
    }
}
