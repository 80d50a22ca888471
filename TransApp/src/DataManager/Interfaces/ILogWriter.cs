/*
 * Error and message logging; CallerMemberName fills methodName with the caller's name when it is
 * omitted, and printStackTrace defaults to true.
 */
using System;
using System.Runtime.CompilerServices;

namespace TransApp.DataManager.Interfaces
{
    public interface ILogWriter
    {
        void WriteError(Exception ex, bool printStackTrace = true,
            [CallerMemberName] string methodName = null);

        void WriteError(string errorMessage, [CallerMemberName] string methodName = null);
        void WriteLog(string message, [CallerMemberName] string methodName = null);
    }
}
