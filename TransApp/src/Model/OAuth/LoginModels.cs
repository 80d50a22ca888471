namespace TransApp.Model.OAuth
{
    public class LoginRequestModel
    {
        public string username { get; set; }
        public string password { get; set; }
        public string grantType { get; set; }
    }

    public class LoginResponseModel
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string ExpiresIn { get; set; }
    }

    /// <summary>
    /// The body of a refused login; Message "Invalid Credentials" means a wrong user or password.
    /// </summary>
    public class LoginFailResponseModel
    {
        public string Message { get; set; }
    }
}
