/*
 * Code-behind for a XAML style resource, compiled at build time, with all members kept from linker
 * removal.
 */
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Styles
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioButtonStyles
    {
        public RadioButtonStyles()
        {
            // Loads the styles defined in the companion XAML markup.
            InitializeComponent();
        }
    }
}
