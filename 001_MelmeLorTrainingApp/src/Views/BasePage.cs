/*
 * Base page that makes iOS lay out its content inside the safe area, clear of the notch and home
 * indicator.
 */
using Xamarin.Forms;

namespace MelmeLor.Training.App.Views
{
    /// <summary>
    /// 页面基类
    /// </summary>
    public class BasePage : ContentPage
    {
        public BasePage()
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }
    }
}
