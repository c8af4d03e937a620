using MelmeLor.Training.App.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelmeLor.Training.App.Common.AuthorizationVerify
{
    /// <summary>
    /// Turns a 401 status in a ResponseData into navigation to the login page. Verify returns false
    /// in that case and true for any other status.
    /// </summary>
    public class WebApiAuthorization
    {
        public async static Task<bool> Verify<T>(ResponseData<T> data) where T : class
        {
            if (data.StatusCode == 401)
            {
                await GoToLoginPage();
                return false;
            }
            return true;
        }

        public async static Task GoToLoginPage()
        {
            // The leading // makes this an absolute Shell route, which replaces the current
            // navigation stack.
            await Shell.Current.GoToAsync(@"//LoginPage");
        }
    }
}
