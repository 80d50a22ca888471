/*
 * Contract for showing a toast message with a chosen length and location.
 */
using LorleVo.Enums;

namespace LorleVo.Services
{
    public interface IToastService
    {
        void ShowMessage(string message, ByUiToastLength byUiToastLength, ByUiSnackToastLocation byUiSnackToastLocation);
    }
}
