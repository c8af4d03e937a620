// Stand-in for Acr.UserDialogs, which cannot be had here: alerts and confirmations are handed on to
// Forms' DisplayAlert on the main page (on the main thread); the loading overlay is a flag with its
// text.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
        Task AlertAsync(string message, string title, string okText);
        void ShowLoading(string title);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        public static string LoadingText { get; private set; }
        public static bool IsLoading { get; private set; }

        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText) =>
            Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, okText, cancelText));

        public Task AlertAsync(string message, string title, string okText) =>
            Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, okText));

        public void ShowLoading(string title)
        {
            LoadingText = title;
            IsLoading = true;
        }

        public void HideLoading() => IsLoading = false;
    }
}
