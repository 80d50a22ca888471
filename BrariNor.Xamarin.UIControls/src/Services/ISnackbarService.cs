using LorleVo.Enums;
using System;

namespace LorleVo.Services
{
    /// <summary>
    /// Snack bar service.
    /// </summary>
    public interface ISnackBarService
    {
        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="message">Message.</param>
        void ShowMessage(string message);

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="duration">Duration.</param>
        void ShowMessage(string message, int duration);

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="duration">Duration.</param>
        /// <param name="actionText">Action text.</param>
        void ShowMessage(string message, int duration, string actionText);

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="duration">Duration.</param>
        /// <param name="actionText">Action text.</param>
        /// <param name="action">Action.</param>
        void ShowMessage(string message, int duration, string actionText, Action<object> action);

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="duration">Duration.</param>
        /// <param name="actionText">Action text.</param>
        /// <param name="action">Action.</param>
        /// <param name="snackbarType">Snackbar type.</param>
        void ShowMessage(string message, int duration, string actionText, Action<object> action, SnackbarType snackbarType);

        /// <summary>
        /// Shows the message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="duration">Duration.</param>
        /// <param name="actionText">Action text.</param>
        /// <param name="action">Action.</param>
        /// <param name="snackbarType">Snackbar type.</param>
        /// <param name="snackbarPosition">Snackbar position.</param>
        void ShowMessage(string message, int duration, string actionText, Action<object> action, SnackbarType snackbarType, SnackbarPosition snackbarPosition);

        /// <summary>
        /// Dismisses the snack bar.
        /// </summary>
        void DismissSnackBar();
    }
}
