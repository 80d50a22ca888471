/*
 * Attaches a continuation that, only when the task faults, sends its exception to the log writer
 * resolved from the container, without awaiting or rethrowing.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.Interfaces;
using System;
using System.Threading.Tasks;

namespace TransApp.Utility
{
    public static class TaskExtensions
    {
        public static void FireAndForgetSafeAsync(this Task task)
        {
            task.ContinueWith((t) => IocHelper.Resolve<ILogWriter>().WriteError(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
