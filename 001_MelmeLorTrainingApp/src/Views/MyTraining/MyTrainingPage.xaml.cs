using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelmeLor.Training.App.Views.MyTraining
{
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyTrainingPage : ContentPage {
	public MyTrainingPage ()
	{
		InitializeComponent ();
		global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea (On <global::Xamarin.Forms.PlatformConfiguration.iOS>(), true);
	}
	
	protected override async void OnAppearing ()
	{
		base.OnAppearing ();
		if(await Common.AuthorizationVerify.PageAuthorization.Verify())
		{
			var vm = BindingContext as ViewModels.MyTraining.MyTrainingViewModel;
			if(vm != null)
			{
				await vm.InitData();
			}
		}
	}
	
	protected override void OnDisappearing ()
	{
		base.OnDisappearing ();
		var vm = BindingContext as ViewModels.MyTraining.MyTrainingViewModel;
		if(vm != null)
		{
			vm.FilterVisible = false;
			vm.Reset();
		}
	}
}
}
