/*
 * Shows a toast message for a long or a short duration.
 */
namespace TransApp.DependencyServices
{
    public interface IMessageService
    {
        void ShowLongToastMessage(string message);

        void ShowShortToastMessage(string message);
    }
}
