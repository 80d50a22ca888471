using System;

namespace TransApp.Helper.EventArg
{
    /// <summary>
    /// Event args used for Api Exceptions.
    /// </summary>
    public class ApiExceptionEventArgs: EventArgs
    {
        /// <summary>
        /// Event args constructor for API Exceptions.
        /// </summary>
        /// <param name="message">The message to be dispalyed in alert.</param>
        /// <param name="terminate">Should the app be terminated on OK.</param>
        public ApiExceptionEventArgs(string message, bool terminate)
            :this(message, null, terminate)
        {
        }

        /// <summary>
        /// Event args constructor for API Exceptions.
        /// </summary>
        /// <param name="message">The message to be dispalyed in alert.</param>
        /// <param name="ex">Exception.</param>
        /// <param name="terminate">Should the app be terminated on OK.</param>
        public ApiExceptionEventArgs(string message, Exception ex, bool terminate)
        {
            // ex may be null when the one-argument-less constructor is used.
            Message = message;
            Exception = ex;
            Terminate = terminate;
        }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:TransApp.Helper.EventArg.ApiExceptionEventArgs"/> terminate.
        /// </summary>
        /// <value><c>true</c> if terminate; otherwise, <c>false</c>.</value>
        public bool Terminate { get; private set; }
    }
}
