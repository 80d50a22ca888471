namespace TransApp.Helper
{
    // MessagingCenter messages between the shared app and the platform's location service.

    /// <summary>
    /// Asks the platform to start the background location service.
    /// </summary>
    public class StartLocationServiceMessage
    {
    }

    /// <summary>
    /// Asks the platform to stop the background location service.
    /// </summary>
    public class StopLocationServiceMessage
    {
    }

    /// <summary>
    /// Asks the location service to run in the foreground (the app went to the background).
    /// </summary>
    public class StartForegroundService
    {
    }

    /// <summary>
    /// Asks the location service to leave the foreground.
    /// </summary>
    public class StopForegroundService
    {
    }
}
