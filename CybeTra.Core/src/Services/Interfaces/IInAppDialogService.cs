/*
 * In-app dialogs: alerts, confirmations that return a bool, a loading indicator that IsLoading
 * reports, and toasts.
 */
using Acr.UserDialogs;
using System.Drawing;
using System.Threading.Tasks;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IInAppDialogService
    {
        bool IsLoading { get; }

        Task AlertDialog(string message, string title = null);

        /// <summary>
        /// The button labels default to "Ok" and "Cancel".
        /// </summary>
        Task<bool> ConfirmDialog(string message, string title = null, string ok = "Ok", string cancel = "Cancel");

        Task ShowLoadingDialog(string title);

        Task HideLoadingDialog();

        /// <summary>
        /// Color here resolves to System.Drawing.Color through the using directive above, not to a
        /// MAUI colour type.
        /// </summary>
        void ShowToast(string message, System.TimeSpan duration, Color textColor, Color backgroundColor, ToastAction action = null);
    }
}
