using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class TestExamPage : ContentPage
    {
        public TestExamPage()
        {
            // InitializeComponent also creates the page's view model, declared in XAML, so none is
            // assigned here.
            InitializeComponent();
        }
    }
}
