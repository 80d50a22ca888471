/*
 * Four string fields for registering: customer key, language, product id and product version.
 */
namespace BrariNor.Xamarin.Core.Model.Registration
{
    public class RegistrationRequestModel
    {
        public string CustomerKey { get; set; }
        public string Lang { get; set; }
        public string ProductId { get; set; }
        public string ProductVersion { get; set; }
    }
}
