// Stand-in for Syncfusion.SfPopupLayout.XForms (SfPopupLayout), which cannot be had here: a view
// that records that it was shown and where.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class SfPopupLayout : ContentView
    {
        public bool IsOpen { get; set; }

        public void Show(double x, double y) => IsOpen = true;
    }
}
