using System.Threading.Tasks;

namespace LorleVo.Components
{
    /// <summary>
    /// Popup Component contract
    /// </summary>
    public interface IPopupComponent
    {
        /// <summary>
        /// Display single action alert.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="description">Description.</param>
        /// <param name="cancel">Cancel.</param>
        /// <returns></returns>
        Task DisplayAlertAsync(string title, string description, string cancel);

        /// <summary>
        /// Displays the alert asynchronous.
        /// </summary>
        /// <returns>The alert asynchronous.</returns>
        /// <param name="title">Title.</param>
        /// <param name="description">Description.</param>
        /// <param name="accept">Accept.</param>
        /// <param name="cancel">Cancel.</param>
         Task<bool> DisplayAlertAsync(string title, string description, string accept, string cancel);

        /// <summary>
        /// Displays the action sheet asynchronous.
        /// </summary>
        /// <returns>The action sheet asynchronous.</returns>
        /// <param name="title">Title.</param>
        /// <param name="cancelText">Cancel text.</param>
        /// <param name="deleteText">Delete text.</param>
        /// <param name="options">Options.</param>
        Task<string> DisplayActionSheetAsync(string title, string cancelText, string deleteText, params string[] options);
    }
}
