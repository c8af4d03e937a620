/*
 * A content view whose layout is defined in compiled XAML and loaded by its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyView : ContentView
    {
        public EmptyView()
        {
            InitializeComponent();
        }
    }
}
