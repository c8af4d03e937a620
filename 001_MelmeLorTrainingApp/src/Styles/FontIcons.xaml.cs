/*
 * Code-behind for a compiled XAML resource dictionary; the constructor loads its XAML-defined
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontIcons : ResourceDictionary
    {
        public FontIcons()
        {
            InitializeComponent();
        }
    }
}
