/*
 * Holds a userId and accessToken pair as plain settable strings.
 */
namespace TransApp.Model
{
    public class BaseRequestModel
    {
        public string userId { get; set; }
        public string accessToken { get; set; }
    }
}
