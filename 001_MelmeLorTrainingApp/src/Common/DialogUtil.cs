/*
 * Wraps Acr.UserDialogs prompts with a fixed Chinese title and fixed button captions, returning
 * tasks that callers await.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace MelmeLor.Training.App.Common
{
    public class DialogUtil
    {
        public static async Task<bool> Confirm(string message)
        {
            return await UserDialogs.Instance.ConfirmAsync(message, "提示", "确定", "取消");
        }

        public static async Task Alert(string message)
        {
            // A null or empty message shows nothing, and the returned task completes at once.
            if (string.IsNullOrEmpty(message)) return;

            await UserDialogs.Instance.AlertAsync(message, "提示", "确定");
        }
    }
}
