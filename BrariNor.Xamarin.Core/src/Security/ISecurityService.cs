namespace BrariNor.Xamarin.Core.Security
{
    /// <summary>
    /// Security checks of the device; BYPlatformServices takes it but calls none yet.
    /// </summary>
    public interface ISecurityService
    {
    }

    public class SecurityService : ISecurityService
    {
    }
}
