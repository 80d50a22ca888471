using System;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;

namespace BrariNor.Xamarin.Core.LifeCycleServices
{
    public interface ILogWriterWrapper
    {
        void WriteError(Exception ex);
    }

    /// <summary>
    /// Hands errors to the registered crash log, or to the console when there is none.
    /// </summary>
    public class LogWriterWrapper : ILogWriterWrapper
    {
        public void WriteError(Exception ex)
        {
            var crashLog = IocHelper.Resolve<IAnalyticsFactory>();
            if (crashLog != null)
            {
                crashLog.LogException(ex);
            }
            else
            {
                Console.WriteLine(ex);
            }
        }
    }
}
