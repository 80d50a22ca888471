using System;

namespace BrariNor.Xamarin.Core.Model.SAML
{
    /// <summary>
    /// Tokens from the identity provider, stored under "AuthenticationData".
    /// </summary>
    public class SAMLResponse
    {
        public string IdToken { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpiresOn { get; set; }
    }
}
