/*
 * Platform hook that closes the app and takes a CloseAppEnum value.
 */
using TransApp.Base.Enums;

namespace TransApp.DependencyServices
{
    public interface ICloseApplication
    {
        void CloseApplication(CloseAppEnum closeAppEnum);
    }
}
