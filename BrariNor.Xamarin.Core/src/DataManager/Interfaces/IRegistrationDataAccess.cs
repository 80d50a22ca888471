namespace BrariNor.Xamarin.Core.DataManager.Interfaces
{
    /// <summary>
    /// Registration storage; BYPlatformServices keeps the registration in preferences.
    /// </summary>
    public interface IRegistrationDataAccess
    {
    }

    public class RegistrationDataAccess : IRegistrationDataAccess
    {
    }
}
