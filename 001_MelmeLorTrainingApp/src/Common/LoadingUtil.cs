/*
 * Shows and hides a single global loading indicator through Acr.UserDialogs.
 */
using Xamarin.Forms;

using Acr.UserDialogs;

namespace MelmeLor.Training.App.Common
{
    public class LoadingUtil
    {
        public static void Show(string message = "数据加载中...")
        {
            // Hiding first closes any indicator already shown before the new message appears.
            UserDialogs.Instance.HideLoading();
            UserDialogs.Instance.ShowLoading(message);
        }

        public static void Hide()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
