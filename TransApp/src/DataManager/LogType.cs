/*
 * Log severity levels: Info = 0, Error = 1, Warning = 2.
 */
namespace TransApp.DataManager
{
    public enum LogType
    {
        Info,
        Error,
        Warning
    }
}
