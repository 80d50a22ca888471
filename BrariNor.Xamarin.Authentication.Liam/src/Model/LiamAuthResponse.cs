using System;
using Microsoft.Identity.Client;

namespace BrariNor.Xamarin.Authentication.Liam.Model
{
    /// <summary>
    /// Liam auth response.
    /// </summary>
    public class LiamAuthResponse
    {
        /// <summary>
        /// Gets or sets the authentication result.
        /// </summary>
        /// <value>The authentication result.</value>
        public AuthenticationResult AuthenticationResult { get; set; }

        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public Exception Exception { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:BrariNor.Xamarin.Authentication.Liam.Model.LiamAuthResponse"/> class.
        /// </summary>
        public LiamAuthResponse()
        {
        }
    }
}
